// Stand-in for the Unity engine: Camera. Every camera here is orthographic and fills the screen: a point
// on screen maps to the world through the camera's position, rotation and orthographicSize (half the view
// height in world units), with the screen's aspect ratio.
namespace UnityEngine
{
    public sealed class Camera : Behaviour
    {
        public float orthographicSize { get; set; } = 5f;
        public float depth { get; set; }

        private const float NearClipPlane = 0.3f;

        public bool isOrthoGraphic => true;

        public int pixelWidth => Screen.width;
        public int pixelHeight => Screen.height;

        private float aspect => pixelHeight > 0 ? (float)pixelWidth / pixelHeight : 1f;

        // The first enabled camera tagged "MainCamera" on an active object.
        public static Camera main
        {
            get
            {
                foreach (Camera camera in FindObjectsOfType<Camera>())
                {
                    if (camera.enabled && camera.gameObject.activeInHierarchy && camera.CompareTag("MainCamera")) return camera;
                }
                return null;
            }
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            return ViewportToWorldPoint(new Vector3(
                pixelWidth > 0 ? position.x / pixelWidth : 0f,
                pixelHeight > 0 ? position.y / pixelHeight : 0f,
                position.z));
        }

        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            var local = new Vector3(
                (position.x - 0.5f) * 2f * orthographicSize * aspect,
                (position.y - 0.5f) * 2f * orthographicSize,
                position.z);
            return transform.position + transform.rotation * local;
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float halfHeight = orthographicSize, halfWidth = orthographicSize * aspect;
            return new Vector3(
                halfWidth != 0f ? (local.x / (2f * halfWidth) + 0.5f) * pixelWidth : 0f,
                halfHeight != 0f ? (local.y / (2f * halfHeight) + 0.5f) * pixelHeight : 0f,
                local.z);
        }

        // A ray from the screen point on the near plane, along the camera's forward direction.
        public Ray ScreenPointToRay(Vector3 position)
        {
            Vector3 origin = ScreenToWorldPoint(new Vector3(position.x, position.y, NearClipPlane));
            return new Ray(origin, transform.rotation * Vector3.forward);
        }
    }
}
