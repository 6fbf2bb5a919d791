// Stand-in for the Unity engine: GUILayout, the automatic-layout debug GUI. Nothing is drawn and nobody
// types or presses here: fields keep their text, buttons answer false, scroll views stay where they are.
namespace UnityEngine
{
    public static class GUILayout
    {
        public static GUILayoutOption Width(float width) => new GUILayoutOption("width", width);

        public static GUILayoutOption Height(float height) => new GUILayoutOption("height", height);

        public static void BeginArea(Rect screenRect)
        {
        }

        public static void EndArea()
        {
        }

        public static void BeginHorizontal(params GUILayoutOption[] options)
        {
        }

        public static void EndHorizontal()
        {
        }

        public static Vector2 BeginScrollView(Vector2 scrollPosition, params GUILayoutOption[] options) => scrollPosition;

        public static void EndScrollView()
        {
        }

        public static void Label(string text, params GUILayoutOption[] options)
        {
        }

        public static void Label(string text, GUIStyle style, params GUILayoutOption[] options)
        {
        }

        public static void Box(string text, params GUILayoutOption[] options)
        {
        }

        public static bool Button(string text, params GUILayoutOption[] options) => false;

        public static string TextField(string text, int maxLength, params GUILayoutOption[] options) => text;
    }
}
