// Stand-in for the Unity engine: Time, advanced by the host one frame at a time.
using System.Diagnostics;

namespace UnityEngine
{
    public static partial class Time
    {
        private static readonly Stopwatch sClock = Stopwatch.StartNew();
        public static float time { get; private set; }
        public static double timeAsDouble { get { return time; } }
        public static float unscaledTime { get; private set; }
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float smoothDeltaTime { get { return deltaTime; } }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float fixedTime { get { return time; } }
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; private set; }
        public static float timeSinceLevelLoad { get { return time; } }
        public static float realtimeSinceStartup { get { return (float)sClock.Elapsed.TotalSeconds; } }
        public static float maximumDeltaTime { get; set; } = 0.3333333f;

        internal static void NewFrame(float pDelta)
        {
            frameCount++;
            unscaledDeltaTime = pDelta;
            deltaTime = pDelta * timeScale;
            time += deltaTime;
            unscaledTime += pDelta;
        }
        internal static void Reset() { time = unscaledTime = deltaTime = unscaledDeltaTime = 0f; frameCount = 0; timeScale = 1f; }
    }
}
