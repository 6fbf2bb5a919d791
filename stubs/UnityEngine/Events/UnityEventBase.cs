// Stand-in for the Unity engine: UnityEngine.Events.UnityEventBase, the listener list of a UnityEvent.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine.Events
{
    [Serializable]
    public abstract class UnityEventBase
    {
        // Listeners added at run time belong to this event object only: they are kept outside its fields,
        // so that a copy of the event (Instantiate) starts without them, as in the engine.
        private static readonly ConditionalWeakTable<UnityEventBase, List<Delegate>> runtimeListeners =
            new ConditionalWeakTable<UnityEventBase, List<Delegate>>();

        private protected List<Delegate> listeners => runtimeListeners.GetValue(this, _ => new List<Delegate>());

        // Each listener present when the event fires is called once, even if the list changes meanwhile.
        private protected void InvokeAll(Action<Delegate> call)
        {
            foreach (Delegate d in listeners.ToArray()) call(d);
        }
    }
}
