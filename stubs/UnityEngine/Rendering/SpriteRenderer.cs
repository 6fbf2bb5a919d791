// Stand-in for the Unity engine: SpriteRenderer, draws a sprite (nothing is drawn; it keeps sprite and colour).
namespace UnityEngine
{
    public sealed class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;

        internal override Bounds LocalBounds => sprite != null ? sprite.bounds : base.LocalBounds;
    }
}
