// Stand-in for Unity's UnityEngine.Time: advances by a fixed step each EngineLoop frame.
namespace UnityEngine
{
    public static class Time
    {
        public const float step = 1f / 60f;
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static float unscaledTime { get; internal set; }
        public static int frameCount { get; internal set; }

        internal static void Advance()
        {
            frameCount++;
            // Unity measures each frame's real duration; here every frame lasts exactly step.
            deltaTime = step;
            time += deltaTime;
            unscaledTime += step;
        }

        internal static void Reset()
        {
            time = unscaledTime = deltaTime = 0;
            frameCount = 0;
        }
    }
}
