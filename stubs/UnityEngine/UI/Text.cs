// Stand-in for the Unity engine: UnityEngine.UI.Text, a UI label (keeps its text).
namespace UnityEngine.UI
{
    public class Text : MaskableGraphic
    {
        private string labelText = string.Empty;

        public virtual string text
        {
            get => labelText;
            set => labelText = value ?? string.Empty;
        }
    }
}
