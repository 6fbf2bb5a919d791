// Stand-in for the Unity engine: Renderer, what draws an object. Nothing is drawn; it keeps its settings
// and gives bounds around its object (one unit square at the object's scale).
namespace UnityEngine
{
    public class Renderer : Component
    {
        private Material ownMaterial;

        public bool enabled { get; set; } = true;
        public int sortingOrder { get; set; }
        public string sortingLayerName { get; set; } = "Default";

        // Each renderer has its own copy of its material, made on first use.
        public Material material
        {
            get
            {
                if (ownMaterial == null) ownMaterial = new Material { name = name + " (Instance)" };
                return ownMaterial;
            }
            set => ownMaterial = value;
        }

        public Bounds bounds
        {
            get
            {
                Bounds local = LocalBounds;
                Vector3 scale = transform.lossyScale;
                Vector3 center = transform.position + transform.rotation * Vector3.Scale(local.center, scale);
                Vector3 size = Vector3.Scale(local.size, scale);
                return new Bounds(center, new Vector3(System.Math.Abs(size.x), System.Math.Abs(size.y), System.Math.Abs(size.z)));
            }
        }

        // The box the renderer covers before its object's position and scale are applied.
        internal virtual Bounds LocalBounds => new Bounds(Vector3.zero, new Vector3(1f, 1f, 0f));

        // Nothing is drawn, so the properties go nowhere.
        public void SetPropertyBlock(MaterialPropertyBlock properties)
        {
        }
    }
}
