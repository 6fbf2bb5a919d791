// Stand-in for the Unity engine: Animator. There are no controller assets, so no state machine runs:
// every state plays to its end at once (normalizedTime 1). Play and CrossFade enter the named state;
// a trigger moves to a state of unknown name (see AnimatorStateInfo). Parameters are kept.
// What an object's controller asset would hold is data of its prefab: the state it starts in (entryState),
// the state each trigger leads to (transitions) and the events of the clip each state plays (stateEvents),
// which entering the state raises on the object's scripts at their times, as the engine raises a clip's events
// (none once the object is deactivated or destroyed, or the Animator disabled).
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        private readonly Dictionary<int, object> parameters = new Dictionary<int, object>();
        private int stateHash;
        private bool stateKnown;
        private bool entered;
        private string entryState;
        private Dictionary<string, string> transitions;
        private Dictionary<string, AnimationEvent[]> stateEvents;

        public float speed { get; set; } = 1f;
        public bool logWarnings { get; set; } = true;

        // A stable hash of a state or parameter name (FNV-1a).
        public static int StringToHash(string name)
        {
            unchecked
            {
                uint h = 2166136261;
                foreach (char c in name ?? string.Empty)
                {
                    h ^= c;
                    h *= 16777619;
                }
                return (int)h;
            }
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            if (!entered && !string.IsNullOrEmpty(entryState)) EnterState(StringToHash(entryState));
            return new AnimatorStateInfo(stateHash, stateKnown, 1f);
        }

        public void Play(string stateName)
        {
            EnterState(StringToHash(stateName));
        }

        public void CrossFade(int stateNameHash, float transitionDuration)
        {
            EnterState(stateNameHash);
        }

        public void SetTrigger(string name)
        {
            SetTrigger(StringToHash(name));
        }

        public void SetTrigger(int id)
        {
            parameters[id] = true;
            entered = true;
            stateKnown = false;
            stateHash = 0;
            if (transitions != null)
                foreach (var t in transitions)
                    if (StringToHash(t.Key) == id) EnterState(StringToHash(t.Value));
        }

        public void SetBool(string name, bool value)
        {
            parameters[StringToHash(name)] = value;
        }

        private void EnterState(int hash)
        {
            stateHash = hash;
            stateKnown = true;
            entered = true;
            if (stateEvents == null) return;
            foreach (var state in stateEvents)
                if (StringToHash(state.Key) == hash)
                    foreach (var e in state.Value)
                        foreach (var script in gameObject.GetComponents<MonoBehaviour>())
                            if (Engine.FindMethod(script.GetType(), e.functionName) != null) Engine.AddClipEvent(script, e.functionName, e.time, this);
        }
    }
}
