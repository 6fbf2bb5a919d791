// Stand-in for the Unity engine: UnityEngine.UI.RawImage, a UI texture (keeps its texture).
namespace UnityEngine.UI
{
    public class RawImage : MaskableGraphic
    {
        public Texture texture { get; set; }
    }
}
