// Stand-in for UnityEngine.Time (Unity engine, not available here): game time advanced by Engine.Step's fixed step, never by the wall clock.
namespace UnityEngine
{
    public static class Time
    {
        internal static float timeValue, deltaTimeValue, unscaledTimeValue, unscaledDeltaTimeValue, fixedTimeValue, realtimeValue, timeSinceLevelLoadValue;
        internal static int frameCountValue;
        internal static bool inFixed;
        static float scale = 1f;

        public static float time { get { return inFixed ? fixedTimeValue : timeValue; } }
        public static double timeAsDouble { get { return time; } }
        public static float deltaTime { get { return inFixed ? fixedDeltaTime : deltaTimeValue; } }
        /// <summary>
        /// Returns the raw deltaTime here, with no smoothing, unlike Unity, whose value is smoothed
        /// over recent frames.
        /// </summary>
        public static float smoothDeltaTime { get { return deltaTimeValue; } }
        public static float unscaledTime { get { return unscaledTimeValue; } }
        public static float unscaledDeltaTime { get { return unscaledDeltaTimeValue; } }
        public static float timeScale { get { return scale; } set { scale = value < 0f ? 0f : value; } }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float fixedUnscaledDeltaTime { get { return fixedDeltaTime; } }
        public static float fixedTime { get { return fixedTimeValue; } }
        public static float maximumDeltaTime { get; set; } = 0.3333333f;
        public static int frameCount { get { return frameCountValue; } }
        public static float realtimeSinceStartup { get { return realtimeValue; } }
        public static double realtimeSinceStartupAsDouble { get { return realtimeValue; } }
        public static float timeSinceLevelLoad { get { return timeSinceLevelLoadValue; } }
        public static bool inFixedTimeStep { get { return inFixed; } }
        public static int captureFramerate { get; set; }

        internal static void ResetAll()
        {
            timeValue = deltaTimeValue = unscaledTimeValue = unscaledDeltaTimeValue = fixedTimeValue = realtimeValue = timeSinceLevelLoadValue = 0f;
            frameCountValue = 0; inFixed = false; scale = 1f; fixedDeltaTime = 0.02f;
        }
    }
}
