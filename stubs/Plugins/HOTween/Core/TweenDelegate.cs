// Stand-in for HOTween (Holoville.HOTween.Core): the callback delegate type.
namespace Holoville.HOTween.Core
{
    public class TweenDelegate
    {
        public delegate void TweenCallback();
    }
}
