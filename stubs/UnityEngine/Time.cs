// Stand-in for the Unity engine's clocks: simulated time, one fixed step (1/60 s) a frame,
// scaled by timeScale; never the wall clock, so every run is repeatable.
namespace UnityEngine
{
    public static class Time
    {
        internal const float Step = 1.0f / 60.0f;
        internal static float s_time, s_fixedTime, s_realtime, s_timeSinceLevelLoad, s_deltaTime;
        internal static int s_frameCount;
        internal static bool s_inFixed;

        /// <summary>
        /// This is a plain field that keeps any value here, while Unity's property refuses values
        /// outside 0 to 100.
        /// </summary>
        public static float timeScale = 1.0f;
        public static float time { get { return s_time; } }
        public static float deltaTime { get { return s_inFixed ? fixedDeltaTime : s_deltaTime; } }
        internal static float fixedDeltaTime { get { return Step; } }
        internal static float unscaledDeltaTime { get { return Step; } }
        public static float realtimeSinceStartup { get { return s_realtime; } }
        public static float timeSinceLevelLoad { get { return s_timeSinceLevelLoad; } }
        public static int frameCount { get { return s_frameCount; } }

        internal static void Advance()
        {
            s_deltaTime = Step * timeScale;
            s_time += s_deltaTime;
            s_timeSinceLevelLoad += s_deltaTime;
            s_realtime += Step;
            s_frameCount++;
        }

        internal static void Reset()
        {
            s_time = s_fixedTime = s_realtime = s_timeSinceLevelLoad = s_deltaTime = 0;
            s_frameCount = 0;
            timeScale = 1.0f;
        }
    }
}
