// Stand-in for the Unity engine: UnityEngine.UI.Graphic, a UI element that draws (nothing is drawn here).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public abstract class Graphic : UIBehaviour
    {
        private Color graphicColor = Color.white;

        public virtual Color color
        {
            get => graphicColor;
            set => graphicColor = value;
        }

        public RectTransform rectTransform => transform as RectTransform;
    }
}
