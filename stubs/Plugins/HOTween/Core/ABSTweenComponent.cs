// Stand-in for HOTween (Holoville.HOTween.Core): what Tweener and Sequence share — timing, loops, play state, callbacks.
using System;

namespace Holoville.HOTween.Core
{
    public abstract class ABSTweenComponent : IHOTweenComponent
    {
        internal float delay;
        internal float loopDuration;
        internal float position;          // time since creation on this component's own clock (delay included)
        internal int completedLoops;
        internal bool killed;
        internal bool paused;
        internal ABSTweenComponent parent; // the Sequence holding it, or null when HOTween drives it

        internal TweenDelegate.TweenCallback onStart, onUpdate, onStepComplete, onComplete, onPlay, onKill;

        public int loops { get; set; } = 1;
        public LoopType loopType { get; set; } = LoopType.Restart;
        public bool autoKillOnComplete { get; set; } = true;

        /// <summary>Length of one loop, in seconds.</summary>
        public float duration { get { return loopDuration; } }
        public bool isComplete { get; internal set; }
        public bool isPaused { get { return paused; } }
        public bool hasStarted { get; internal set; }

        int EffectiveLoops { get { return loops < 0 && parent != null ? 1 : loops; } }

        // Time this component takes inside a Sequence (delay and all loops).
        internal float FullDuration
        {
            get { return delay + loopDuration * Math.Max(1, EffectiveLoops); }
        }

        public void Play()
        {
            if (killed || !paused) return;
            paused = false;
            Fire(onPlay);
        }

        public void Pause()
        {
            paused = true;
        }

        public void Restart()
        {
            if (killed) return;
            if (hasStarted) Rewind();
            position = 0f;
            completedLoops = 0;
            isComplete = false;
            paused = false;
        }

        public void Complete()
        {
            if (killed || isComplete) return;
            if (loops < 0) loops = completedLoops + 1;
            bool wasPaused = paused;
            Render(FullDuration);
            if (parent != null)
            {
                // A nested tween completed by hand leaves its Sequence.
                killed = true;
                return;
            }
            paused = wasPaused;
            if (autoKillOnComplete) Kill();
        }

        public void Kill()
        {
            if (killed) return;
            killed = true;
            Fire(onKill);
        }

        internal abstract object TargetObject { get; }

        // Called once, the first time the component's clock passes its delay.
        internal abstract void Startup();

        // Sets what the component drives to its state at a time inside the current loop.
        internal abstract void Apply(float loopTime);

        // Puts what the component drives back to the state at its start, ready for another loop or a restart.
        internal abstract void Rewind();

        // Forgets progress so a looping Sequence can play the component again.
        internal void ResetForLoop()
        {
            if (hasStarted) Rewind();
            position = 0f;
            completedLoops = 0;
            isComplete = false;
        }

        internal bool TargetDestroyed()
        {
            var unityObject = TargetObject as UnityEngine.Object;
            return !ReferenceEquals(unityObject, null) && unityObject == null;
        }

        // Moves this component's clock to pos and applies the result, firing callbacks that fall due.
        internal void Render(float pos)
        {
            if (killed) return;
            if (TargetDestroyed()) { Kill(); return; }
            position = pos;
            if (!hasStarted)
            {
                if (pos < delay) return;
                hasStarted = true;
                Startup();
                Fire(onStart);
                if (killed) return;
            }

            float t = Math.Max(0f, pos - delay);
            int total = EffectiveLoops;
            bool done;
            int reached;          // loops finished by time t
            float loopTime;
            if (loopDuration <= 0f)
            {
                done = true;
                reached = Math.Max(1, total);
                loopTime = 0f;
            }
            else
            {
                reached = (int)Math.Floor(t / loopDuration);
                if (total >= 0 && reached >= total)
                {
                    done = true;
                    reached = total;
                    loopTime = loopDuration;
                }
                else
                {
                    done = false;
                    loopTime = t - reached * loopDuration;
                }
            }

            while (completedLoops < reached)
            {
                Apply(loopDuration);
                completedLoops++;
                Fire(onStepComplete);
                if (killed) return;
                if (total < 0 || completedLoops < total) Rewind();
            }
            if (!done) Apply(loopTime);
            Fire(onUpdate);
            if (done && !isComplete && !killed)
            {
                isComplete = true;
                Fire(onComplete);
            }
        }

        internal static void Fire(TweenDelegate.TweenCallback callback)
        {
            if (callback == null) return;
            try
            {
                callback();
            }
            catch (Exception e)
            {
                UnityEngine.Debug.LogException(e);
            }
        }
    }
}
