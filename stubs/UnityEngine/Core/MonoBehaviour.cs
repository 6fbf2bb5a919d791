// Stand-in for the Unity engine: MonoBehaviour, a script component driven by the frame loop (messages, Invoke, coroutines).
using System.Collections;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        // Where this script is in its life cycle.
        internal bool awoken;
        internal bool started;
        internal bool enableNotified;

        // Invoke -----------------------------------------------------------------------------
        public void Invoke(string methodName, float time)
        {
            Engine.AddInvoke(this, methodName, time, -1f);
        }

        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            Engine.AddInvoke(this, methodName, time, repeatRate);
        }

        public void CancelInvoke() { Engine.CancelInvoke(this, null); }

        public void CancelInvoke(string methodName) { Engine.CancelInvoke(this, methodName); }

        // Coroutines -------------------------------------------------------------------------
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return Engine.StartCoroutine(this, routine, null);
        }

        public Coroutine StartCoroutine(string methodName)
        {
            return StartCoroutine(methodName, null);
        }

        public Coroutine StartCoroutine(string methodName, object value)
        {
            var routine = Engine.CallCoroutineMethod(this, methodName, value);
            if (routine == null) return null;
            return Engine.StartCoroutine(this, routine, methodName);
        }

        public void StopCoroutine(IEnumerator routine) { Engine.StopCoroutine(this, routine); }

        public void StopCoroutine(Coroutine routine) { Engine.StopCoroutine(this, routine); }

        public void StopCoroutine(string methodName) { Engine.StopCoroutine(this, methodName); }

        public void StopAllCoroutines() { Engine.StopAllCoroutines(this); }

        public static void print(object message) { Debug.Log(message); }
    }
}
