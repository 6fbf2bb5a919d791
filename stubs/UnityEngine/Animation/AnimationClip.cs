// Stand-in for the Unity engine: AnimationClip, a recorded animation (blank here: it only has a length and its events).
namespace UnityEngine
{
    public class AnimationClip : Object
    {
        public float length { get; set; }

        public AnimationEvent[] events { get; set; } = new AnimationEvent[0];
    }
}
