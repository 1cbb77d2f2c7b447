// Stand-in for the Unity engine: Mathf, the float math helpers (Unity 4 semantics, computed in double like Unity's Mono build).
using System.Globalization;

namespace UnityEngine
{
    public static class Mathf
    {
        public const float PI = 3.14159274f;
        public const float Deg2Rad = 0.0174532924f;
        public const float Rad2Deg = 57.29578f;

        public static float Sin(float f) { return (float)System.Math.Sin(f); }
        public static float Cos(float f) { return (float)System.Math.Cos(f); }
        public static float Tan(float f) { return (float)System.Math.Tan(f); }
        public static float Acos(float f) { return (float)System.Math.Acos(f); }
        public static float Sqrt(float f) { return (float)System.Math.Sqrt(f); }
        public static float Pow(float f, float p) { return (float)System.Math.Pow(f, p); }

        public static float Abs(float f) { return System.Math.Abs(f); }

        public static float Min(float a, float b) { return a < b ? a : b; }
        public static int Min(int a, int b) { return a < b ? a : b; }
        public static float Max(float a, float b) { return a > b ? a : b; }
        public static int Max(int a, int b) { return a > b ? a : b; }

        // Rounding goes through System.Math.Round, i.e. half-to-even, as in Unity.
        public static float Floor(float f) { return (float)System.Math.Floor(f); }
        public static float Round(float f) { return (float)System.Math.Round(f); }
        public static int FloorToInt(float f) { return (int)System.Math.Floor(f); }
        public static int CeilToInt(float f) { return (int)System.Math.Ceiling(f); }
        public static int RoundToInt(float f) { return (int)System.Math.Round(f); }

        // Unity: Sign(0) is 1.
        public static float Sign(float f) { return f >= 0f ? 1f : -1f; }

        public static float Clamp(float value, float min, float max)
        {
            if (value < min) value = min;
            else if (value > max) value = max;
            return value;
        }
        public static float Clamp01(float value)
        {
            if (value < 0f) return 0f;
            if (value > 1f) return 1f;
            return value;
        }

        public static float Lerp(float from, float to, float t) { return from + (to - from) * Clamp01(t); }
        public static float LerpAngle(float a, float b, float t)
        {
            float d = Repeat(b - a, 360f);
            if (d > 180f) d -= 360f;
            return a + d * Clamp01(t);
        }

        public static float Repeat(float t, float length) { return t - Floor(t / length) * length; }
        // Shortest signed difference between two angles in degrees, in (-180, 180].
        public static float DeltaAngle(float current, float target)
        {
            float d = Repeat(target - current, 360f);
            if (d > 180f) d -= 360f;
            return d;
        }

        // Unity-style number formatting for ToString(): invariant culture, and like Unity's Mono runtime
        // for "F"/"N" formats, the float is first taken to 7 significant digits and then rounded half away
        // from zero (2.25f -> "2.3"), with no minus sign on a result of zero ("-0.0" -> "0.0").
        internal static string Format(float value, string format)
        {
            if (!string.IsNullOrEmpty(format) && "FfNn".IndexOf(format[0]) >= 0
                && !float.IsNaN(value) && !float.IsInfinity(value) && System.Math.Abs(value) < 7.9e27f)
                return ((decimal)value).ToString(format, CultureInfo.InvariantCulture);
            return value.ToString(format, CultureInfo.InvariantCulture);
        }
    }
}
