// Stand-in for the Unity engine: TextMesh, text drawn in the world (nothing is drawn; it keeps its text).
namespace UnityEngine
{
    public sealed class TextMesh : Component
    {
        public string text { get; set; } = string.Empty;
        public Color color { get; set; } = Color.white;
        public Font font { get; set; }
        public float characterSize { get; set; } = 1f;
        public int fontSize { get; set; }
    }
}
