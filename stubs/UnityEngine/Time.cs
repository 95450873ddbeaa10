// Stand-in for Unity's Time: simulated time, 60 frames a second, fixed step 0.02 s.
namespace UnityEngine
{
    public static class Time
    {
        const float FrameTime = 1f / 60;
        internal static double timeD, fixedTimeD;
        internal static bool inFixedStep;
        static float delta;

        public static float timeScale = 1;
        public static float fixedDeltaTime = 0.02f;
        public static int frameCount { get; private set; }
        public static float time => inFixedStep ? (float)fixedTimeD : (float)timeD;
        public static float deltaTime => inFixedStep ? fixedDeltaTime : delta;
        /// <summary>
        /// Counts simulated frames at 1/60 s, not wall-clock time as in Unity.
        /// </summary>
        public static float realtimeSinceStartup => (float)(frameCount * (double)FrameTime);

        internal static void Advance()
        {
            frameCount++;
            delta = FrameTime * timeScale;
            timeD += delta;
        }

        internal static void Reset()
        {
            timeD = fixedTimeD = 0;
            delta = 0;
            frameCount = 0;
            timeScale = 1;
            inFixedStep = false;
        }
    }
}
