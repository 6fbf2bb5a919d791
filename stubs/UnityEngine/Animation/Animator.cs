// Stand-in for the Unity engine: Animator. There are no controller assets, so no state machine runs:
// every state plays to its end at once (normalizedTime 1). Play and CrossFade enter the named state;
// a trigger moves to a state of unknown name (see AnimatorStateInfo). Parameters are kept.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        private readonly Dictionary<int, object> parameters = new Dictionary<int, object>();
        private int stateHash;
        private bool stateKnown;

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

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo(stateHash, stateKnown, 1f);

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
            stateKnown = false;
            stateHash = 0;
        }

        public void SetBool(string name, bool value)
        {
            parameters[StringToHash(name)] = value;
        }

        private void EnterState(int hash)
        {
            stateHash = hash;
            stateKnown = true;
        }
    }
}
