/*
 * Chooses and drives the objective panel of the in-game HUD according to the level's objective
 * type: a score target, the collect grid, or the lantern-fish rescue UI. InitializeObjectives
 * hides every panel first, then enables the one the level needs. UpdateObjectives later sends
 * refreshes to the matching grid, using the scene's current objective type. The rescue UI is moved
 * beside the HUD screen and placed under the bottom centre of the board by projecting a board
 * position through the game camera into the UI camera. Its scale captured in Awake is the target
 * of its grow-in tween.
 */
using UnityEngine;
using Holoville.HOTween;

public class uInGameObjectives : MonoBehaviour {

	#region Inspector Var
	[SerializeField]
	private GameObject objectiveScore;

	[SerializeField]
	private GameObject objectiveTarget;

	[SerializeField]
	private GameObject objectiveRescue;

	[SerializeField]
	private UnityEngine.UI.Text targetScore;

	[SerializeField]
	private uInGameObjectiveGrid levelObjectives;

	[SerializeField]
	private ParticleSystem swimmerParticles;

	[SerializeField]
	private DCLanternFishResueUI rescueLanternUi;

	#endregion

	#region private-variables
	DiggyCubesGameScene gameSceneRef;
	Vector3 originalRescueUILocalScale;
	#endregion

	#region properties
	public DCLanternFishResueUI RescueLanternUi
	{
		get
		{
			return rescueLanternUi;
		}
	}

	/// <summary>
	/// The scene is searched for only while the cached reference is null; after that the cached
	/// instance is reused.
	/// </summary>
	DiggyCubesGameScene GameSceneRef
	{
		get
		{
			if (gameSceneRef == null) {
				gameSceneRef = GameObject.FindObjectOfType<DiggyCubesGameScene>();
			}
			return gameSceneRef;
		}
	}

	public Vector3 OriginalRescueUILocalScale {
		get {
			return originalRescueUILocalScale;
		}
	}
	#endregion
	
	#region initialize
	void OnDestroy()
	{
		// The rescue UI is reparented under the HUD screen's parent when rescue starts, so it is
		// destroyed here by name rather than left to this object's own destruction.
		GameObject.Destroy(rescueLanternUi.gameObject);
		objectiveScore = objectiveTarget = objectiveRescue = null;
		targetScore = null;
		levelObjectives = null;
		gameSceneRef = null;
	}

	private void Awake()
	{
		// Captured before any show tween sets the scale to zero; the grow-in animation returns to
		// this value.
		originalRescueUILocalScale = rescueLanternUi.gameObject.transform.localScale;
	}

	#region fish rescue related
	public void PlaySwimmerParticleFromWorld(Vector3 worldPosition) {
		// The world point is projected to the screen and back through the UI camera at screen
		// depth zero, and one particle is emitted there.
		Vector3 screenPos = GameSceneRef.UGuiHUD.UGuiCamera.WorldToScreenPoint(worldPosition);
		screenPos.z = 0f;
		Vector3 position = GameSceneRef.UGuiHUD.UGuiCamera.ScreenToWorldPoint(screenPos);
		swimmerParticles.transform.position = position;
		swimmerParticles.Emit(1);
	}
	#endregion


	public void InitializeObjectives(int selectedLevel, RawDCLevelData rawLevelData)
	{
		// Hide everything without animation so the reset happens at once, before the level's own
		// panel is enabled.
		SetActivePanelRescue(false, false);
		objectiveScore.SetActive(false);
		objectiveTarget.SetActive(false);
		objectiveRescue.SetActive(false);

		DiggyCubesGameScene.LevelObjectiveType levelObjType = AdventureMapLoader.GetInstance().DetermineLevelObjectiveType(selectedLevel);
		// The three collect types share the grid, BeatScore shows the bronze score as text, and
		// Rescue sets up the lantern UI. Any other type leaves every panel hidden.
		switch (levelObjType) {
			case DiggyCubesGameScene.LevelObjectiveType.CollectTargetTiles:
			case DiggyCubesGameScene.LevelObjectiveType.CollectCube:
			case DiggyCubesGameScene.LevelObjectiveType.CollectLitter:
				objectiveTarget.SetActive(true);
				levelObjectives.SetupObjectiveGrid(rawLevelData, levelObjType);
				break;
			case DiggyCubesGameScene.LevelObjectiveType.BeatScore:
				objectiveScore.SetActive(true);
				targetScore.text = (string.Empty + rawLevelData.scoreBronze);
				break;
			case DiggyCubesGameScene.LevelObjectiveType.Rescue:
				InitRescue(rawLevelData, levelObjType);
				break;
		}
	}

	void InitRescue(RawDCLevelData rawLevelData, DiggyCubesGameScene.LevelObjectiveType levelObjType)
	{
		rescueLanternUi.SetupObjectiveGrid(rawLevelData, levelObjType);
		SetActivePanelRescue(true, true);
		SetRescueLanternUiToCorrectPosition();
	}

	void SetRescueLanternUiToCorrectPosition()
	{
		uInGameHUD loadedInstance = uGUIScreenManager.GetInstance().GetLoadedScreenInstance("InGameHUD") as uInGameHUD;

		// set parent and reset local position
		rescueLanternUi.transform.parent = loadedInstance.transform.parent;
		// The fish sits 0.25 above the origin of the rescue UI.
		rescueLanternUi.FishObject.transform.localPosition = new Vector3(0f, .25f, 0f);

		float insideBlockTileLen = 1f;

		// set position of rescue ui
		Vector3 worldPos = Vector3.zero;
		// This is the lowest row inside the board: with a height of 9 and a y offset of 2 it gives
		// -9 + 1 + 1 = -7. For an even width such as 8, x is 8 / 2 - 0.5 = 3.5, which lies between
		// the two middle columns.
		float lowestYCoord = -GameSceneRef.BoardHeight + insideBlockTileLen + GameSceneRef.BoardYOffset/2f;
		if (GameSceneRef.BoardWidth % 2 == 0) {
			worldPos = new Vector3(((GameSceneRef.BoardWidth / 2) - insideBlockTileLen/2), lowestYCoord, GameSceneRef.MainCamera.transform.position.z);
		} else {
			worldPos = new Vector3((GameSceneRef.BoardWidth / 2), lowestYCoord, GameSceneRef.MainCamera.transform.position.z);
		}
		// The board point goes from the game camera to screen space and then through the UI camera
		// into UI world space.
		Vector3 scrPos02 = GameSceneRef.MainCamera.WorldToScreenPoint(worldPos);
		Vector3 uiWorldPos = GameSceneRef.UGuiHUD.UGuiCamera.ScreenToWorldPoint(scrPos02);
		// The rescue UI keeps its own depth; only x and y come from the projection.
		uiWorldPos.z = rescueLanternUi.transform.position.z;
		rescueLanternUi.transform.position = uiWorldPos;
	}

	void SetActivePanelRescue(bool isActive, bool withAnimation)
	{
		if (isActive) {
			// Scale is zeroed before activation so the panel does not appear at full size for a
			// frame before the grow tween.
			rescueLanternUi.gameObject.transform.localScale = Vector3.zero;
			rescueLanternUi.gameObject.SetActive(true);
			objectiveRescue.SetActive(true);

			if (withAnimation) {
				rescueLanternUi.gameObject.transform.localScale = Vector3.zero;
				// The false argument makes the target an absolute scale rather than an offset
				// added to the current one.
				HOTween.To(rescueLanternUi.gameObject.transform, 1f, new TweenParms().Prop("localScale", originalRescueUILocalScale, false));
			}
		} else {
			objectiveRescue.SetActive(false);

			if (withAnimation) {
				// With animation the panel shrinks first and is deactivated only when the tween
				// completes; without animation it is deactivated at once.
				HOTween.To(rescueLanternUi.gameObject.transform, 1f, new TweenParms().Prop("localScale", Vector3.zero).OnComplete(
					()=> {
						rescueLanternUi.gameObject.SetActive(false);
					}
				));
			} else {
				rescueLanternUi.gameObject.SetActive(false);
			}
		}
	}
	#endregion

	#region update objectives
	public void UpdateObjectives()
	{
		// Routes by the scene's current objective type, so it must match the type used at
		// initialisation. CollectCube and CollectLitter share the cube update, and BeatScore needs
		// no update.
		switch (DiggyCubesGameScene.Instance.GetLevelObjectiveType) {
		case DiggyCubesGameScene.LevelObjectiveType.CollectTargetTiles:
			levelObjectives.UpdateCollectTargetData();
			break;
		case DiggyCubesGameScene.LevelObjectiveType.CollectCube:
		case DiggyCubesGameScene.LevelObjectiveType.CollectLitter:
			levelObjectives.UpdateCollectCubeData();
			break;
		case DiggyCubesGameScene.LevelObjectiveType.Rescue:
			rescueLanternUi.UpdateCollectCubeData();
			break;
		}
	}

	public Vector3 GetObjectivePosition(string id)
	{
		return levelObjectives.GetObjectivePosition(id);
	}
	#endregion

	#region animation
	public void AnimateGhostingEffect(string targetName)
	{
		levelObjectives.AnimateGhostingEffect(targetName);
	}
	#endregion

}
