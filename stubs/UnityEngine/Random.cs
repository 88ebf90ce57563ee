// Stands in for the Unity engine: UnityEngine.Random, seeded (0 unless the host sets another) so runs repeat.
namespace UnityEngine {
    public static class Random {
        static System.Random s_random = new System.Random(0);

        internal static void InitState(int seed) { s_random = new System.Random(seed); }

        // min and max both included.
        public static float Range(float min, float max) {
            return min + (max - min) * (s_random.Next((1 << 24) + 1) / 16777216f);
        }

        // max excluded; min when max <= min.
        public static int Range(int min, int max) { return max <= min ? min : s_random.Next(min, max); }
    }
}
