// Stand-in for the Unity engine: UnityEngine.EventSystems.BaseRaycaster, what finds the UI under a pointer.
namespace UnityEngine.EventSystems
{
    public abstract class BaseRaycaster : UIBehaviour
    {
    }
}
