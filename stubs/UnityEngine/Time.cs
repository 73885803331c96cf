// Stand-in for the Unity engine: Time on a simulated clock (one fixed step per frame).
namespace UnityEngine
{
    public static class Time
    {
        /// <summary>
        /// Every frame lasts exactly this long here; Unity's frames take measured real time.
        /// </summary>
        internal const float frameStep = 1f / 60f;
        static float scale = 1;
        static double scaledClock, clock;

        public static float time => (float)scaledClock;
        public static float deltaTime { get; private set; }
        public static float realtimeSinceStartup => (float)clock;

        public static float timeScale
        {
            get { return scale; }
            set { scale = value < 0 ? 0 : value; }
        }

        internal static void BeginFrame()
        {
            deltaTime = frameStep * scale;
            scaledClock += (double)frameStep * scale;
            clock += frameStep;
        }

        internal static void Reset()
        {
            scaledClock = clock = 0;
            deltaTime = 0;
            scale = 1;
        }
    }
}
