/*
 * Holds an ordered, serialized list of tween steps and turns it into one HOTween Sequence on
 * demand. The add, update, remove, duplicate and swap methods edit the list. BeginSequence kills
 * any existing sequence, builds a new one from the current list and plays it. OnSequenceComplete
 * then clears the playing flag and calls the caller's callback. Pause, resume and stop act on the
 * last built sequence and do nothing before one exists.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Holoville.HOTween;
using Holoville.HOTween.Core;

[Serializable]
public class TweenCreator
{
    /// <summary>
    /// Steps in play order; each entry becomes one tween when BeginSequence runs.
    /// </summary>
    [SerializeField]
    private List<TweenTargets> tweenTargets = new List<TweenTargets>();

    /// <summary>
    /// Last built sequence; null until BeginSequence first runs.
    /// </summary>
    private Sequence sequence;

    /// <summary>
    /// Set to true when a sequence starts, and set back to false only by the completion callback.
    /// </summary>
    private bool isPlaying = false;

    /// <summary>
    /// Stored by BeginSequence and called once the sequence finishes.
    /// </summary>
    private TweenDelegate.TweenCallback onCompleteCallback;

    /// <summary>
    /// TweenCreatorBundle compares this id to find a creator.
    /// </summary>
    public string tweenId = "DefaultId";

    public TweenCreator(string id)
    {
        tweenId = id;
    }

    public int SequenceCount
    {
        get { return tweenTargets.Count; }
    }

    #region Getters/Setters
    /// <summary>
    /// Returns one readable line per step, numbered from 1, so index 0 becomes "1: ...".
    /// </summary>
    public string[] GetTweenDetails()
    {
        string[] targetStrings = new string[tweenTargets.Count];

        for (int i = 0; i < tweenTargets.Count; i++)
        {
            TweenTargets target = tweenTargets[i];
            targetStrings[i] = (i + 1) + ": " + target.GetDetails();
        }

        return targetStrings;
    }

    /// <summary>
    /// Returns null instead of throwing for an index outside 0..Count-1.
    /// </summary>
    public TweenTargets GetTween(int index)
    {
        if (index < 0 || index >= tweenTargets.Count)
        {
            return null;
        }

        return tweenTargets[index];
    }
    #endregion

    #region Add Remove
    public void AddTweenToSequence(UIWidget target, string property, float tvalue, float fvalue, float duration, float delay, EaseType easing, bool useCurrent, bool appendValue)
    {
        tweenTargets.Add(new TweenTargets(target, property, tvalue, fvalue, duration, delay, easing, useCurrent, appendValue));
    }

    public void AddTweenToSequence(Transform target, string property, Vector3 tvalue, Vector3 fvalue, float duration, float delay, EaseType easing, bool useCurrent, bool appendValue)
    {
        tweenTargets.Add(new TweenTargets(target, property, tvalue, fvalue, duration, delay, easing, useCurrent, appendValue));
    }

    public void AddTweenToSequence(Transform target, string property, Quaternion tvalue, Quaternion fvalue, float duration, float delay, EaseType easing, bool useCurrent, bool appendValue)
    {
        tweenTargets.Add(new TweenTargets(target, property, tvalue, fvalue, duration, delay, easing, useCurrent, appendValue));
    }

    /// <summary>
    /// The copy is added at the end of the list, not next to its source. Returns false for a bad
    /// index or when the step has neither a widget nor a transform to copy.
    /// </summary>
    public bool DuplicateTween(int index)
    {
        TweenTargets target = GetTween(index);

        if (target != null)
        {
            TweenTargets clone = target.Clone();

            if (clone != null)
            {
                tweenTargets.Add(clone);
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Replaces the step at index by removing it and then inserting the new one. An index equal to
    /// Count skips the removal and appends: with 3 steps, index 3 adds a fourth. An index above
    /// Count makes Insert throw.
    /// </summary>
    public void UpdateTweenToSequence(int index, UIWidget target, string property, float tvalue, float fvalue, float duration, float delay, EaseType easing, bool useCurrent, bool appendValue)
    {
        RemoveTween(index);
        tweenTargets.Insert(index, new TweenTargets(target, property, tvalue, fvalue, duration, delay, easing, useCurrent, appendValue));
    }

    public void UpdateTweenToSequence(int index, Transform target, string property, Vector3 tvalue, Vector3 fvalue, float duration, float delay, EaseType easing, bool useCurrent, bool appendValue)
    {
        RemoveTween(index);
        tweenTargets.Insert(index, new TweenTargets(target, property, tvalue, fvalue, duration, delay, easing, useCurrent, appendValue));
    }

    public void UpdateTweenToSequence(int index, Transform target, string property, Quaternion tvalue, Quaternion fvalue, float duration, float delay, EaseType easing, bool useCurrent, bool appendValue)
    {
        RemoveTween(index);
        tweenTargets.Insert(index, new TweenTargets(target, property, tvalue, fvalue, duration, delay, easing, useCurrent, appendValue));
    }

    public void RemoveTween(int index)
    {
        if (index < 0 || index >= tweenTargets.Count)
        {
            return;
        }

        tweenTargets.RemoveAt(index);
    }

    /// <summary>
    /// Each step's Dispose drops its target references before the list is emptied.
    /// </summary>
    public void ClearSequence()
    {
        tweenTargets.ForEach((TweenTargets target) =>
        {
            target.Dispose();
        });

        tweenTargets.Clear();
    }

    /// <summary>
    /// Exchanges two steps in place. Both indexes must be valid, since the list indexer throws
    /// otherwise.
    /// </summary>
    public void SwapTweens(int from, int to)
    {
        TweenTargets fromTarget = tweenTargets[from];
        tweenTargets[from] = tweenTargets[to];
        tweenTargets[to] = fromTarget;
    }
    #endregion

    #region Sequence
    /// <summary>
    /// Builds the sequence from the steps in list order and skips steps without a target. Calling
    /// it while a sequence exists kills that sequence first, so each creator plays at most one
    /// sequence at a time.
    /// </summary>
    public void BeginSequence(TweenDelegate.TweenCallback onComplete = null)
    {
        if (sequence != null)
        {
            sequence.Kill();
        }

        sequence = new Sequence();

        onCompleteCallback = onComplete;
        sequence = new Sequence(new SequenceParms().OnComplete(OnSequenceComplete));

        foreach (TweenTargets target in tweenTargets)
        {
            if (target.Target == null)
            {
                continue;
            }

            // Unless the step starts from the current value, its stored start value is written
            // into the property by reflection so the tween begins there. An unknown property name
            // is skipped without error.
            if (!target.UseCurrent)
            {
                PropertyInfo prop = target.Target.GetType().GetProperty(target.Property);

                if (prop != null)
                {
                    prop.SetValue(target.Target, target.From, null);
                }
            }

            TweenParms parms = new TweenParms();
            // With AppendValues the end point is the start plus an offset (AppendedValue);
            // otherwise the stored value is the absolute end point.
            parms.Prop(target.Property, target.AppendValues ? target.AppendedValue : target.Value)
                .Ease(target.Easing);
            IHOTweenComponent tweenComp = HOTween.To(target.Target, target.Duration, parms);

            // A delayed step starts after everything built so far plus its delay, rather than
            // right at the end. Example: after one appended 1 second tween, a step with delay 0.5
            // is inserted at 1.5 seconds.
            if (target.Delay != 0f)
            {
                float currentDuration = sequence.duration;
                sequence.Insert(currentDuration + target.Delay, tweenComp);
            }
            else
            {
                sequence.Append(tweenComp);
            }
        }

        isPlaying = true;
        sequence.Play();
    }

    private void OnSequenceComplete()
    {
        isPlaying = false;

        if (onCompleteCallback != null)
        {
            onCompleteCallback();
        }
    }

    /// <summary>
    /// False when no sequence has been built.
    /// </summary>
    public bool IsPaused
    {
        get
        {
            if (sequence == null)
            {
                return false;
            }

            return sequence.isPaused;
        }
    }

    public bool IsPlaying
    {
        get { return isPlaying; }
    }

    public void PauseSequence()
    {
        if (sequence != null)
        {
            sequence.Pause();
        }
    }

    public void ResumeSequence()
    {
        if (sequence != null)
        {
            sequence.Play();
        }
    }

    /// <summary>
    /// Completes the sequence before killing it, so the tweened properties are left at their final
    /// values.
    /// </summary>
    public void StopSequence()
    {
        if (sequence != null)
        {
            sequence.Complete();
            sequence.Kill();
        }
    }

    /// <summary>
    /// Starts the sequence with no completion callback.
    /// </summary>
    [ContextMenu("Test Play")]
    public void TestPlay()
    {
        BeginSequence();
    }
    #endregion
}
