// Stand-in for the Unity engine: AsyncOperation, a scene load in progress that a coroutine can wait for.
namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        internal bool done;

        public bool isDone { get { return done; } }
    }
}
