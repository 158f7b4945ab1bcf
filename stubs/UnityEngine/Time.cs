// Stand-in for UnityEngine.Time on a simulated clock: every frame is 1/60 s of unscaled time; deltaTime and
// time follow timeScale; inside FixedUpdate deltaTime is the fixed step.
namespace UnityEngine
{
    public static class Time
    {
        public const float frameStep = 1f / 60f;
        internal static bool inFixedStep;
        static float frameDelta, scaledTime, fixedTimeField;
        static double realTime;

        public static float timeScale = 1f;
        public static float fixedDeltaTime = 0.02f;
        public static int captureFramerate;
        public static int frameCount { get; private set; }

        public static float deltaTime { get { return inFixedStep ? fixedDeltaTime : frameDelta; } }
        public static float unscaledDeltaTime { get { return frameStep; } }
        public static float time { get { return inFixedStep ? fixedTimeField : scaledTime; } }
        public static float fixedTime { get { return fixedTimeField; } }
        public static float unscaledTime { get { return (float)realTime; } }
        /// <summary>
        /// Real time here advances only with simulated frames and Suspend. Unity's
        /// realtimeSinceStartup follows the wall clock.
        /// </summary>
        public static float realtimeSinceStartup { get { return (float)realTime; } }

        internal static void NextFrame()
        {
            frameCount++;
            realTime += frameStep;
            frameDelta = frameStep * timeScale;
            scaledTime += frameDelta;
        }

        internal static void FixedStep() { fixedTimeField += fixedDeltaTime; }

        internal static void Suspend(float seconds) { realTime += seconds; }
    }
}
