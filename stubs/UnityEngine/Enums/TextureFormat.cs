// Stand-in for the Unity engine: TextureFormat (pixel layouts the game asks for).
namespace UnityEngine
{
    public enum TextureFormat
    {
        RGB24 = 3,
    }
}
