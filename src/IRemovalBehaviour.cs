/*
 * Common base for match and bomb removal behaviours. It holds the target tiles, the focus tile and
 * the behaviour type, and subclasses fill these in through DetermineTargets. The read-only members
 * (Count, GetTileAt, IsTarget) tolerate a targets list that has not been created yet.
 * AddSpecialTarget and OverrideFocus create the list on demand and append to it.
 */
using System.Collections.Generic;
using UnityEngine;

public abstract class IRemovalBehaviour
{
	public delegate bool DetermineTargetCheck(GameTile<Transform> target);

	protected List<GameTile<Transform>> targets;

	protected BehaviourType behaviour;

	protected GameTile<Transform> currentFocus;

	public int Count
	{
		get
		{
			// Count is 0 until a subclass or an add method has created the list.
			if (targets == null)
			{
				return 0;
			}
			return targets.Count;
		}
	}

	public BehaviourType Behavior
	{
		get
		{
			return behaviour;
		}
	}

	public GameTile<Transform> Focus
	{
		get
		{
			return currentFocus;
		}
	}

	public abstract void DetermineTargets(GameTile<Transform> focus, DetermineTargetCheck targetChecker = null);

	public abstract void DoBehavior(System.Action<GameTile<Transform>> todo);

	public GameTile<Transform> GetTileAt(int index)
	{
		// Returns null for an out-of-range index or when there is no list, rather than throwing.
		if (targets == null || index < 0 || index >= targets.Count)
		{
			return null;
		}
		return targets[index];
	}

	public bool IsTarget(GameTile<Transform> toCheck)
	{
		if (toCheck == null)
		{
			return false;
		}
		if (targets == null)
		{
			return false;
		}
		foreach (GameTile<Transform> target in targets)
		{
			// Tiles are matched by coordinates, so a different tile object at the same position
			// still counts as a target.
			if (target.X == toCheck.X && target.Y == toCheck.Y)
			{
				return true;
			}
		}
		return false;
	}

	public void AddSpecialTarget(GameTile<Transform> target)
	{
		// Null is ignored. Duplicates are not checked, so the same tile can be added twice.
		if (target != null)
		{
			if (targets == null)
			{
				targets = new List<GameTile<Transform>>();
			}
			targets.Add(target);
		}
	}

	public void OverrideFocus(GameTile<Transform> overrideFocus)
	{
		if (targets == null)
		{
			targets = new List<GameTile<Transform>>();
		}
		// Replaces the focus and appends it to targets. If the tile is already in the list, it
		// will appear twice.
		currentFocus = overrideFocus;
		targets.Add(currentFocus);
	}
}
