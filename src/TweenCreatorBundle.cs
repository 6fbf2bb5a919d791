/*
 * Keeps a serialized list of named TweenCreator sequences on a game object. It routes lookup,
 * pause, resume and stop requests to them by index or by id. A lookup by id returns the first
 * creator whose id matches, and CreateSequence refuses an id that is already present. When the
 * object is destroyed, every sequence is stopped and the list is emptied.
 */
using System.Collections.Generic;
using UnityEngine;
using Holoville.HOTween.Core;

public class TweenCreatorBundle : MonoBehaviour
{
    [SerializeField]
    private List<TweenCreator> tweenCreators = new List<TweenCreator>();

    public int BundleCount
    {
        get { return tweenCreators.Count; }
    }

    public TweenCreator GetSequence(int index)
    {
        if (index < 0 || index >= BundleCount)
        {
            return null;
        }

        return tweenCreators[index];
    }

    /// <summary>
    /// Linear search by exact, case-sensitive string match; returns null when no id matches.
    /// </summary>
    public TweenCreator GetSequence(string sequenceId)
    {
        foreach (TweenCreator t in tweenCreators)
        {
            if (t.tweenId == sequenceId)
            {
                return t;
            }
        }

        return null;
    }

    public bool HasSequence(string sequenceId)
    {
        return GetSequence(sequenceId) != null;
    }

    /// <summary>
    /// Only a paused sequence is resumed, so a creator that has no built sequence is left alone.
    /// </summary>
    public void ResumeSequence(string sequenceId)
    {
        TweenCreator creator = GetSequence(sequenceId);

        if (creator != null && creator.IsPaused)
        {
            creator.ResumeSequence();
        }
    }

    public void ResumeAllSequences()
    {
        foreach (TweenCreator creator in tweenCreators)
        {
            if (creator.IsPaused)
            {
                creator.ResumeSequence();
            }
        }
    }

    public void PauseSequence(string sequenceId)
    {
        TweenCreator creator = GetSequence(sequenceId);

        if (creator != null)
        {
            creator.PauseSequence();
        }
    }

    public void PauseAllSequences()
    {
        tweenCreators.ForEach((TweenCreator t) =>
        {
            t.PauseSequence();
        });
    }

    public void StopAllSequences()
    {
        tweenCreators.ForEach((TweenCreator creator) =>
        {
            creator.StopSequence();
        });
    }

    /// <summary>
    /// Returns false and adds nothing when the id is taken; the new creator starts with no steps.
    /// </summary>
    public bool CreateSequence(string sequenceId)
    {
        if (HasSequence(sequenceId))
        {
            return false;
        }

        tweenCreators.Add(new TweenCreator(sequenceId));
        return true;
    }

    /// <summary>
    /// Removes the first creator with that id and does nothing for an unknown id.
    /// </summary>
    public void RemoveSequence(string sequenceId)
    {
        if (!HasSequence(sequenceId))
        {
            return;
        }

        TweenCreator removeTweenCreator = GetSequence(sequenceId);
        tweenCreators.Remove(removeTweenCreator);
    }

    /// <summary>
    /// Ids come out in list order, the same order the index-based GetSequence uses.
    /// </summary>
    public string[] GetSequenceIds()
    {
        string[] ids = new string[BundleCount];

        for (int i = 0; i < BundleCount; i++)
        {
            ids[i] = tweenCreators[i].tweenId;
        }

        return ids;
    }

    /// <summary>
    /// Stopping before clearing ends each running sequence while the list still refers to it.
    /// </summary>
    private void OnDestroy()
    {
        StopAllSequences();
        tweenCreators.Clear();
    }
}
