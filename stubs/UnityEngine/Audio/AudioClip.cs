// Stand-in for the Unity engine: AudioClip, a sound asset (blank here: no samples, no length).
namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length { get; set; }
    }
}
