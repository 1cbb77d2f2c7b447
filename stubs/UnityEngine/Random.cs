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
    }
}
