// Stand-in for the Unity engine's Time, moved by the stand-in's frame loop (Engine): a fixed
// frame time (Engine.FrameTime), the fixed step for FixedUpdate, timeScale. It reads no clock.
namespace UnityEngine
{
    public static class Time
    {
        static float frameDelta;
        internal static bool inFixedStep;
        static float levelStart;

        public static float time { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float deltaTime { get { return inFixedStep ? fixedDeltaTime : frameDelta; } }
        public static float unscaledDeltaTime { get; private set; }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; private set; }
        public static float timeSinceLevelLoad { get { return time - levelStart; } }

        internal static void Reset()
        {
            time = 0f; unscaledTime = 0f; frameDelta = 0f; unscaledDeltaTime = 0f; frameCount = 0; levelStart = 0f;
            fixedDeltaTime = 0.02f; timeScale = 1f; inFixedStep = false;
        }

        internal static void BeginFrame(float dt)
        {
            frameCount++;
            unscaledDeltaTime = dt;
            unscaledTime += dt;
            frameDelta = dt * timeScale;
            time += frameDelta;
        }

        internal static void LevelLoaded() { levelStart = time; }
    }
}
