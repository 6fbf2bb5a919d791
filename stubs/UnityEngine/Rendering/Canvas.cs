// Stand-in for the Unity engine: Canvas, the root of a UI (nothing is drawn; it keeps its settings).
namespace UnityEngine
{
    [RequireComponent(typeof(RectTransform))]
    public sealed class Canvas : Behaviour
    {
        public Camera worldCamera { get; set; }
    }
}
