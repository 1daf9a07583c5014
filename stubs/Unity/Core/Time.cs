// Stand-in for Unity's Time: Host sets it as it runs the frames.
namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get; internal set; } = 1f / 60f;

        public static float fixedDeltaTime { get; set; } = 0.02f;

        public static float time { get; internal set; }

        public static int frameCount { get; internal set; }
    }
}
