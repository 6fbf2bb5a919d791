// Stand-in for the Unity engine: GUI, the immediate-mode debug GUI. Nothing is drawn and nobody presses
// its buttons here, so controls show nothing and buttons answer false.
namespace UnityEngine
{
    public static class GUI
    {
        public static Matrix4x4 matrix { get; set; } = Matrix4x4.identity;

        public static void Label(Rect position, string text)
        {
        }

        public static void Label(Rect position, GUIContent content, GUIStyle style)
        {
        }

        public static void Box(Rect position, string text)
        {
        }

        public static bool Button(Rect position, string text) => false;

        public static bool Button(Rect position, GUIContent content) => false;
    }
}
