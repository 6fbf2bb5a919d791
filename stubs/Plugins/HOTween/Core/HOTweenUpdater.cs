// Stand-in for HOTween (Holoville.HOTween.Core): the hidden component whose Update drives every tween with the frame loop.
using UnityEngine;

namespace Holoville.HOTween.Core
{
    internal class HOTweenUpdater : MonoBehaviour
    {
        void Update()
        {
            HOTween.Update(Time.deltaTime);
        }
    }
}
