// Stand-in for HOTween (Holoville.HOTween): the callbacks a Sequence can be given with ApplyCallback.
namespace Holoville.HOTween
{
    public enum CallbackType
    {
        OnPlay,
        OnUpdate,
        OnComplete
    }
}
