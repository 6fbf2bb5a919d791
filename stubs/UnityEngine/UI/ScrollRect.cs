// Stand-in for the Unity engine: UnityEngine.UI.ScrollRect, a scrolling view of its content (nothing scrolls here).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public class ScrollRect : UIBehaviour
    {
    }
}
