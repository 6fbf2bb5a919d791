// Stand-in for the Unity engine: AnimatorStateInfo, the state an Animator is in.
// With no controller asset, a state reached through a trigger has no known name: it answers IsName
// with true for any name (the transition the caller waits for has happened).
namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        private readonly int stateHash;
        private readonly bool known;
        private readonly float time;

        internal AnimatorStateInfo(int stateHash, bool known, float normalizedTime)
        {
            this.stateHash = stateHash;
            this.known = known;
            time = normalizedTime;
        }

        public int nameHash => stateHash;
        public float normalizedTime => time;

        public bool IsName(string name) =>
            !known || Animator.StringToHash(name) == stateHash || Animator.StringToHash("Base Layer." + name) == stateHash;
    }
}
