// Stand-in for HOTween (Holoville.HOTween): creates tweens, finds and kills them, and drives them every frame.
using System.Collections.Generic;
using Holoville.HOTween.Core;

namespace Holoville.HOTween
{
    public static class HOTween
    {
        static readonly List<ABSTweenComponent> running = new List<ABSTweenComponent>();
        static HOTweenUpdater updater;

        /// <summary>Tweens the target's named fields or properties from their current values to the given ones.</summary>
        public static Tweener To(object p_target, float p_duration, TweenParms p_parms)
        {
            var tweener = new Tweener(p_target, p_duration, p_parms ?? new TweenParms(), false);
            Add(tweener);
            return tweener;
        }

        /// <summary>Sets the target's named fields or properties to the given values at once, then tweens them back to their current values.</summary>
        public static Tweener From(object p_target, float p_duration, TweenParms p_parms)
        {
            var tweener = new Tweener(p_target, p_duration, p_parms ?? new TweenParms(), true);
            Add(tweener);
            return tweener;
        }

        /// <summary>Shakes a property: starts it off by the given amount and lets it settle back with an elastic ease.</summary>
        public static Tweener Shake(object p_target, float p_duration, string p_propName, object p_fromVal, bool p_isRelative, float p_amplitude, float p_period)
        {
            var parms = new TweenParms().Prop(p_propName, p_fromVal, p_isRelative).Ease(EaseType.EaseOutElastic);
            var tweener = new Tweener(p_target, p_duration, parms, true);
            tweener.amplitude = p_amplitude;
            tweener.period = p_period;
            Add(tweener);
            return tweener;
        }

        /// <summary>Kills the given Tweener or Sequence, or every tween (nested ones too) whose target is the given object.</summary>
        public static void Kill(object p_target)
        {
            if (p_target == null) return;
            var component = p_target as ABSTweenComponent;
            if (component != null)
            {
                component.Kill();
                return;
            }
            foreach (Tweener t in FindTweeners(p_target, true)) t.Kill();
        }

        /// <summary>True while a running (not paused, not complete) tween or Sequence drives the target.</summary>
        public static bool IsTweening(object p_target)
        {
            if (p_target == null) return false;
            foreach (ABSTweenComponent c in running.ToArray())
                if (!c.killed && !c.paused && !c.isComplete && Drives(c, p_target)) return true;
            return false;
        }

        public static List<Tweener> GetTweenersByTarget(object p_target, bool p_includeNestedTweens)
        {
            return FindTweeners(p_target, p_includeNestedTweens);
        }

        static List<Tweener> FindTweeners(object target, bool nested)
        {
            var found = new List<Tweener>();
            foreach (ABSTweenComponent c in running.ToArray()) Collect(c, target, nested, found);
            return found;
        }

        static void Collect(ABSTweenComponent c, object target, bool nested, List<Tweener> found)
        {
            if (c.killed) return;
            var tweener = c as Tweener;
            if (tweener != null)
            {
                if (ReferenceEquals(tweener.target, target)) found.Add(tweener);
                return;
            }
            var sequence = c as Sequence;
            if (sequence != null && nested)
                foreach (ABSTweenComponent child in sequence.Children) Collect(child, target, true, found);
        }

        static bool Drives(ABSTweenComponent c, object target)
        {
            if (c.killed) return false;
            var tweener = c as Tweener;
            if (tweener != null) return ReferenceEquals(tweener.target, target);
            var sequence = c as Sequence;
            if (sequence != null)
                foreach (ABSTweenComponent child in sequence.Children)
                    if (!child.isComplete && Drives(child, target)) return true;
            return false;
        }

        internal static void Add(ABSTweenComponent component)
        {
            running.Add(component);
            EnsureUpdater();
        }

        internal static void Remove(ABSTweenComponent component)
        {
            running.Remove(component);
        }

        static void EnsureUpdater()
        {
            if (updater != null) return;
            var go = new UnityEngine.GameObject("HOTween");
            UnityEngine.Object.DontDestroyOnLoad(go);
            updater = go.AddComponent<HOTweenUpdater>();
        }

        // Advances every running tween by the frame's time; called once a frame by HOTweenUpdater.
        internal static void Update(float deltaTime)
        {
            foreach (ABSTweenComponent c in running.ToArray())
            {
                if (c.killed || c.parent != null) { running.Remove(c); continue; }
                if (c.paused || c.isComplete) continue;
                try
                {
                    c.Render(c.position + deltaTime);
                }
                catch (System.Exception e)
                {
                    UnityEngine.Debug.LogException(e);
                    c.Kill();
                }
                if (c.isComplete && c.autoKillOnComplete) c.Kill();
                if (c.killed) running.Remove(c);
            }
        }
    }
}
