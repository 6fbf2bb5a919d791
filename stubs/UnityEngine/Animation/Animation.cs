// Stand-in for the Unity engine: Animation, the legacy clip player. Clips are blank, so a clip that is
// played ends at once, but its events still call the object's scripts at their times (none once the object is
// deactivated or destroyed); the component keeps its clips.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Animation : Behaviour, IEnumerable
    {
        private List<AnimationState> states = new List<AnimationState>();
        private AnimationClip playing;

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
            return Play(clip);
        }

        public bool Play(string animation)
        {
            return Play(GetClip(animation));
        }

        bool Play(AnimationClip played)
        {
            if (played == null) return false;
            Stop();
            playing = played;
            foreach (var e in played.events)
                foreach (var c in gameObject.GetComponents<MonoBehaviour>())
                    if (Engine.FindMethod(c.GetType(), e.functionName) != null) Engine.AddClipEvent(c, e.functionName, e.time, this);
            return true;
        }

        // Stopping drops the events of the clip that was playing and had not yet come.
        public void Stop()
        {
            if (playing == null) return;
            foreach (var e in playing.events)
                foreach (var c in gameObject.GetComponents<MonoBehaviour>())
                    Engine.CancelInvoke(c, e.functionName);
            playing = null;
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
