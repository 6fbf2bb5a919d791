// Stand-in for the Unity engine: UnityEngine.EventSystems.BaseEventData, what a UI event carries.
namespace UnityEngine.EventSystems
{
    public class BaseEventData
    {
    }
}
