// Stand-in for the Unity engine: Texture, an image asset (blank here: no pixels are kept).
namespace UnityEngine
{
    public class Texture : Object
    {
        private int textureWidth;
        private int textureHeight;

        public virtual int width { get => textureWidth; set => textureWidth = value; }
        public virtual int height { get => textureHeight; set => textureHeight = value; }
        public int anisoLevel { get; set; } = 1;
    }
}
