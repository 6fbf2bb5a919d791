// Stand-in for the Unity engine: Physics. Raycasts test the bounds of every enabled collider on an active
// object and report the nearest one the ray enters within the distance.
namespace UnityEngine
{
    public static class Physics
    {
        public static bool Raycast(Ray ray, out RaycastHit hitInfo) => Raycast(ray, out hitInfo, float.PositiveInfinity);

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance) =>
            Raycast(new Ray(origin, direction), out hitInfo, maxDistance);

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = default(RaycastHit);
            bool found = false;
            float nearest = maxDistance;
            foreach (Collider collider in Object.FindObjectsOfType<Collider>())
            {
                if (!collider.enabled || !collider.gameObject.activeInHierarchy) continue;
                if (collider.bounds.IntersectRay(ray, out float distance) && distance <= nearest)
                {
                    nearest = distance;
                    hitInfo = new RaycastHit(collider, ray.GetPoint(distance), distance);
                    found = true;
                }
            }
            return found;
        }
    }
}
