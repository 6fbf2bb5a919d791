/*
 * Runs the in-game HUD screen. It slides the upper and lower bars in and out and drives the mana
 * circles, moves counter, objective board, score stars and gachapon slots. It also flies copies of
 * collected objects from the game world to their objective icon. Initialize loads the level data
 * and passes it to the objective board and the stars. The first Show only runs JustShow and marks
 * the screen initialized, and later calls animate the bars in. Hide cuts short any copies still
 * flying, then slides the bars out. The isAnimating and isManaFillPopUpDisplayed flags block
 * pause, cheats and the mana popup while set.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Holoville.HOTween;
using UnityEngine.UI;

/// <summary>
/// Top UI
/// </summary>
public class uInGameHUD : uGUIScreen {
	[SerializeField]
	RectTransform upperHud;
	[SerializeField]
	RectTransform lowerHud;
	[SerializeField]
	Vector2 upperHudHideOffset;
	[SerializeField]
	Vector2 lowerHudHideOffset;
	[SerializeField]
	uInGameBriefingRibbon briefingRibbon;
	[SerializeField]
	uInGameObjectives objectiveBoard;
	[SerializeField]
	uStarsAndScore starsAndScores;

	[SerializeField]
	GameObject pauseButton;

	[SerializeField]
	GameObject cheatsButton;

	[SerializeField]
	DCManaFillConfirmationPopUp manaFillPopUp;

	/// <summary>
	/// Set by InitGachaponSlots to two plus the saved extra slot count; GachaponViewCount returns
	/// it, so gachaponViewList needs at least that many entries.
	/// </summary>
	int slotCount;

	[SerializeField]
	List<uGachaponView> gachaponViewList;

	public uInGameBriefingRibbon BriefingRibbon {
		get {
			return briefingRibbon;
		}
	}

	public DCLanternFishResueUI RescueLanternUi {
		get {
			return objectiveBoard.RescueLanternUi;
		}
	}

	public uGachaponView GetGachaponView(int index) {
		return gachaponViewList[index];
	}

	public int GachaponViewCount() {
		return slotCount;
	}

	[SerializeField]
	uInGameMoves movesBoard;

	[SerializeField]
	GameObject movesShadow;

	[SerializeField]
	RectTransform noValidMovesRect;

	[SerializeField]
	Camera gameSceneCamera;
	[SerializeField]
	Camera uGuiCamera;

	[SerializeField]
	Sprite greenDot;
	[SerializeField]
	Sprite yellowDot;
	[SerializeField]
	Sprite redDot;

	[SerializeField]
	GameObject manaDisplay;

	[SerializeField]
	Text manaLabel;

	[SerializeField]
	Text levelLabel;

	[SerializeField]
	List<DCManaDisplayManaCircle> manaCircles;

	public uInGameMoves InGameMovesUi {
		get {
			return movesBoard;
		}
	}

	[SerializeField]
	CollectionScoreVfxManager collectionScoreMgr;

	/// <summary>
	/// Copies currently flying to the HUD; entries are removed when their flight completes or is
	/// cut short by HideDuplicateSwimmers.
	/// </summary>
	List<GameObject> swimmerInstances = new List<GameObject>();

	[SerializeField]
	UnityEngine.UI.GridLayoutGroup pubViewGridLayout;

	public Sprite GreenDot {
		get {
			return greenDot;
		}
	}

	public Sprite YellowDot {
		get {
			return yellowDot;
		}
	}

	public Sprite RedDotSprite {
		get {
			return redDot;
		}
	}

	public DCManaDisplayManaCircle GetLastManaCircle() {
		// The index is clamped into the list, e.g. Mana 0 gives circle 0 and Mana past the end
		// gives the last circle.
		return manaCircles[Mathf.Clamp(DiggyCubesGameScene.Instance.Mana, 0, manaCircles.Count - 1)];
	}

	public Camera UGuiCamera {
		get {
			return uGuiCamera;
		}
	}

	bool isInitialized = false;
	int selectedLevel = -1;
	/// <summary>
	/// Four or fewer keeps the current cell size, since it writes back the value just read; more
	/// than four shrinks cells to 50x50.
	/// </summary>
	public void SetupPubGridSpacing(int numberOfPubes)
	{
		Vector2 currentCellSize = pubViewGridLayout.cellSize;

		if (numberOfPubes <= 4) {
			pubViewGridLayout.cellSize = currentCellSize;
		} else {
			pubViewGridLayout.cellSize = new Vector2(50.0f, 50.0f);
		}
	}

	public bool IsStarUpAnimating {
		get {
			return starsAndScores.IsStarUpAnimating;
		}
	}

	public void HideManaDisplay() {
		manaDisplay.SetActive(false);
	}

	public void UpdateManaFillImage() {
		int currentMana = DiggyCubesGameScene.Instance.Mana;
		int maxMana =	PlayerProfile.GetInstance().GetMaxMana();
		int col = DiggyCubesGameScene.Instance.Mana;

		// Branch order matters. Circles past max mana are locked first, and the circle at index ==
		// current mana is the one refilling. Example: max 5, mana 2 gives idx 0 and 1 full, idx 2
		// partial, idx 3 and 4 empty, and idx 5 onward locked.
		for (int idx = 0; idx < manaCircles.Count; idx++) {
			if (idx + 1 > maxMana) {
				manaCircles[idx].SetAsLocked();
			} else if (idx == col) {
				manaCircles[idx].SetAsManaAvailable();
				//adjust fill image based on mana collection progress
				float manaCollectionProgress = DiggyCubesGameScene.Instance.ManaCollectionCounter;
				// The counter wraps every 10, so a counter of 23 gives a fill of 3/10 = 0.3.
				float fillAmount = manaCollectionProgress % 10f / 10f;
				manaCircles[idx].ManaImage.fillAmount = (float)fillAmount;
			} else if (currentMana <= 0) {
				manaCircles[idx].SetAsManaAvailable(false);
				manaCircles[idx].ManaImage.fillAmount = 0f;
			} else if (idx < currentMana) {
				manaCircles[idx].SetAsManaAvailable();
				manaCircles[idx].ManaImage.fillAmount = 1f;
			} else if (idx < maxMana) {
				if (idx == col) {
					manaCircles[idx].SetAsManaAvailable();
				} else {
					manaCircles[idx].SetAsManaAvailable(false);
					manaCircles[idx].ManaImage.fillAmount = 0f;
				}
			}
		}

		// Publishes "current/max" text under the MANA key.
		UIDataManager.Instance.ChangeValue("MANA",DiggyCubesGameScene.Instance.Mana + "/" + PlayerProfile.GetInstance().GetMaxMana());
	}

	protected override void Awake() {
		base.Awake();
		// Cameras found by scene object name replace the serialized references; if not found, a
		// warning is logged and the inspector value is kept.
		GameObject mainCam = GameObject.Find("Main Camera");
		if (mainCam == null) {
			Debug.LogWarning("No Camera for Game Scene found.");
		} else {
			gameSceneCamera = mainCam.GetComponent<Camera>();
		}

		GameObject uGUICam = GameObject.Find("uGuiCamera");
		if (uGUICam == null) {
			Debug.LogWarning("No Camera for uGUI found.");
		} else {
			uGuiCamera = uGUICam.GetComponent<Camera>();
		}

		for(int idx = 0; idx < manaCircles.Count; idx++) {
			manaCircles[idx].ManaImage.fillAmount = 0.0f;
		}
	}

	[SerializeField]
	InGameCheats cheatsScreen;

	protected override void OnDestroy() {
		rectTransform = null;
		objectiveBoard = null;
		starsAndScores = null;
		base.OnDestroy();
	}

	public override void Show() {
		if (isDisplayed) {
			return;
		}
		// The first call shows the screen but returns before the bar animation and before setting
		// isDisplayed, so the slide-in runs from the second call onward.
		JustShow();

		if (!isInitialized) {
			isInitialized = true;
			return;
		}

		isDisplayed = true;

		//Boolean to turn On/Off Cheats on Debug mode
		cheatsButton.SetActive(Debug.isDebugBuild);

		//incapacitating the pause button
		bool isLevel3Complete = PlayerProfile.GetInstance().GetLastUnlockedLevel() > 2;
		// Pause is available only once the last unlocked level is above 2; moves are shown once it
		// is above 1.
		pauseButton.SetActive(isLevel3Complete);

		objectiveBoard.RescueLanternUi.gameObject.transform.localScale = Vector3.zero;
		HOTween.To(objectiveBoard.RescueLanternUi.gameObject.transform, 1.0f, new TweenParms().Prop("localScale", objectiveBoard.OriginalRescueUILocalScale));

		movesBoard.gameObject.SetActive(PlayerProfile.GetInstance().GetLastUnlockedLevel() > 1);
		movesShadow.SetActive(PlayerProfile.GetInstance().GetLastUnlockedLevel() > 1);

		isAnimating = true;
		upperHud.offsetMax = upperHudHideOffset;
		lowerHud.offsetMin = lowerHudHideOffset;

		// The same parms serve two tweens. The first moves lowerHud offsetMin, then NewProp
		// replaces the property so the second moves only upperHud offsetMax. Only that second
		// tween carries OnShowCompleted, and the ease carries over.
		TweenParms parms = new TweenParms();
		parms.Prop("offsetMin", Vector2.zero);
		parms.Ease(EaseType.EaseOutBack);
		HOTween.To(lowerHud, 1.0f, parms);

		parms.NewProp("offsetMax", Vector2.zero);
		parms.OnComplete(OnShowCompleted);
		HOTween.To(upperHud, 1.0f, parms);
		UpdateScore(DiggyCubesGameScene.Instance.DCGameStats.Score);
	}

	public void CheckProperPosition() {

		rectTransform.anchorMin = new Vector2(0.0f, 0.0f);
		rectTransform.anchorMax =  new Vector2(1.0f, 1.0f);
		rectTransform.offsetMax = new Vector2(0.0f, 0.0f);
		rectTransform.offsetMin = new Vector2(0.0f, 0.0f);
		rectTransform.pivot =  new Vector2(0.5f, 0.5f);

		InitGachaponSlots();
	}

	public void InitGachaponSlots() {
		slotCount = 2;
		PlayerSaveDataModule saveData = PlayerProfile.GetInstance().GetPlayerSavedData();
		slotCount += saveData.Data.extraPUBSlot;
	}

	public override void Hide() {
		// Flying copies are stopped first so none keep moving while the bars slide away.
		HideDuplicateSwimmers();
		isAnimating = true;

		HOTween.To(objectiveBoard.RescueLanternUi.gameObject.transform, 1.0f, new TweenParms().Prop("localScale", Vector3.zero));

		TweenParms parms = new TweenParms();
		parms.Prop("offsetMin", lowerHudHideOffset);
		parms.Ease(EaseType.EaseOutBack);
		HOTween.To(lowerHud, 1.0f, parms);

		parms.NewProp("offsetMax", upperHudHideOffset);
		// isDisplayed and isAnimating clear only when the upper bar finishes after 1s; until then
		// pause and cheats are refused.
		parms.OnComplete(delegate () {
			JustHide();
			isDisplayed = false;
			isAnimating = false;
		});
		HOTween.To(upperHud, 1.0f, parms);
	}

	/// <summary>
	/// Puts the bars at their hidden offsets instantly, with no tween and without touching
	/// isAnimating.
	/// </summary>
	public void HideMainView() {
		isDisplayed = false;
		upperHud.offsetMax = upperHudHideOffset;
		lowerHud.offsetMin = lowerHudHideOffset;
	}

	public void Initialize() {
		selectedLevel= PlayerProfile.GetInstance().SelectedLevel;
		RawDCLevelData rawLevelData = AdventureMapLoader.GetInstance().GetRawDCLevelData(selectedLevel);
		levelLabel.text = selectedLevel.ToString();

		objectiveBoard.InitializeObjectives(selectedLevel, rawLevelData);

		starsAndScores.Initialize(rawLevelData);
	}

	public void UpdateObjectives() {
		objectiveBoard.UpdateObjectives();
	}

	public void PlayParticlesAtHudObjective(string objectiveName) {
		Vector3 target = objectiveBoard.GetObjectivePosition(objectiveName);
		PlaySwimmerParticleFromWorld(target);
	}

	public void UpdateScore(int score) {
		starsAndScores.UpdateStarFromScore(score);
	}

	public void PlaySwimToHudAnimation(Vector3 originalPosition, GameObject toSwim, bool isCube = true, Action callback = null) {

		// Converts world to screen with the game camera, zeroes z, then converts to the uGUI
		// camera's world space so the copy appears over its source.
		Vector3 screenPos = DiggyCubesGameScene.Instance.MainCamera.WorldToScreenPoint(originalPosition);
		screenPos.z = 0.0f;
		Vector3 guiPos = uGuiCamera.ScreenToWorldPoint(screenPos);

		GameObject dup = null;

		if (isCube == true) {
			DCCube cubecomponent = toSwim.GetComponent<DCCube>();
			if (cubecomponent.SwimmerCube != null) {
				dup = Instantiate(cubecomponent.SwimmerCube) as GameObject;
			} else {
				dup = Instantiate(toSwim) as GameObject;
			}

			// The name is normalized, e.g. "Red Cube(Clone)" becomes "Cube Red Swimmer"; this name
			// is the key used to find the objective position below.
			dup.name = toSwim.name.Replace("(Clone)", string.Empty);
			dup.name = dup.name.Replace(" Cube", string.Empty);
			dup.name = "Cube " + dup.name + " Swimmer";
		} else {
			DCBreakableTile breakComponent = toSwim.GetComponent<DCBreakableTile>();
			GameObject toBeInstantiatedObj = (breakComponent != null && breakComponent.SwimmerPrefab != null) ? breakComponent.SwimmerPrefab : toSwim;
			dup = Instantiate(toBeInstantiatedObj) as GameObject;

			if (breakComponent == null) {
				Debug.LogWarning("Swimming object does not contain breakable tile component");
			} else {
				// Tile copies are named after their objective id; without a tile component the
				// copy keeps Unity's instantiated name.
				dup.name = breakComponent.ObjectiveIdProperty.ToString();
			}
		}

		dup.SetActive(true);
		// Adds 24 to the sorting order of every descendant so the copy draws above the HUD art;
		// the root's own renderer is not changed.
		ModifySortingLayer(dup, 24);
		MapHud.SetLayerRecursively(dup, this.gameObject.layer);

		dup.transform.parent = this.transform;
		dup.transform.position = guiPos;

		Vector3 targetWorldPosition = Vector3.zero;

		if (DiggyCubesGameScene.Instance.GetLevelObjectiveType == DiggyCubesGameScene.LevelObjectiveType.Rescue) {
			targetWorldPosition = RescueLanternUi.GetObjectivePosition(dup.name);
		} else {
			targetWorldPosition = objectiveBoard.GetObjectivePosition(dup.name);
		}

		// The copy moves for 1s, then shrinks for 1s. The caller's callback runs on arrival,
		// before the shrink, and cleanup runs at the end of the shrink.
		Sequence sequence = new Sequence();
		TweenParms swimParm = new TweenParms();
		swimParm.Prop("position", targetWorldPosition);
		swimParm.Ease(EaseType.EaseInQuad);
		swimParm.OnComplete(delegate () {
			if (callback != null) {
				callback.Invoke();
			}
		});

		TweenParms shrinkParm = new TweenParms();
		shrinkParm.Prop("localScale", Vector3.zero);
		shrinkParm.Ease(EaseType.EaseInQuad);
		shrinkParm.OnComplete(delegate () {
			OnSwimmerSwimComplete(dup, targetWorldPosition, true);
		});

		Tweener moveToTargetTw  = HOTween.To(dup.transform, 1.0f, swimParm);
		Tweener shrinkTw = HOTween.To(dup.transform, 1.0f, shrinkParm);

		swimmerInstances.Add(dup);
		sequence.Append(moveToTargetTw);
		sequence.Append(shrinkTw);
		sequence.Play();

	}

	private void OnSwimmerSwimComplete(GameObject dup, Vector3 targetWorldPosition, bool playSwimmerParticle = true) {
		// Reached both from the end of a normal flight and from HideDuplicateAnimation, which
		// passes false so no particle plays at Vector3.zero.
		swimmerInstances.Remove(dup);
		Destroy(dup);

		if (DiggyCubesGameScene.Instance.GetLevelObjectiveType == DiggyCubesGameScene.LevelObjectiveType.Rescue) {
			RescueLanternUi.AnimateCollectionJiggle();
		} else if (	DiggyCubesGameScene.Instance.GetLevelObjectiveType == DiggyCubesGameScene.LevelObjectiveType.CollectCube ||
					DiggyCubesGameScene.Instance.GetLevelObjectiveType == DiggyCubesGameScene.LevelObjectiveType.CollectLitter ||
					DiggyCubesGameScene.Instance.GetLevelObjectiveType == DiggyCubesGameScene.LevelObjectiveType.NoObjective) {
				// Particles play only for cube, litter and no-objective levels; rescue levels
				// jiggle the lantern instead, and other types show nothing.
				if (playSwimmerParticle) {
					PlaySwimmerParticleFromWorld(targetWorldPosition);
				}
		}
	}

	public void HideDuplicateSwimmers() {
		try {
			// Iterates over a copy because each call removes entries from swimmerInstances; an
			// exception stops the remaining entries and is only logged.
			new List<GameObject>(swimmerInstances).ForEach(delegate(GameObject dup) {
				HideDuplicateAnimation(dup);
			});
		} catch (Exception e) {
			Debug.LogWarning("Possibly caught a duplicate getting destroyed and at the same time being hidden.");
		}
	}

	private void HideDuplicateAnimation(GameObject dup) {
		// Killing the move and shrink tweens keeps their OnComplete from running the caller
		// callback or the cleanup a second time.
		List<Tweener> tweens = HOTween.GetTweenersByTarget(dup.transform, true);
		tweens.ForEach(delegate(Tweener t) {
			t.Kill();
		});
		tweens.Clear();
		tweens = null;

		OnSwimmerSwimComplete(dup, Vector3.zero,false);

		TweenParms parm = new TweenParms();
		parm.Prop("localScale", Vector3.zero);
		parm.OnComplete(delegate() {
			swimmerInstances.Remove(dup);
		});
		HOTween.To(dup.transform, 0.25f, parm);
	}

	public void AnimateScore(Vector3 scoreWorldPosition, string scoreText) {
		int valueToAdd =0;
		// Non-numeric or non-positive text parses to 0 or less and shows nothing; otherwise the
		// text is displayed exactly as passed.
		int.TryParse(scoreText, out valueToAdd);
		if (valueToAdd <= 0) {
			return;
		}

		Vector3 screenPos = gameSceneCamera.WorldToScreenPoint(scoreWorldPosition);
		screenPos.z = 0.0f;
		Vector3 guiPos = uGuiCamera.ScreenToWorldPoint(screenPos);
		CollectionScoreVfx scoreVfx = collectionScoreMgr.GetScoreVfx();
		scoreVfx.gameObject.transform.position = guiPos;
		scoreVfx.SetLabel(scoreText);
		scoreVfx.gameObject.SetActive(true);
		scoreVfx.Animate();
	}

	public void AnimateDroppedMove() {
		movesBoard.AnimateDroppedMove();
	}

	public void PlayBlinkingMoves(int movesLeft) {
		movesBoard.PlayBlinkingMoves(movesLeft);
	}

	public void StopBlinkingMoves() {
		movesBoard.StopBlinkingMoves();
	}

	public void PlaySwimmerParticleFromWorld(Vector3 worldPosition) {
		objectiveBoard.PlaySwimmerParticleFromWorld(worldPosition);
	}

	public void ShootMovesProjectile(Vector3 endPosition, float shootTime = 1.0f, Action callback = null) {
		movesBoard.ShootMovesProjectile(endPosition, shootTime,callback);
	}

	public void OnPauseClicked() {
		// allow pause button if
		// a) not in tutorial, or
		// b) in tutorial and is proceeding to next step
		if (TutorialSystem.Instance == null ||
			(!TutorialSystem.Instance.IsInTutorial ||
			(TutorialSystem.Instance.IsInTutorial && TutorialSystem.Instance.OnButtonClick("uInGameHUD", "OnPauseClicked")))) {

			if (isManaFillPopUpDisplayed) {
				return;
			}

			// Even when the tutorial accepted the click above, an active tutorial still ends the
			// method here.
			if (TutorialSystem.Instance != null && TutorialSystem.Instance.IsInTutorial) return;

			// Refused while the HUD animates or while a gachapon view is taking pet input.
			if (isAnimating || (DiggyCubesGameScene.Instance.usedGachaponView != null && DiggyCubesGameScene.Instance.usedGachaponView.GetInputState != uGachaponView.PetInputState.NoInput)) {
				return;
			}

			uOptionScreen optionScreen = uGUIScreenManager.GetInstance().GetLoadedScreenInstance("OptionScreen") as uOptionScreen;
			if (optionScreen != null && optionScreen.IsAnimating == true) {
				return;
			}

			DiggyCubesGameScene.Instance.ShowPauseMenu();
		}
	}

	/// <summary>
	/// Set from outside; blocks pause, cheats and a second mana popup while true.
	/// </summary>
	public bool isManaFillPopUpDisplayed = false;

	private void ModifySortingLayer(GameObject go, int offset) {
		// Recurses first so children at every depth are shifted by the same offset.
		foreach(Transform child in go.transform) {
			ModifySortingLayer(child.gameObject, offset);
			SpriteRenderer spriteRend = child.GetComponent<SpriteRenderer>();
			APLSortingLayer aplSortLayer = child.GetComponent<APLSortingLayer>();
			if (spriteRend != null) {
				spriteRend.sortingOrder += offset;
			}

			if (aplSortLayer != null) {
				aplSortLayer.SetSortingLayer(aplSortLayer.SortingLayer + offset);
			}
		}
	}

	public void ShowNoValidMoves(Action callback) {
		// The sequence runs 2.5s: show over 0 to 1s, then hide from 1.5s to 2.5s, then the
		// callback. The rect is not snapped to hidden first, so the show starts wherever it
		// currently is.
		Sequence sequence = new Sequence();
		sequence.ApplyCallback(CallbackType.OnComplete, delegate() {
			if (callback != null) {
				callback();
			}
		});

		TweenParms showTP = new TweenParms();
		showTP.Prop("offsetMin", Vector2.zero);
		showTP.Prop("offsetMax", Vector2.zero);
		showTP.Ease(EaseType.EaseOutCubic);
		sequence.Append(HOTween.To(noValidMovesRect, 1.0f, showTP));

		TweenParms hideTP = new TweenParms();
		hideTP.Prop("offsetMin", hideOffsetMin);
		hideTP.Prop("offsetMax", hideOffsetMax);
		hideTP.Ease(EaseType.EaseInCubic);
		sequence.Insert(1.5f, HOTween.To(noValidMovesRect, 1.0f, hideTP));

		sequence.Play();
	}

	public bool IsCheatsScreenDisplayed {
		get {
			// Always false in non-debug builds, whatever the cheats screen's state.
			return Debug.isDebugBuild && cheatsScreen.IsDisplayed;
		}
	}

	public void ShowCheatsScreen() {
		if (TutorialSystem.Instance == null ||
			(!TutorialSystem.Instance.IsInTutorial ||
				(TutorialSystem.Instance.IsInTutorial && TutorialSystem.Instance.OnButtonClick("uInGameHUD", "ShowCheatsScreen")))) {

			// As in pause, an active tutorial returns here even after accepting the click.
			if ((TutorialSystem.Instance != null && TutorialSystem.Instance.IsInTutorial == true) || isAnimating == true || isManaFillPopUpDisplayed == true) {
				return;
			}

			cheatsScreen.Show(this, DiggyCubesGameScene.Instance);
		}
	}

	public void OpenManaFillWindow() {
		//do not continue if current step does not match tutorial info
		if (TutorialSystem.Instance != null && TutorialSystem.Instance.IsInTutorial) {
			if (!TutorialSystem.Instance.OnButtonClick("uInGameHUD", "OpenManaFillWindow")) {
				return;
			}
		}

		// Only game flow state Id 3 allows the popup; every other state ignores the request.
		if (DiggyCubesGameScene.Instance.DiggyGameFlow.CurrentState.Id != 3) {
			return;
		}

		if (isManaFillPopUpDisplayed) {
			return;
		}

		// No popup when mana is already at the maximum.
		if (DiggyCubesGameScene.Instance.Mana >= PlayerProfile.GetInstance().GetMaxMana()) {
			return;
		}

		manaFillPopUp.Show();
	}

	public void UpdateAllGachaponViewChargeFills() {
		// Bounded by slotCount rather than the list size; slots without a Gachapon are skipped.
		for(int slot = 0; slot < GachaponViewCount(); slot++) {
			uGachaponView gachaponView = GetGachaponView(slot);
			if (gachaponView.Gachapon == null) {
				continue;
			}

			gachaponView.UpdateChargeFill(false);
		}
	}
	
	protected override void OnBackButtonPressed() {
		// The back button goes through the same checks as the pause button.
		OnPauseClicked();
	}
}
