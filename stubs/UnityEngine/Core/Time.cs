// Stand-in for UnityEngine.Time (Unity engine): frame time, advanced by the Engine stand-in one fixed Step a frame.
namespace UnityEngine
{
    public static class Time
    {
        public const float Step = 1 / 60f;
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; } = Step;
        public static float timeScale { get; set; } = 1;
        public static float fixedDeltaTime { get; internal set; } = Step;
        public static float unscaledTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; } = Step;
        public static float realtimeSinceStartup { get; internal set; }
        public static int frameCount { get; internal set; }
    }
}
