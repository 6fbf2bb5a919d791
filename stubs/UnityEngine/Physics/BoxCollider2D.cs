// Stand-in for the Unity engine: BoxCollider2D, a rectangle of the given size and center in its object's space.
namespace UnityEngine
{
    public class BoxCollider2D : Collider2D
    {
        public Vector2 center { get; set; }
        public Vector2 size { get; set; } = Vector2.one;

        internal override Bounds LocalBounds => new Bounds(center, size);
    }
}
