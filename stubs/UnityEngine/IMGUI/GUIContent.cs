// Stand-in for the Unity engine: GUIContent, what an immediate-mode GUI control shows.
namespace UnityEngine
{
    public class GUIContent
    {
        public string text;

        public GUIContent(string text) { this.text = text; }

        public override string ToString() => text;
    }
}
