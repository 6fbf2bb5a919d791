// Stand-in for HOTween (Holoville.HOTween): the settings a Sequence is created with.
using Holoville.HOTween.Core;

namespace Holoville.HOTween
{
    public class SequenceParms
    {
        internal TweenDelegate.TweenCallback onStart, onComplete, onKill;

        public SequenceParms OnStart(TweenDelegate.TweenCallback p_function)
        {
            onStart = p_function;
            return this;
        }

        public SequenceParms OnComplete(TweenDelegate.TweenCallback p_function)
        {
            onComplete = p_function;
            return this;
        }

        public SequenceParms OnKill(TweenDelegate.TweenCallback p_function)
        {
            onKill = p_function;
            return this;
        }
    }
}
