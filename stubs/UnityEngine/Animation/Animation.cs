// Stand-in for the Unity engine: Animation, the legacy clip player. Clips are blank, so a clip that is
// played ends at once; the component keeps its clips.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Animation : Behaviour, IEnumerable
    {
        private List<AnimationState> states = new List<AnimationState>();

        public AnimationClip clip { get; set; }

        public bool isPlaying => false;

        public AnimationState this[string name] => states.Find(s => s.name == name);

        public AnimationClip GetClip(string name)
        {
            AnimationState state = this[name];
            if (state != null) return state.clip;
            return clip != null && clip.name == name ? clip : null;
        }

        public void AddClip(AnimationClip clip, string newName)
        {
            states.RemoveAll(s => s.name == newName);
            states.Add(new AnimationState(clip, newName));
        }

        public bool Play()
        {
            return clip != null;
        }

        public bool Play(string animation)
        {
            return GetClip(animation) != null;
        }

        public void Stop()
        {
        }

        public void Rewind()
        {
        }

        public IEnumerator GetEnumerator()
        {
            if (clip != null && this[clip.name] == null) states.Add(new AnimationState(clip, clip.name));
            return states.GetEnumerator();
        }
    }
}
