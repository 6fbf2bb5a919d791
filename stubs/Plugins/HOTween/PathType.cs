// Stand-in for HOTween (Holoville.HOTween): the shape of a path tween.
namespace Holoville.HOTween
{
    public enum PathType
    {
        Curved
    }
}
