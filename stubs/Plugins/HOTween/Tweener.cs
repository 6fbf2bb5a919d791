// Stand-in for HOTween (Holoville.HOTween): a tween that moves fields or properties of one target along an ease curve.
using System.Collections.Generic;
using Holoville.HOTween.Core;
using Holoville.HOTween.Core.Easing;

namespace Holoville.HOTween
{
    public class Tweener : ABSTweenComponent
    {
        internal readonly object target;
        readonly List<PropertyTween> props = new List<PropertyTween>();
        readonly EaseType ease;
        readonly bool isFrom;
        internal float amplitude, period;
        bool valuesRead;

        internal Tweener(object target, float duration, TweenParms parms, bool isFrom)
        {
            this.target = target;
            this.isFrom = isFrom;
            loopDuration = duration;
            ease = parms.ease;
            delay = parms.delay;
            loops = parms.loops;
            loopType = parms.loopType;
            onStart = parms.onStart;
            onUpdate = parms.onUpdate;
            onStepComplete = parms.onStepComplete;
            onComplete = parms.onComplete;
            if (target == null)
                UnityEngine.Debug.LogWarning("HOTween: tween created with a null target");
            foreach (var p in parms.props)
            {
                var prop = new PropertyTween(p.Key, p.Value.Key, p.Value.Value);
                prop.Bind(target);
                props.Add(prop);
            }
            // A From tween shows its starting values at once.
            if (isFrom) ReadValues();
        }

        internal override object TargetObject { get { return target; } }

        void ReadValues()
        {
            if (valuesRead) return;
            valuesRead = true;
            foreach (PropertyTween p in props) p.Startup(target, isFrom);
        }

        internal override void Startup()
        {
            ReadValues();
        }

        internal override void Apply(float loopTime)
        {
            if (target == null) return;
            float factor = EaseCurves.Evaluate(ease, loopTime, loopDuration, amplitude, period);
            foreach (PropertyTween p in props) p.Apply(target, factor);
        }

        internal override void Rewind()
        {
            if (valuesRead) Apply(0f);
        }
    }
}
