// Stand-in for the Unity engine: UnityEngine.UI.Selectable, a UI control that can be pressed.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Selectable : UIBehaviour, IPointerDownHandler, IPointerUpHandler
    {
        [SerializeField] private bool m_Interactable = true;

        // Not left for the scene to fill: unset, the control's graphic is the one on its own object.
        private Graphic assignedGraphic;

        public bool interactable
        {
            get => m_Interactable;
            set => m_Interactable = value;
        }

        public Graphic targetGraphic
        {
            get => assignedGraphic != null ? assignedGraphic : GetComponent<Graphic>();
            set => assignedGraphic = value;
        }

        public Image image
        {
            get => targetGraphic as Image;
            set => assignedGraphic = value;
        }

        // Pressable when its object is active, it is enabled and interactable.
        public bool IsInteractable() => m_Interactable && isActiveAndEnabled;

        public virtual void OnPointerDown(PointerEventData eventData)
        {
        }

        public virtual void OnPointerUp(PointerEventData eventData)
        {
        }
    }
}
