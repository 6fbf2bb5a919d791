// Stand-in for HOTween (Holoville.HOTween): what a Sequence accepts (a Tweener or another Sequence).
namespace Holoville.HOTween
{
    public interface IHOTweenComponent
    {
    }
}
