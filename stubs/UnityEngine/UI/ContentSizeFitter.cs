// Stand-in for the Unity engine: UnityEngine.UI.ContentSizeFitter, sizes a RectTransform to its content
// (no layout is computed here).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public class ContentSizeFitter : UIBehaviour
    {
    }
}
