// Stands in for the Unity engine: UnityEngine.Mathf, float math helpers with Unity's results.
using System;

namespace UnityEngine {
    public static class Mathf {
        public const float PI = 3.14159274f;
        internal const float Deg2Rad = PI / 180f;
        internal const float Rad2Deg = 180f / PI;

        public static float Abs(float f) { return Math.Abs(f); }
        public static float Sin(float f) { return (float)Math.Sin(f); }
        public static float Cos(float f) { return (float)Math.Cos(f); }
        public static float Lerp(float from, float to, float t) { return from + (to - from) * Clamp01(t); }

        internal static float Sqrt(float f) { return (float)Math.Sqrt(f); }
        internal static float Acos(float f) { return (float)Math.Acos(f); }
        internal static float Asin(float f) { return (float)Math.Asin(f); }
        internal static float Atan2(float y, float x) { return (float)Math.Atan2(y, x); }
        internal static float Min(float a, float b) { return a < b ? a : b; }
        internal static float Max(float a, float b) { return a > b ? a : b; }
        internal static float Clamp(float v, float min, float max) { return v < min ? min : (v > max ? max : v); }
        internal static float Clamp01(float v) { return Clamp(v, 0f, 1f); }
    }
}
