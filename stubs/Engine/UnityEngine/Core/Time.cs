// Stand-in for the Unity engine: Time, a frame clock advanced by EngineHost.Player (not the wall clock).
namespace UnityEngine
{
    public static class Time
    {
        static float scale = 1f;

        public static float time { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        /// <summary>
        /// Unlike Unity, where this is wall-clock time and changes within a frame, it is the sum of
        /// frame times and only moves in Advance.
        /// </summary>
        public static float realtimeSinceStartup => unscaledTime;
        public static int frameCount { get; private set; }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float timeScale { get => scale; set => scale = value < 0f ? 0f : value; }

        internal static void Advance()
        {
            frameCount++;
            unscaledDeltaTime = EngineHost.Player.FrameTime;
            deltaTime = unscaledDeltaTime * scale;
            unscaledTime += unscaledDeltaTime;
            time += deltaTime;
        }

        internal static void Reset()
        {
            scale = 1f;
            time = unscaledTime = deltaTime = unscaledDeltaTime = 0f;
            frameCount = 0;
            fixedDeltaTime = 0.02f;
        }
    }
}
