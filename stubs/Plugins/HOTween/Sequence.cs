// Stand-in for HOTween (Holoville.HOTween): a timeline of tweens, nested Sequences and intervals; created paused, started with Play.
using System;
using System.Collections.Generic;
using Holoville.HOTween.Core;

namespace Holoville.HOTween
{
    public class Sequence : ABSTweenComponent
    {
        struct Item
        {
            public float start;
            public ABSTweenComponent component;
        }

        readonly List<Item> items = new List<Item>();

        public Sequence() : this(null)
        {
        }

        public Sequence(SequenceParms p_parms)
        {
            paused = true;
            if (p_parms != null)
            {
                onStart = p_parms.onStart;
                onComplete = p_parms.onComplete;
                onKill = p_parms.onKill;
            }
            HOTween.Add(this);
        }

        internal override object TargetObject { get { return null; } }

        internal IEnumerable<ABSTweenComponent> Children
        {
            get { foreach (Item item in items) yield return item.component; }
        }

        /// <summary>Adds the tween after everything already in the Sequence; returns the Sequence's new length.</summary>
        public float Append(IHOTweenComponent p_twMember)
        {
            return Insert(loopDuration, p_twMember);
        }

        public float AppendInterval(float p_duration)
        {
            loopDuration += Math.Max(0f, p_duration);
            return loopDuration;
        }

        /// <summary>Adds the tween at the given time; returns the Sequence's new length.</summary>
        public float Insert(float p_time, IHOTweenComponent p_twMember)
        {
            var component = p_twMember as ABSTweenComponent;
            if (component == null || component == this) return loopDuration;
            HOTween.Remove(component);
            component.parent = this;
            component.paused = false;
            int index = items.Count;
            while (index > 0 && items[index - 1].start > p_time) index--;
            items.Insert(index, new Item { start = p_time, component = component });
            loopDuration = Math.Max(loopDuration, p_time + component.FullDuration);
            return loopDuration;
        }

        /// <summary>Empties the Sequence of its tweens and intervals.</summary>
        public void Clear()
        {
            foreach (Item item in items) item.component.parent = null;
            items.Clear();
            loopDuration = 0f;
        }

        public void ApplyCallback(CallbackType p_callbackType, TweenDelegate.TweenCallback p_callback)
        {
            switch (p_callbackType)
            {
                case CallbackType.OnPlay: onPlay = p_callback; break;
                case CallbackType.OnUpdate: onUpdate = p_callback; break;
                case CallbackType.OnComplete: onComplete = p_callback; break;
            }
        }

        internal override void Startup()
        {
        }

        internal override void Apply(float loopTime)
        {
            foreach (Item item in items.ToArray())
            {
                if (killed) return;
                ABSTweenComponent c = item.component;
                if (c.killed || c.isComplete || loopTime < item.start) continue;
                c.Render(Math.Min(loopTime - item.start, c.FullDuration));
            }
        }

        internal override void Rewind()
        {
            for (int i = items.Count - 1; i >= 0; i--)
                if (!items[i].component.killed) items[i].component.ResetForLoop();
        }
    }
}
