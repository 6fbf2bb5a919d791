// Stand-in for the Unity engine: UnityEngine.UI.LayoutGroup, lays out its children (positions are not computed here).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public abstract class LayoutGroup : UIBehaviour
    {
    }
}
