// Stand-in for the Unity engine: UnityEngine.EventSystems.PointerEventData, a press, release or click.
namespace UnityEngine.EventSystems
{
    public class PointerEventData : BaseEventData
    {
        public enum InputButton
        {
            Left = 0,
            Right = 1,
            Middle = 2,
        }

        public InputButton button { get; set; }
        public Vector2 position { get; set; }
    }
}
