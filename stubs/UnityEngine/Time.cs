// Stand-in for UnityEngine.Time (Unity is not available here). Each EngineHost.Step advances unscaled time by
// 0.02 s and scaled time by 0.02 s x timeScale; nothing reads the wall clock.
namespace UnityEngine
{
    public static class Time
    {
        internal const double StepSeconds = 0.02;
        /// <summary>Tolerance for comparing accumulated times (so five 0.02 s steps make 0.1 s).</summary>
        internal const double Epsilon = 1e-6;

        internal static double s_Time, s_Unscaled;
        static float s_DeltaTime, s_TimeScale = 1f;
        static int s_FrameCount;

        public static float time { get { return (float)s_Time; } }
        public static float unscaledTime { get { return (float)s_Unscaled; } }
        public static float deltaTime { get { return s_DeltaTime; } }
        public static float unscaledDeltaTime { get { return s_FrameCount > 0 ? (float)StepSeconds : 0f; } }
        public static float fixedDeltaTime { get { return (float)(StepSeconds * s_TimeScale); } }
        public static int frameCount { get { return s_FrameCount; } }

        public static float timeScale
        {
            get { return s_TimeScale; }
            set { s_TimeScale = value < 0f ? 0f : value; }
        }

        internal static void Advance()
        {
            s_FrameCount++;
            s_Unscaled += StepSeconds;
            s_DeltaTime = (float)(StepSeconds * s_TimeScale);
            s_Time += StepSeconds * s_TimeScale;
        }

        internal static void Reset()
        {
            s_Time = s_Unscaled = 0;
            s_DeltaTime = 0f;
            s_TimeScale = 1f;
            s_FrameCount = 0;
        }
    }
}
