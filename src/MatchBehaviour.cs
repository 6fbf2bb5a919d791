/*
 * Removal behaviour for ordinary matches. Its targets are every distinct tile in the combination
 * manager's current cluster match. DoBehavior then runs the given action on each of those tiles.
 * The focus is stored as given but does not affect which tiles are chosen.
 */
using System.Collections.Generic;
using UnityEngine;

public class MatchBehaviour : IRemovalBehaviour
{
	public MatchBehaviour()
	{
		behaviour = BehaviourType.MATCH;
	}

	public override void DetermineTargets(GameTile<Transform> focus, IRemovalBehaviour.DetermineTargetCheck targetChecker = null)
	{
		if (DiggyCubesGameScene.Instance == null)
		{
			Debug.LogError("Determining Horizontal Bomb Targets without Game Scene instance");
			return;
		}
		DCCombinationManager dCCombinationManagerProperty = DiggyCubesGameScene.Instance.DCCombinationManagerProperty;
		// When no match exists, the method returns early, and both targets and focus keep whatever
		// they held before.
		ClusterMatch<Transform> allMatchesAsClusterMatch = dCCombinationManagerProperty.GetAllMatchesAsClusterMatch();
		if (allMatchesAsClusterMatch == null)
		{
			Debug.Log("No match found");
			return;
		}
		currentFocus = focus;
		targets = new List<GameTile<Transform>>();
		for (int i = 0; i < allMatchesAsClusterMatch.Count; i++)
		{
			GameTile<Transform> tileAt = allMatchesAsClusterMatch.GetTileAt(i);
			// Contains removes duplicate tiles the cluster may report. This check is linear per
			// tile, so building the list is quadratic in the cluster size.
			if (!targets.Contains(tileAt))
			{
				targets.Add(tileAt);
			}
		}
	}

	public override void DoBehavior(System.Action<GameTile<Transform>> todo)
	{
		if (targets == null || targets.Count == 0)
		{
			return;
		}
		foreach (GameTile<Transform> item in targets)
		{
			if (todo != null)
			{
				todo(item);
			}
		}
	}
}
