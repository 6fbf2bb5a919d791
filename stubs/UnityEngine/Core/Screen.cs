// Stand-in for the Unity engine: Screen, a phone-sized portrait screen whose size the host may change.
namespace UnityEngine
{
    public static class Screen
    {
        internal static int screenWidth = 640;
        internal static int screenHeight = 1136;

        public static int width { get { return screenWidth; } }

        public static int height { get { return screenHeight; } }

        public static float dpi { get { return 326f; } }
    }
}
