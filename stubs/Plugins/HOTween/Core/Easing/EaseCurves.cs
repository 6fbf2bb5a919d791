// Stand-in for HOTween (Holoville.HOTween.Core.Easing): the ease equations behind EaseType.
using System;

namespace Holoville.HOTween.Core.Easing
{
    // Gives, for a time inside a tween of the given duration, how far (0 at start, 1 at end) the value has gone.
    internal static class EaseCurves
    {
        const float BackOvershoot = 1.70158f;
        const float TwoPi = (float)(Math.PI * 2);

        internal static float Evaluate(EaseType ease, float time, float duration, float amplitude, float period)
        {
            if (duration <= 0f) return 1f;
            if (time <= 0f) return 0f;
            if (time >= duration) return 1f;
            float t = time / duration;
            switch (ease)
            {
                case EaseType.Linear: return t;
                case EaseType.EaseInQuad: return t * t;
                case EaseType.EaseOutQuad: return -t * (t - 2f);
                case EaseType.EaseInOutQuad:
                    t *= 2f;
                    if (t < 1f) return 0.5f * t * t;
                    t -= 1f;
                    return -0.5f * (t * (t - 2f) - 1f);
                case EaseType.EaseInCubic: return t * t * t;
                case EaseType.EaseOutCubic: t -= 1f; return t * t * t + 1f;
                case EaseType.EaseInOutCubic:
                    t *= 2f;
                    if (t < 1f) return 0.5f * t * t * t;
                    t -= 2f;
                    return 0.5f * (t * t * t + 2f);
                case EaseType.EaseInQuint: return t * t * t * t * t;
                case EaseType.EaseInBack: return t * t * ((BackOvershoot + 1f) * t - BackOvershoot);
                case EaseType.EaseOutBack: t -= 1f; return t * t * ((BackOvershoot + 1f) * t + BackOvershoot) + 1f;
                case EaseType.EaseInOutBack:
                {
                    float s = BackOvershoot * 1.525f;
                    t *= 2f;
                    if (t < 1f) return 0.5f * (t * t * ((s + 1f) * t - s));
                    t -= 2f;
                    return 0.5f * (t * t * ((s + 1f) * t + s) + 2f);
                }
                case EaseType.EaseInElastic:
                case EaseType.EaseOutElastic:
                {
                    float p = period > 0f ? period : duration * 0.3f;
                    float a = amplitude;
                    float s;
                    if (a < 1f) { a = 1f; s = p / 4f; }
                    else s = p / TwoPi * (float)Math.Asin(1f / a);
                    if (ease == EaseType.EaseOutElastic)
                        return a * (float)Math.Pow(2, -10 * t) * (float)Math.Sin((t * duration - s) * TwoPi / p) + 1f;
                    t -= 1f;
                    return -(a * (float)Math.Pow(2, 10 * t) * (float)Math.Sin((t * duration - s) * TwoPi / p));
                }
            }
            return t;
        }
    }
}
