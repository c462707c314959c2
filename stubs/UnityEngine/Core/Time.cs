// Stand-in for the Unity engine: Time, advanced by the host one frame at a time.
namespace UnityEngine
{
    public static partial class Time
    {
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; private set; }

        internal static void NewFrame(float pDelta)
        {
            frameCount++;
            deltaTime = pDelta * timeScale;
            time += deltaTime;
        }
        internal static void Reset() { time = deltaTime = 0f; frameCount = 0; timeScale = 1f; }
    }
}
