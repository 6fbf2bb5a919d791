// Stand-in for the Unity engine: Sprite, a region of a texture drawn in the world or the UI.
namespace UnityEngine
{
    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Vector2 pivot { get; private set; }
        public float pixelsPerUnit { get; private set; } = 100f;

        // Size in world units; a blank placeholder sprite is one unit square.
        public Bounds bounds
        {
            get
            {
                if (rect.width <= 0f || rect.height <= 0f) return new Bounds(Vector3.zero, new Vector3(1f, 1f, 0f));
                var size = new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0f);
                var center = new Vector3((0.5f - pivot.x / rect.width) * size.x, (0.5f - pivot.y / rect.height) * size.y, 0f);
                return new Bounds(center, size);
            }
        }

        // pivot is given relative to the rect (0..1), as callers pass it.
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
        {
            return new Sprite
            {
                texture = texture,
                rect = rect,
                pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height),
                pixelsPerUnit = pixelsPerUnit,
                name = texture != null ? texture.name : string.Empty,
            };
        }
    }
}
