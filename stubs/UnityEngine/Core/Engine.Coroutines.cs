// Stand-in for the Unity engine: coroutines, resumed by the frame loop after Update (or at the end of the frame).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    internal static partial class Engine
    {
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly object EndOfFrame = new object();
        static bool inEndOfFrame;

        internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator routine, string methodName)
        {
            if (routine == null) return null;
            if (mb.owner == null || mb.isDestroyed || (!mb.owner.isAsset && !mb.owner.activeInHierarchy))
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + mb.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine { owner = mb, routine = routine, methodName = methodName };
            coroutines.Add(co);
            Step(co);
            return co;
        }

        internal static IEnumerator CallCoroutineMethod(MonoBehaviour mb, string methodName, object value)
        {
            var m = FindMethod(mb.GetType(), methodName);
            if (m == null || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType))
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
                return null;
            }
            try
            {
                return (IEnumerator)m.Invoke(mb, m.GetParameters().Length == 0 ? null : new object[] { value });
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
                return null;
            }
        }

        internal static void StopCoroutine(MonoBehaviour mb, IEnumerator routine)
        {
            foreach (var co in coroutines.Where(c => ReferenceEquals(c.owner, mb) && ReferenceEquals(c.routine, routine)).ToList()) Finish(co, false);
        }

        internal static void StopCoroutine(MonoBehaviour mb, Coroutine routine)
        {
            if (routine != null && ReferenceEquals(routine.owner, mb)) Finish(routine, false);
        }

        internal static void StopCoroutine(MonoBehaviour mb, string methodName)
        {
            foreach (var co in coroutines.Where(c => ReferenceEquals(c.owner, mb) && c.methodName == methodName).ToList()) Finish(co, false);
        }

        internal static void StopAllCoroutines(MonoBehaviour mb)
        {
            foreach (var co in coroutines.Where(c => ReferenceEquals(c.owner, mb)).ToList()) Finish(co, false);
        }

        static void Finish(Coroutine co, bool completed)
        {
            if (co.finished) return;
            co.finished = true;
            coroutines.Remove(co);
            if (!completed) return;
            // Whatever waited for this one goes on at once.
            foreach (var waiting in coroutines.Where(c => ReferenceEquals(c.waitingFor, co)).ToList())
            {
                waiting.waitingFor = null;
                Step(waiting);
            }
        }

        // Runs the routine to its next yield and notes what it waits for.
        static void Step(Coroutine co)
        {
            while (!co.finished)
            {
                bool more;
                try
                {
                    more = co.routine.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    Finish(co, true);
                    return;
                }
                if (co.finished) return;
                if (!more) { Finish(co, true); return; }
                object y = co.routine.Current;
                co.waitingFor = null;
                co.waitUntil = float.MinValue;
                co.readyFrame = Time.frameCount + 1;
                if (y is WaitForSeconds)
                {
                    co.waitUntil = Time.time + ((WaitForSeconds)y).seconds;
                }
                else if (y is WaitForEndOfFrame)
                {
                    co.waitingFor = EndOfFrame;
                    co.readyFrame = inEndOfFrame ? Time.frameCount + 1 : Time.frameCount;
                }
                else if (y is Coroutine)
                {
                    var inner = (Coroutine)y;
                    if (inner.finished) continue;
                    co.waitingFor = inner;
                    co.readyFrame = Time.frameCount;
                }
                else if (y is IEnumerator)
                {
                    var inner = StartCoroutine(co.owner, (IEnumerator)y, null);
                    if (inner == null || inner.finished) continue;
                    co.waitingFor = inner;
                    co.readyFrame = Time.frameCount;
                }
                else if (y is WWW || y is AsyncOperation)
                {
                    co.waitingFor = y;
                    co.readyFrame = Time.frameCount;
                }
                return;
            }
        }

        static bool Ready(Coroutine co, bool endOfFrame)
        {
            if (co.finished || co.readyFrame > Time.frameCount) return false;
            if (ReferenceEquals(co.waitingFor, EndOfFrame)) return endOfFrame;
            if (endOfFrame) return false;
            if (co.waitingFor is Coroutine) return ((Coroutine)co.waitingFor).finished;
            if (co.waitingFor is WWW) return ((WWW)co.waitingFor).isDone;
            if (co.waitingFor is AsyncOperation) return ((AsyncOperation)co.waitingFor).isDone;
            return Time.time >= co.waitUntil;
        }

        static void RunCoroutines(bool endOfFrame)
        {
            inEndOfFrame = endOfFrame;
            foreach (var co in coroutines.ToList())
            {
                if (!Ready(co, endOfFrame)) continue;
                if (co.owner.isDestroyed) { Finish(co, false); continue; }
                co.waitingFor = null;
                Step(co);
            }
            inEndOfFrame = false;
        }
    }
}
