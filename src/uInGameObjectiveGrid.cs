/*
 * Fills and refreshes the objective slots of the in-game grid inherited from uLevelObjectivesGrid.
 * The setup methods walk the level's goals and activate one item per goal until the slots run out.
 * Each item gets an id, an icon and a starting count, and that starting count is stored by id in
 * targetCount. The update methods later subtract the amount collected so far, read from the
 * scene's DiggyCubesGameStats, from the stored goal and show what is left, floored at zero. Setup
 * must run before any update, because the updates read targetCount, and the cube update also reads
 * cubeIndeces.
 */
using System.Collections.Generic;
using UnityEngine;
using Holoville.HOTween;
public class uInGameObjectiveGrid : uLevelObjectivesGrid {
	#region fields
	/// <summary>
	/// For each shown cube slot in order, the zero-based position of that cube in the level's
	/// cubesGoals list.
	/// </summary>
	private List<int> cubeIndeces;
	private Dictionary<string, int> targetCount;	
	#endregion
	private void OnDestroy() {
		if (cubeIndeces != null) {
			cubeIndeces.Clear();
		}
		cubeIndeces = null;

		if (targetCount != null) {
			targetCount.Clear();
		}
		targetCount = null;
	}

	#region implemented abstract members of uLevelObjectivesGrid


	/// <summary>
	/// Goals of zero or less are skipped but still advance cubeIndex, so ids keep the level's cube
	/// numbering. For goals [0, 4, 2] this gives "Cube 2" with 4 and "Cube 3" with 2, and
	/// cubeIndeces becomes [1, 2].
	/// </summary>
	protected override void SetupPanelCollectCubes(RawDCLevelData rawLevelData)
	{
		List<int> cubesGoal = rawLevelData.cubesGoals;
		int objectiveIndex = 0;
		int cubeIndex = 0;

		cubeIndeces = new List<int>();
		targetCount = new Dictionary<string, int>();

		foreach(int goal in cubesGoal) {
			if (goal > 0) {
				int goalVal = goal;
				uInGameObjectiveItem item = (uInGameObjectiveItem)objectives[objectiveIndex];
				cubeIndeces.Add(cubeIndex);
				item.SetObjectiveId("Cube " + (cubeIndex + 1));
				item.gameObject.SetActive(true);

				item.ChangeSpriteIcon2D(GetSprite(GetCubeProperName(cubeIndex + 1)));
				item.UpdateCount(goalVal);

				targetCount.Add(item.ObjectiveID, goalVal);

				objectiveIndex++;

				// Stop once every slot is filled; any goals after that are not shown.
				if (objectiveIndex >= objectives.Length) {
					break;
				}
			}
			cubeIndex++;
		}
	}
	#endregion
	#region implemented abstract members of uLevelObjectivesGrid


	protected override void SetupPanelTargetObjectives(RawDCLevelData rawLevelData)
	{
		DCSerializableStringIntDictionary collectObjectives = rawLevelData.objectiveGoals;

		// The amount for each key is read from values at that key's position in Keys, so the two
		// lists are treated as parallel.
		List<string> keys = collectObjectives.Keys;
		targetCount = new Dictionary<string, int>();
		int index = 0;
		foreach (string key in keys) {
			int keyIndex = keys.IndexOf(key);
			int amount = collectObjectives.values[keyIndex];

			uInGameObjectiveItem item = (uInGameObjectiveItem)objectives[index];
			item.SetObjectiveId(key);
			item.gameObject.SetActive(true);
			item.ChangeSpriteIcon2D(GetSprite(key));
			item.UpdateCount(amount);

			targetCount.Add(item.ObjectiveID, amount);

			index++;
			if (index >= objectives.Length) {
				break;
			}
		}
	}

	#endregion

	public void UpdateCollectTargetData()
	{
		DiggyCubesGameStats gameStat = DiggyCubesGameScene.Instance.DCGameStats;
		for(int i = 0; i < objectives.Length; ++i) {
			uInGameObjectiveItem item = (uInGameObjectiveItem)objectives[i];
			if (!item.gameObject.activeInHierarchy) {
				continue;
			}

			if (item.gameObject.activeInHierarchy) {
				// The goal comes from setup and the collected amount from game stats. For example,
				// a goal of 10 with 12 collected shows 0 after the floor.
				int originalCount = targetCount[item.ObjectiveID];
				int currentCount = gameStat.GetObjectiveStat(item.ObjectiveID);
				int newCount = originalCount - (currentCount);
				if (newCount < 0) {
					newCount = 0;
				}
				item.UpdateCount(newCount);
			} 
		}
	}

	public void UpdateCollectCubeData() {
		DiggyCubesGameStats gameStat = DiggyCubesGameScene.Instance.DCGameStats;

		for (int i = 0; i < cubeIndeces.Count; ++i) {
			uInGameObjectiveItem locItem = (uInGameObjectiveItem)objectives[i];
			if (locItem.ObjectiveID != ("Cube " + (i+1))) {
				Debug.LogWarning("Cube objective not synced : " + locItem.ObjectiveID + " is not equal with Cube " + (i+1));
			}
			int originalCount = targetCount[locItem.ObjectiveID];
			// Stats are looked up by one-based cube number. Clamp keeps the shown count between 0
			// and the goal: a goal of 4 with 1 collected shows 3.
			int currentCount = gameStat.GetStat(cubeIndeces[i] + 1);

			int newCount = Mathf.Clamp(originalCount - currentCount, 0, originalCount);
			locItem.UpdateCount(newCount);
		}
	}

	/// <summary>
	/// Returns the world position of the first item whose id matches, or the grid's own position
	/// when none does.
	/// </summary>
	public Vector3 GetObjectivePosition(string id) {
		Vector3 position = Vector3.zero;
		for(int i = 0; i < objectives.Length; ++i) {
			uInGameObjectiveItem item = (uInGameObjectiveItem)objectives[i];
			if (item.ObjectiveID == id) {
				position = item.gameObject.transform.position;
				return position;
			}
		}
		return this.transform.position;
	}

	#region animations
	public void AnimateGhostingEffect(string targetName)
	{
		// Empty slots are skipped, and every item with a matching id plays its ghost effect.
		foreach (uInGameObjectiveItem item in objectives) {
			if (item != null)
			if (item.ObjectiveID == targetName) {
				item.GhostEffect();
			} 
		}
	}
	#endregion
}
