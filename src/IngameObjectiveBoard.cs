/*
 * Drives the in-game objective panel. SetObjectiveType reads the scene's objective type, hides the
 * cube and score panels, and prepares the collect, score or rescue view. For collect objectives it
 * fills activeCubeTrackers, a map from an objective or cube key to an item taken from a fixed pool
 * of board items. UpdateInfo later uses the same keys to push current stats into those items. The
 * rescue view is scaled between zero and the scale captured in Awake, so Awake has to run before
 * any objective is set.
 */
using UnityEngine;
using System.Collections.Generic;
using Holoville.HOTween;

public class IngameObjectiveBoard : MonoBehaviour
{
    [SerializeField]
    private List<IngameBoardItem> cubeBoardItems;

    [SerializeField]
    private List<IngameBoardItem> tileBoardItems;

    [SerializeField]
    private GameObject panelCollectCubes;

    [SerializeField]
    private GameObject panelRescue;

    [SerializeField]
    private GameObject panelCollectTarget;

    [SerializeField]
    private UILabel trackingLabel;

    [SerializeField]
    private UIGrid panelCollectCubeGrid;

    [SerializeField]
    private DCLanternFishResueUI rescueLanternUi;

    private int targetIndex = -1;

    private DiggyCubesGameScene.LevelObjectiveType levelObjType;

    /// <summary>
    /// Keyed by ObjectiveId value for target tiles and by zero-based cube slot for cubes and
    /// litter. The map is rebuilt on every collect init, so UpdateInfo has to follow
    /// SetObjectiveType.
    /// </summary>
    private Dictionary<int, IngameBoardItem> activeCubeTrackers;

    private int targetValue;

    public List<IngameBoardItem> CubeBoardItems {
        get {
            return cubeBoardItems;
        }
    }

    public List<IngameBoardItem> TileBoardItems {
        get {
            return tileBoardItems;
        }
    }

    public GameObject PanelCollectCubes {
        get {
            return panelCollectCubes;
        }
    }

    public GameObject PanelRescue {
        get {
            return panelRescue;
        }
    }

    public DCLanternFishResueUI RescueLanternUi {
        get {
            return rescueLanternUi;
        }
    }

    private Vector3 originalRescueUILocalScale;

    /// <summary>
    /// Captured once, so that later show animations can grow the rescue UI back to its designed
    /// size after it has been shrunk to zero.
    /// </summary>
    void Awake() {
        this.originalRescueUILocalScale = this.RescueLanternUi.gameObject.transform.localScale;
    }
    
    void OnDestroy()
    {
        cubeBoardItems.Clear();
        cubeBoardItems = null;

        tileBoardItems.Clear();
        tileBoardItems = null;

        panelCollectCubes = null;
        trackingLabel = null;
        panelCollectCubeGrid = null;

        if(activeCubeTrackers != null) {
            activeCubeTrackers.Clear();
        }
        activeCubeTrackers = null;
    }

    public void SetObjectiveType(DiggyCubesGameScene gameScene)
    {
        panelCollectCubes.SetActive(false);
        panelCollectTarget.SetActive(false);

        levelObjType = gameScene.GetLevelObjectiveType;
        switch(levelObjType) {
            case DiggyCubesGameScene.LevelObjectiveType.CollectTargetTiles:
                InitCollectTargetPanel(gameScene);
                break;

            case DiggyCubesGameScene.LevelObjectiveType.CollectCube:
            case DiggyCubesGameScene.LevelObjectiveType.CollectLitter:
                InitCollectCubesPanel(gameScene);
                break;

            case DiggyCubesGameScene.LevelObjectiveType.BeatScore:
                InitBeatScore(gameScene);
                break;

            case DiggyCubesGameScene.LevelObjectiveType.Rescue:
                InitRescue(gameScene);
                break;
        }
    }

    public Vector3 OriginalRescueUILocalScale {
        get {
            return originalRescueUILocalScale;
        }
    }

    /// <summary>
    /// Showing first kills any running tween on the transform, so a pending hide cannot complete
    /// afterwards and deactivate the panel. It then starts from zero scale and grows over one
    /// second. Hiding shrinks the UI over one second and deactivates both objects only when that
    /// tween completes.
    /// </summary>
    private void SetActivePanelRescue(bool isActive)
    {
        if (isActive)
        {
            HOTween.Kill(this.RescueLanternUi.gameObject.transform);
            this.RescueLanternUi.gameObject.transform.localScale = Vector3.zero;
            this.RescueLanternUi.gameObject.SetActive(true);
            this.panelRescue.SetActive(true);
            HOTween.To(this.RescueLanternUi.gameObject.transform,
                1.0f, new TweenParms().
                Prop("localScale", this.originalRescueUILocalScale));
        }
        else
        {
            HOTween.To(this.RescueLanternUi.gameObject.transform,
                1.0f, new TweenParms().
                Prop("localScale", Vector3.zero).
                OnComplete(() => {
                    this.panelRescue.SetActive(false);
                    this.RescueLanternUi.gameObject.SetActive(false);
                }));
        }
    }

    private void InitRescue(DiggyCubesGameScene gameScene) {
        this.panelCollectTarget.SetActive(false);
        this.panelCollectCubes.SetActive(false);

        SetActivePanelRescue(true); 
        SetRescueLanternUiToCorrectPosition(gameScene);
        UpdateInfo(gameScene);
    }

    /// <summary>
    /// Moves the rescue UI to a point at the board's bottom row. The point is converted from world
    /// space to screen space through the main camera, then back into world space through the HUD
    /// camera.
    /// </summary>
    private void SetRescueLanternUiToCorrectPosition(DiggyCubesGameScene gameScene)
    {
        float lanternUiWidth = 1f;
        float lanternUiHeight = 1f;
        float padding = (float) gameScene.BoardHeight / (float) (gameScene.BoardHeight * (gameScene.BoardHeight / 2));

        Vector3 cellPos = Vector3.zero;

        // x is BoardWidth / 2 by integer division, minus half the UI width when the width is even:
        // width 8 gives 3.5 and width 7 gives 3. y is -(BoardHeight - 1), so a height of 9 gives
        // -8.
        if (gameScene.BoardWidth % 2 == 0) {
            cellPos = new Vector3(gameScene.BoardWidth / 2 - lanternUiWidth/2f, -(gameScene.BoardHeight - 1), gameScene.MainCamera.transform.position.z);
        }
        else {
            cellPos = new Vector3(gameScene.BoardWidth / 2, -(gameScene.BoardHeight - 1), gameScene.MainCamera.transform.position.z);;
        }

        Vector3 screenPos = gameScene.MainCamera.WorldToScreenPoint(cellPos);
        Vector3 newLanternUiPos = gameScene.UGuiHUD.UGuiCamera.ScreenToWorldPoint(screenPos);
        // Keeps the UI's existing depth, so that only x and y change in HUD space.
        newLanternUiPos.z = this.RescueLanternUi.transform.position.z;

        this.RescueLanternUi.transform.position = newLanternUiPos;
    }

    private void HideBoardItems()
    {
        foreach(IngameBoardItem boardItem in cubeBoardItems) {
            boardItem.Hide();
        }

        foreach (IngameBoardItem boardItem in tileBoardItems) {
            boardItem.Hide();
        }
    }

    /// <summary>
    /// Assigns one pooled tile item per goal, in the dictionary's enumeration order. It stops when
    /// the pool is used up, so any extra goals get no item.
    /// </summary>
    private void InitCollectTargetPanel(DiggyCubesGameScene gameScene)
    {
        SetActivePanelRescue(false);

        DiggyCubesGameScene.DCLevelData dcLevelData = gameScene.DCLevelDataProperty;
        // Tile goals reuse the cube panel. panelCollectTarget is the score view, which only
        // InitBeatScore activates.
        panelCollectCubes.SetActive(true);

        if(activeCubeTrackers != null) {
            activeCubeTrackers.Clear();
        }

        // Replacing the map means trackers from an earlier objective no longer receive updates.
        activeCubeTrackers = new Dictionary<int, IngameBoardItem>();

        int maxItems = this.tileBoardItems.Count;

        this.HideBoardItems();

        int possibleObjectivesCount = dcLevelData.objectiveTileGoals.Count;

        int currCount = 0;
        foreach(KeyValuePair<string, int> objectiveGoal in dcLevelData.objectiveTileGoals) {
            IngameBoardItem item = this.tileBoardItems[currCount];
            // Each goal key has to name an ObjectiveId member, because Enum.Parse throws
            // otherwise. The parsed value becomes the tracker key that UpdateCollectTargetData
            // passes to the stats.
            ObjectiveId objId = (ObjectiveId)((int)System.Enum.Parse(typeof(ObjectiveId), objectiveGoal.Key));
            activeCubeTrackers.Add((int)objId, item);

            item.targetValue = objectiveGoal.Value;
            item.UpdateCount(0);
            item.ChangeSpriteIcon2D(gameScene.GetIconForObjective(objId));
            item.Show();

            currCount++;
            if(currCount >= maxItems) {
                break;
            }
        }

        // Re-lays out the grid after items were hidden and shown.
        this.panelCollectCubeGrid.Reposition();
    }

    // For collect cube and litter
    private void InitCollectCubesPanel(DiggyCubesGameScene gameScene)
    {
        SetActivePanelRescue(false);

        DiggyCubesGameScene.DCLevelData dcLevelData = gameScene.DCLevelDataProperty;
        panelCollectCubes.SetActive(true);

        if(activeCubeTrackers != null) {
            activeCubeTrackers.Clear();
        }

        activeCubeTrackers = new Dictionary<int, IngameBoardItem>();

        int maxItems = this.cubeBoardItems.Count;

        this.HideBoardItems();

        int possibleCollectCube = dcLevelData.collectCubesObjectives.Length;

        int currCount = 0;
        // Slot i holds the goal for cube type i + 1, and zero means no goal. With {0, 5, 0, 3},
        // cube types 2 and 4 are shown with targets 5 and 3, stored under keys 1 and 3.
        for (int cubeType = 0; cubeType < possibleCollectCube; ++cubeType)
        {
            // On objective cube collect.
            if (dcLevelData.collectCubesObjectives[cubeType] > 0)
            {
                int dcCubeType = cubeType + 1;
                int cubeGoal = dcLevelData.collectCubesObjectives[cubeType];

                GameObject cubePrefab = gameScene.GetCubePrefabOfType(dcCubeType);
                DCCube cubeScript = cubePrefab.GetComponent<DCCube>();

                IngameBoardItem item = this.cubeBoardItems[currCount];
                activeCubeTrackers.Add(cubeType, item);

                item.targetValue = cubeGoal;
                item.UpdateCount(0);
                item.ChangeSpriteIcon2D(cubeScript.IconSprite);
                item.Show();

                currCount++;
                if(currCount >= maxItems) {
                    break;
                }
            }
        }

        this.panelCollectCubeGrid.Reposition();
    }

    private void InitBeatScore(DiggyCubesGameScene dcGameScene)
    {
        SetActivePanelRescue(false);

        panelCollectTarget.SetActive(true);

        // Shows the fixed target score. UpdateInfo has no BeatScore case, so this label is not
        // refreshed afterwards.
        trackingLabel.text = string.Empty + dcGameScene.DCLevelDataProperty.scoreObjective;
    }

    /// <summary>
    /// Relies on levelObjType and activeCubeTrackers, both set by SetObjectiveType.
    /// </summary>
    public void UpdateInfo(DiggyCubesGameScene gameScene)
    {
        switch(levelObjType) {
            case DiggyCubesGameScene.LevelObjectiveType.CollectTargetTiles:
                UpdateCollectTargetData(gameScene);
                break;

            case DiggyCubesGameScene.LevelObjectiveType.CollectCube:
            case DiggyCubesGameScene.LevelObjectiveType.CollectLitter:
                UpdateCollectCubeData(gameScene.DCGameStats);
                break;

            case DiggyCubesGameScene.LevelObjectiveType.Rescue:
                Debug.LogError("This shouldn't be called anymore. This is obsolete.");
                break;
        }
    }

    private void UpdateCollectTargetData(DiggyCubesGameScene gameScene)
    {
        DiggyCubesGameStats dcGameStats = gameScene.DCGameStats;
        foreach(KeyValuePair<int, IngameBoardItem> boardTracker in this.activeCubeTrackers) {
            // Tracker keys are ObjectiveId values passed straight to the stat lookup. Each item
            // then shows its goal minus the collected amount.
            int objGoal = dcGameStats.GetObjectiveStat(boardTracker.Key);
            IngameBoardItem boardItem = boardTracker.Value;
            boardItem.UpdateCount(objGoal);
        }
    }

    private void UpdateCollectCubeData(GameStats dcGameStats)
    {
        // Walks cube slots 0 to 12 and updates the ones that have a tracker. It reads stat i + 1
        // so the stat id matches the cube type used at setup: slot 1 reads stat 2.
        int maxCubeCount = 13;

        IngameBoardItem boardItem = null;
        for(int i = 0; i < maxCubeCount; ++i) {
            if(this.activeCubeTrackers.ContainsKey(i)) {
                boardItem = activeCubeTrackers[i]; 

                // Gamestat needs to be in it's status
                int cubeGoal = dcGameStats.GetStat(i + 1);
                boardItem.UpdateCount(cubeGoal);
            }
        }
    }
}
