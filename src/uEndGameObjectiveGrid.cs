/*
 * Fills an end-of-game panel with one icon-and-count item per level objective. Targets come from
 * the scene's level data and achieved counts come from its game stats. SetupObjectiveGrid hides
 * every item in the serialized list, then picks a filler by objective type. Each filler switches
 * items on in list order and stops once the list runs out, so any further objectives are left out.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class uEndGameObjectiveGrid : MonoBehaviour {
	[SerializeField]
	private List<uEndGameObjectiveItem> objItems;

	[SerializeField]
	private GridLayoutGroup objectiveGrid;
	public GameObject Grid {
		get { return objectiveGrid.gameObject; }
	}


	/// <summary>
	/// Destroys each item's GameObject along with this grid, then drops the list and layout
	/// references.
	/// </summary>
	void OnDestroy() {
		foreach (uEndGameObjectiveItem item in objItems) {
			Destroy(item.gameObject);
		}

		objItems.Clear();
		objItems = null;

		objectiveGrid = null;
	}

	// Use this for initialization
	void Start () {

	}

	public void SetupObjectiveGrid() {
		// Hiding first clears items that an earlier call left active, because the fillers only
		// switch on the items they use.
		HideObjectiveItems();

		// An objective type not listed here leaves every item hidden.
		switch(DiggyCubesGameScene.Instance.GetLevelObjectiveType) {
		case DiggyCubesGameScene.LevelObjectiveType.Rescue:
		case DiggyCubesGameScene.LevelObjectiveType.CollectLitter:
		case DiggyCubesGameScene.LevelObjectiveType.CollectCube:
			SetupPanelCollectCubes();
			break;
		case DiggyCubesGameScene.LevelObjectiveType.CollectTargetTiles:
			SetupPanelTargetObjectives();
			break;
		}
	}

	private void HideObjectiveItems() {
		foreach(uEndGameObjectiveItem item in objItems) {
			item.gameObject.SetActive(false);
		}
	}

	private void SetupPanelCollectCubes() {
		GameStats stat = DiggyCubesGameScene.Instance.DCGameStats;
		DiggyCubesGameScene.DCLevelData levelData = DiggyCubesGameScene.Instance.DCLevelDataProperty;
		
		int[] levelCubesObjectives = DiggyCubesGameScene.Instance.DCLevelDataProperty.collectCubesObjectives;

		int cubeIndex = 0;
		int itemIndex = 0;
		
		// For Rescue Litter or Collect Cubes Objective
		foreach (int obj in levelCubesObjectives) {
			// Zero targets are skipped, but cubeIndex still advances, so array position i maps to
			// cube type i+1. For example, targets {0,5,3} put type 2 in item 0 and type 3 in item
			// 1.
			if(obj > 0) {
				GameObject cubePrefab = DiggyCubesGameScene.Instance.GetCubePrefabOfType(cubeIndex+1);
				DCCube dcCube = cubePrefab.GetComponent<DCCube>();

				int targetCollectCount = levelData.collectCubesObjectives[cubeIndex];
				
				int actualCubeStatIndex = DiggyCubesGameScene.Instance.GetStatIndex(cubeIndex + 1);
				int actualCollectCount = stat.GetStat(actualCubeStatIndex);
				
				uEndGameObjectiveItem tItem = objItems[itemIndex] as uEndGameObjectiveItem;
				tItem.gameObject.SetActive(true);

				tItem.ChangeSpriteIcon2D(dcCube.IconSprite);
				
				tItem.UpdateCount(actualCollectCount, targetCollectCount);
				
				itemIndex++;

				if(itemIndex >= objItems.Count) break;

			}
			
			cubeIndex++;
		}
	}

	private void SetupPanelTargetObjectives() {
		DiggyCubesGameStats stat = DiggyCubesGameScene.Instance.DCGameStats;
		string className = "";
		Dictionary<string, int> levelTileObjectives = DiggyCubesGameScene.Instance.DCLevelDataProperty.objectiveTileGoals;

		int itemIndex = 0;

		foreach(KeyValuePair<string, int > obj in levelTileObjectives) {
			int targetCount = obj.Value;

			int actualStat = stat.GetObjectiveStat(obj.Key);
			className = obj.Key;

			uEndGameObjectiveItem tItem = objItems[itemIndex] as uEndGameObjectiveItem;
			tItem.gameObject.SetActive(true);

			// Each goal key must be an ObjectiveId name, or Enum.Parse throws.
			tItem.ChangeSpriteIcon2D(DiggyCubesGameScene.Instance.GetIconForObjective((ObjectiveId)(System.Enum.Parse(typeof(ObjectiveId), className))));
			
			tItem.UpdateCount(actualStat, targetCount);

			itemIndex++;

			if(itemIndex >= objItems.Count) break;
		}
	}

}
