// Stand-in for HOTween (Holoville.HOTween): the ease curves the game names.
namespace Holoville.HOTween
{
    public enum EaseType
    {
        Linear,
        EaseInQuad,
        EaseOutQuad,
        EaseInOutQuad,
        EaseInCubic,
        EaseOutCubic,
        EaseInOutCubic,
        EaseInQuint,
        EaseInElastic,
        EaseOutElastic,
        EaseInBack,
        EaseOutBack,
        EaseInOutBack
    }
}
