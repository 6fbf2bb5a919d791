// Stand-in for the Unity engine: UnityEngine.EventSystems.IEventSystemHandler, the base of the pointer handlers.
namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler
    {
    }
}
