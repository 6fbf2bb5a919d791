// Stand-in for the Unity engine: UnityEngine.UI.GraphicRaycaster, finds the Graphics of a Canvas under a pointer.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class GraphicRaycaster : BaseRaycaster
    {
    }
}
