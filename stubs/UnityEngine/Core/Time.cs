// Stand-in for the Unity engine: Time, advanced by the frame loop in fixed steps (1/60 s by default), honouring timeScale.
namespace UnityEngine
{
    public static class Time
    {
        internal static float step = 1f / 60f;
        internal static float scaledTime;
        internal static float unscaledTime;
        internal static float lastDelta;
        internal static int frames;

        public static float timeScale { get; set; } = 1f;

        public static float deltaTime { get { return lastDelta; } }

        public static float time { get { return scaledTime; } }

        public static int frameCount { get { return frames; } }

        internal static void Advance()
        {
            lastDelta = step * timeScale;
            scaledTime += lastDelta;
            unscaledTime += step;
            frames++;
        }
    }
}
