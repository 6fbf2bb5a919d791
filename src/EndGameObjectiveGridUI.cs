/*
 * Fills a fixed set of pre-placed objective widgets from the game scene's level data and player
 * stats. SetupObjectiveGrid first hides every widget, then picks one of two fill methods by
 * objective type. Each fill method activates widgets in order from index 0, stops when the widgets
 * run out, and then has the UIGrid reposition the visible ones. OnDestroy destroys the widget
 * objects held in the list.
 */
using UnityEngine;
using System.Collections.Generic;

public class EndGameObjectiveGridUI : MonoBehaviour {
    [SerializeField]
    private List<EndGameObjectiveItem> objItems;
    [SerializeField]
    private UIGrid objectiveGrid;

    public GameObject Grid {
        get {
            return objectiveGrid.gameObject;
        }
    }

    void OnDestroy() {
        foreach (EndGameObjectiveItem item in objItems) {
            Destroy(item.gameObject);
        }
        objItems.Clear();
        objItems = null;
        objectiveGrid = null;
    }

    void Start() {}

    /// <summary>
    /// Initiate the objective grid.
    /// </summary>
    /// <param name="dcGameScene">Diggy Cubes Game scene.</param>
    public void SetupObjectiveGrid(DiggyCubesGameScene dcGameScene) {
        // Hiding every widget first stops a previous, longer setup from leaving stale widgets
        // visible. BeatScore and any other unlisted type leave all widgets hidden.
        HideObjectiveItems();
        switch(dcGameScene.GetLevelObjectiveType) {
        case DiggyCubesGameScene.LevelObjectiveType.CollectCube:
        case DiggyCubesGameScene.LevelObjectiveType.CollectLitter:
        case DiggyCubesGameScene.LevelObjectiveType.Rescue:
            SetupPanelCollectCubes(dcGameScene);
            break;
        case DiggyCubesGameScene.LevelObjectiveType.CollectTargetTiles:
            SetupPanelTargetObjectives(dcGameScene);
            break;
        default:
            break;
        }
    }

    /// <summary>
    /// Hides the objective panel.
    /// </summary>
    private void HideObjectiveItems() {
        foreach (EndGameObjectiveItem item in objItems) {
            item.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Setups the panel for Collectable cubes.
    /// </summary>
    /// <param name="dcGameScene">Dc game scene.</param>
    private void SetupPanelCollectCubes(DiggyCubesGameScene dcGameScene) {
        GameStats playerStats = dcGameScene.DCGameStats;
        DiggyCubesGameScene.DCLevelData dcLevelData = dcGameScene.DCLevelDataProperty;
        int[] collectCubesObjectives = dcGameScene.DCLevelDataProperty.collectCubesObjectives;
        int objTypeIndex = 0;
        int objItemIndex = 0;

        // An array position i stands for cube type i + 1. Zero counts are skipped but still
        // advance the type index. For example, [0, 5, 3] fills widget 0 with type 2 (total 5) and
        // widget 1 with type 3 (total 3).
        foreach (int count in collectCubesObjectives) {
            // Setup the dummy cube for each objective type
            if (count > 0) {
                GameObject cubePrefab= dcGameScene.GetCubePrefabOfType(objTypeIndex+1);
                DCCube tileScript = cubePrefab.GetComponent<DCCube>();

                // Get the objective count (total)
                int totalCount = dcLevelData.collectCubesObjectives[objTypeIndex];

                // Get the objects achieved
                int statIndex = dcGameScene.GetStatIndex(objTypeIndex + 1);
                int achievedCount = playerStats.GetStat(statIndex);

                // Update the item's display
                EndGameObjectiveItem item = objItems[objItemIndex];
                item.gameObject.SetActive(true);
                item.ChangeSpriteIcon2D(tileScript.IconSprite);
                item.UpdateCount(achievedCount, totalCount);
                objItemIndex++;

                // Once every widget is used, any further objectives are not shown.
                if (objItemIndex >= objItems.Count) break;
            }
            objTypeIndex++;
        }
        objectiveGrid.Reposition();
    }

    /// <summary>
    /// Setups the panel for target-type objectives
    /// </summary>
    /// <param name="dcGameScene">Dc game scene.</param>
    private void SetupPanelTargetObjectives(DiggyCubesGameScene dcGameScene) {
        DiggyCubesGameStats playerStats = dcGameScene.DCGameStats;
        Dictionary<string, int> objectiveTileGoals = dcGameScene.DCLevelDataProperty.objectiveTileGoals;
        int objItemIndex = 0;

        // Widgets follow the dictionary's enumeration order. Each key is parsed as an ObjectiveId
        // name to get the icon, and Enum.Parse throws if a key matches no member.
        foreach(KeyValuePair<string, int> goal in objectiveTileGoals) {

            // Get the objective quantity
            int totalCount = goal.Value;

            // Get the achieved objectives
            int achievedCount = playerStats.GetObjectiveStat(goal.Key);

            // Update the item
            EndGameObjectiveItem item = objItems[objItemIndex];
            item.gameObject.SetActive(true);
            item.ChangeSpriteIcon2D(dcGameScene.GetIconForObjective((ObjectiveId)System.Enum.Parse(typeof(ObjectiveId), goal.Key)));
            item.UpdateCount(achievedCount, totalCount);
            objItemIndex++;

            if (objItemIndex >= objItems.Count) break;
        }
        objectiveGrid.Reposition();
    }
}
