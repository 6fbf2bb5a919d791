// Stand-in for the Unity engine: RaycastHit, where a ray met a collider.
namespace UnityEngine
{
    public struct RaycastHit
    {
        internal RaycastHit(Collider collider, Vector3 point, float distance)
        {
            this.collider = collider;
            this.point = point;
            this.distance = distance;
        }

        public Collider collider { get; }
        public Vector3 point { get; }
        public float distance { get; }
        public Transform transform => collider != null ? collider.transform : null;
    }
}
