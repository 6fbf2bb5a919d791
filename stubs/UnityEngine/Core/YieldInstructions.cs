// Stand-in for the Unity engine: the things a coroutine can yield (Coroutine, WaitForSeconds, WaitForEndOfFrame, ...).
using System.Collections;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal string methodName;
        internal bool finished;
        // What the routine waits for now, and the frame/time at which it was set.
        internal object waitingFor;
        internal float waitUntil;
        internal int readyFrame;
        internal Coroutine parent;

        internal Coroutine() { }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public sealed class WaitForFixedUpdate : YieldInstruction
    {
    }
}
