// Stand-in for the Unity engine: AnimationEvent, a call that a clip makes to its object's scripts at a time in the clip.
namespace UnityEngine
{
    public sealed class AnimationEvent
    {
        public string functionName { get; set; }
        public float time { get; set; }
    }
}
