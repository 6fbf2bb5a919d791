// Stand-in for the Unity engine: AnimationState, one clip of a legacy Animation.
namespace UnityEngine
{
    public sealed class AnimationState
    {
        internal AnimationState(AnimationClip clip, string name)
        {
            this.clip = clip;
            this.name = name;
        }

        public AnimationClip clip { get; }
        public string name { get; }
    }
}
