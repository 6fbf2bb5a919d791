// Stand-in for the Unity engine: AnimationClip, a recorded animation (blank here: it only has a length).
namespace UnityEngine
{
    public class AnimationClip : Object
    {
        public float length { get; set; }
    }
}
