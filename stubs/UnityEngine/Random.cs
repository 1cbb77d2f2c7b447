// Stand-in for the Unity engine: Random, a seedable pseudo-random generator (not bit-compatible with Unity's).
namespace UnityEngine
{
    public static class Random
    {
        static int s_Seed = System.Environment.TickCount;
        static System.Random s_Rng = new System.Random(s_Seed);

        // Setting the seed restarts the sequence deterministically.
        public static int seed
        {
            get { return s_Seed; }
            set { s_Seed = value; s_Rng = new System.Random(value); }
        }

        // Uniform in [0, 1], both ends inclusive (as Unity).
        public static float value { get { return s_Rng.Next(0x1000001) / 16777216f; } }

        // Uniform between min and max, both inclusive.
        public static float Range(float min, float max) { return min + (max - min) * value; }

        // min inclusive, max exclusive; returns min when min == max. As Unity, when min > max the
        // result lies in (max, min].
        public static int Range(int min, int max)
        {
            if (min < max) return (int)(min + (long)(s_Rng.NextDouble() * ((long)max - min)));
            if (min > max) return (int)(min - (long)(s_Rng.NextDouble() * ((long)min - max)));
            return min;
        }

        public static Vector3 insideUnitSphere
        {
            get
            {
                while (true)
                {
                    Vector3 v = new Vector3(value * 2f - 1f, value * 2f - 1f, value * 2f - 1f);
                    if (v.sqrMagnitude <= 1f) return v;
                }
            }
        }

        public static Vector2 insideUnitCircle
        {
            get
            {
                while (true)
                {
                    Vector2 v = new Vector2(value * 2f - 1f, value * 2f - 1f);
                    if (v.sqrMagnitude <= 1f) return v;
                }
            }
        }

        public static Vector3 onUnitSphere
        {
            get
            {
                while (true)
                {
                    Vector3 v = new Vector3(value * 2f - 1f, value * 2f - 1f, value * 2f - 1f);
                    float sq = v.sqrMagnitude;
                    if (sq <= 1f && sq > 1e-6f) return v / Mathf.Sqrt(sq);
                }
            }
        }

        // Uniformly distributed rotation (Shoemake's method).
        public static Quaternion rotation
        {
            get
            {
                double u1 = s_Rng.NextDouble(), u2 = s_Rng.NextDouble() * 2.0 * System.Math.PI, u3 = s_Rng.NextDouble() * 2.0 * System.Math.PI;
                double a = System.Math.Sqrt(1.0 - u1), b = System.Math.Sqrt(u1);
                return new Quaternion((float)(a * System.Math.Sin(u2)), (float)(a * System.Math.Cos(u2)),
                                      (float)(b * System.Math.Sin(u3)), (float)(b * System.Math.Cos(u3)));
            }
        }
        public static Quaternion rotationUniform { get { return rotation; } }
    }
}
