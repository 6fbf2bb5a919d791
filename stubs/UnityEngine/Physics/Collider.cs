// Stand-in for the Unity engine: Collider, a 3D shape that raycasts hit. Its bounds are a box around
// its object (one unit at the object's scale unless a subclass says otherwise).
namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled { get; set; } = true;

        public Bounds bounds
        {
            get
            {
                Bounds local = LocalBounds;
                Vector3 scale = transform.lossyScale;
                Vector3 size = Vector3.Scale(local.size, scale);
                return new Bounds(transform.position + transform.rotation * Vector3.Scale(local.center, scale),
                    new Vector3(System.Math.Abs(size.x), System.Math.Abs(size.y), System.Math.Abs(size.z)));
            }
        }

        internal virtual Bounds LocalBounds => new Bounds(Vector3.zero, Vector3.one);

        public Vector3 ClosestPointOnBounds(Vector3 position) => bounds.ClosestPoint(position);
    }
}
