// Stand-in for the Unity engine: GUIStyle, the look of an immediate-mode GUI control.
namespace UnityEngine
{
    public class GUIStyle
    {
        private GUIStyleState normalState = new GUIStyleState();

        public TextAnchor alignment { get; set; }
        public int fontSize { get; set; }
        public FontStyle fontStyle { get; set; }

        public GUIStyleState normal
        {
            get => normalState;
            set => normalState = value;
        }
    }
}
