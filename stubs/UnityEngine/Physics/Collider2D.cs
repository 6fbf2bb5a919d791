// Stand-in for the Unity engine: Collider2D, a flat shape. Its bounds are a box around its object (one
// unit at the object's scale unless a subclass says otherwise); z is ignored for overlap tests.
namespace UnityEngine
{
    public class Collider2D : Behaviour
    {
        public Bounds bounds
        {
            get
            {
                Bounds local = LocalBounds;
                Vector3 scale = transform.lossyScale;
                Vector3 size = Vector3.Scale(local.size, scale);
                return new Bounds(transform.position + transform.rotation * Vector3.Scale(local.center, scale),
                    new Vector3(System.Math.Abs(size.x), System.Math.Abs(size.y), 0f));
            }
        }

        internal virtual Bounds LocalBounds => new Bounds(Vector3.zero, new Vector3(1f, 1f, 0f));

        public bool OverlapPoint(Vector2 point)
        {
            Bounds b = bounds;
            return point.x >= b.min.x && point.x <= b.max.x && point.y >= b.min.y && point.y <= b.max.y;
        }
    }
}
