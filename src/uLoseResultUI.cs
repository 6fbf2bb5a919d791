/*
 * The result screen shown when a level is lost. SetupUI fills in the level name, the score and the
 * objective panel from the current game scene. It then moves pearls collected from combos into the
 * player's bank, showing the gain when there is one. Show stretches the screen over its parent and
 * starts a coroutine that sets up the social panels, may load friends, then slides loseRect in.
 * Hide slides it out and calls OnHideCompleted. Buttons are disabled during both slides and
 * enabled again only after the show tween completes.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;
using Holoville.HOTween;

public class uLoseResultUI : uGUIScreen 
{
	#region Inspector Var
	[SerializeField]
	private RectTransform loseRect;

	[SerializeField]
	private UnityEngine.UI.Text levelName;

	[SerializeField]
	private UnityEngine.UI.Text messagePrompt;

	[SerializeField]
	private UnityEngine.UI.Text scoreLabel;

	[SerializeField]
	private GameObject panelScoreObjective;

	[SerializeField]
	private GameObject panelTargetObjective;

	[SerializeField]
	private uEndGameObjectiveGrid endGameGridUI;

	[SerializeField]
	private UnityEngine.UI.Button buttonClose;

	[SerializeField]
	private UnityEngine.UI.Button buttonReplay;

	[SerializeField]
	private RectTransform socialTransform;

	[SerializeField]
	private Vector3 mainPanelPosition;

	[SerializeField]
	private Vector3 socialPosition;

	[SerializeField]
	private float hideValue = 7f;

	[SerializeField]
	private GameObject panelLoggedIn;

	[SerializeField]
	private GameObject panelLoggedOut;

	[SerializeField]
	private uFriendsList friendsList;

	[SerializeField]
	private UnityEngine.UI.Text scoreGoalText;

	#region pearl and extra ui
	[SerializeField]
	private GameObject pearlGainDisplay;

	[SerializeField]
	private UnityEngine.UI.Text pearlGainText;
	#endregion
	#endregion

	/// <summary>
	/// Taken from the scene in SetupUI; DetermineMissedObjectives reads them, so SetupUI must run
	/// before it.
	/// </summary>
	DiggyCubesGameScene.DCLevelData dcLevelData;
	GameStats gameStats;

	Sequence mainSequence;


	#region initialize

	protected override void OnDestroy() {
		base.OnDestroy();

		levelName = messagePrompt = scoreLabel = null;
		panelScoreObjective = panelTargetObjective = null;
		endGameGridUI = null;
		buttonClose = buttonReplay = null;
		dcLevelData = null;
		rectTransform = socialTransform = null;
	}

	#endregion

	/// <summary>
	/// True only while mainSequence exists, has not completed and is not paused.
	/// </summary>
	public bool IsAnimating 
	{
		get
		{
			return (mainSequence != null && !mainSequence.isComplete && !mainSequence.isPaused);
		}
	}

	public void SetupUI() {
		dcLevelData = DiggyCubesGameScene.Instance.DCLevelDataProperty;
		gameStats = DiggyCubesGameScene.Instance.DCGameStats;

		// The close button is offered only once the last unlocked level is above 2.
		buttonClose.gameObject.SetActive((PlayerProfile.GetInstance().GetLastUnlockedLevel() > 2));

		levelName.text = LevelDataManager.GetLevelDataById(PlayerProfile.GetInstance().SelectedLevel).name;
		DetermineMissedObjectives();

		// The combo pearl total is read before it is moved to the player bank, so the display
		// shows what this attempt earned.
		int pearlTotal = DCInGameResourceCollectionTracker.GetInstance().CollectedPearlsFromCombos;
		if (pearlTotal > 0) {
			// SHOW PANEL
			pearlGainDisplay.SetActive(true);
			pearlGainText.text = "+" + pearlTotal + "!";
		} else {
			pearlGainDisplay.SetActive(false);
		}

		// MOVE PEARL TEMPORARY BANK TO PLAYER PROFILE
		DCInGameResourceCollectionTracker.GetInstance().AddCollectedResourcesToPlayerBank(false);
	}
	#region animation
	public override void Hide()
	{
		DisableButtons();
		TweenParms parms = new TweenParms();
		// hideOffsetMax and hideOffsetMin come from the base screen; tweening both offsets slides
		// the panel out.
		parms.Prop("offsetMax", hideOffsetMax);
		parms.Prop("offsetMin", hideOffsetMin);

		parms.Ease(EaseType.EaseInBack);
		parms.OnComplete(OnHideCompleted);
		HOTween.To(loseRect, 0.5f, parms);
	}

	public override void Show()
	{
		JustShow();
		// Full-stretch anchors, zero offsets and a centred pivot make the screen cover its parent
		// before loseRect slides in.
		rectTransform.anchorMin = Vector2.zero;
		rectTransform.anchorMax = Vector2.one;
		rectTransform.offsetMin = rectTransform.offsetMax = Vector2.zero;
		rectTransform.pivot = new Vector2(.5f, .5f);
		StartCoroutine(BeginShowRoutine());
		DCSoundManager.GetInstance().BGMFailed();
	}

	IEnumerator BeginShowRoutine() {
		DisableButtons();
		// The logged-in panel needs a valid session, a login, and a last unlocked level above 2.
		panelLoggedIn.SetActive(PPLSDK.IsLoggedInWithValidSession && PPLSDK.IsLoggedIn && PlayerProfile.GetInstance().GetLastUnlockedLevel() > 2);
		panelLoggedOut.SetActive(false);

		// Waiting one frame lets the panel changes take effect. Friends load only for logged-in
		// players past level 2, with another frame's wait before the slide-in.
		yield return 0;
		if (PlayerProfile.GetInstance().GetLastUnlockedLevel() > 2 && PPLSDK.IsLoggedIn) {
			friendsList.LoadUserFriends(PlayerProfile.GetInstance().SelectedLevel);
			yield return 0;
		}

		TweenParms parms = new TweenParms();
		parms.Prop("offsetMax", Vector2.zero);
		parms.Prop("offsetMin", Vector2.zero);

		parms.Ease(EaseType.EaseOutBack);
		// Buttons come back only when the slide-in completes, so close and replay cannot fire
		// mid-animation.
		parms.OnComplete(()=> {
			OnShowCompleted();
			EnableButtons();
		});

		HOTween.To(loseRect, 0.5f, parms);
	}

	void DisableButtons() {
		buttonClose.enabled = false;
		buttonReplay.enabled = false;
	}

	void EnableButtons() {
		buttonClose.enabled = true;
		buttonReplay.enabled = true;
	}

	#endregion

	private void DetermineMissedObjectives() {
		// The score label is set for every objective type; each type then enables exactly one of
		// the two panels.
		scoreLabel.text = string.Empty + gameStats.Score;
		panelScoreObjective.SetActive(false);
		panelTargetObjective.SetActive(false);

		switch(DiggyCubesGameScene.Instance.GetLevelObjectiveType) {
			case DiggyCubesGameScene.LevelObjectiveType.BeatScore:
				panelScoreObjective.SetActive(true);
				DetermineMissedScoreObjective();
				break;
			case DiggyCubesGameScene.LevelObjectiveType.CollectTargetTiles:
			case DiggyCubesGameScene.LevelObjectiveType.CollectCube:
			case DiggyCubesGameScene.LevelObjectiveType.CollectLitter:
			// Rescue levels share the target panel and end-game grid with the collect types.
			case DiggyCubesGameScene.LevelObjectiveType.Rescue:
				panelTargetObjective.SetActive(true);
				endGameGridUI.SetupObjectiveGrid();
				DetermineScoreOnCollectGoals();
				break;

		}
	}


	private void DetermineScoreOnCollectGoals()
	{
	}

	/* Determine Missed Score Objective */
	private void DetermineMissedScoreObjective()
	{
		int totalScore = gameStats.Score;
		int goalScore = dcLevelData.scoreObjective;

		scoreLabel.text = totalScore.ToString();
		scoreGoalText.text = goalScore.ToString();
	}

	/* On Replay */
	public void OnReplay()
	{
		DiggyCubesGameScene.Instance.RetryLevel();
	}

	/* Go Back to Map Scene */
	public void OnClose()
	{
		DiggyCubesGameScene.Instance.GoToMap();
	}

	/* Back Button Pressed */
	protected override void OnBackButtonPressed()
	{
		OnClose();
	}


	/* Log In or Join Now Button Clicked */
	public void OnFBIconClicked()
	{
		// A click does nothing when the player is already logged in. Otherwise the login screen,
		// if loaded, is told to return to this lose screen, and then it is shown.
		if(PPLSDK.IsLoggedIn)
		{
			return;
		}

		uMapCentralFB screen = uGUIScreenManager.GetInstance().GetLoadedScreenInstance("FBLoginLogoutScreen") as uMapCentralFB;
		
		if(screen != null)
		{
			screen.SetScreenToOpen("LoseScreen");

		}
		uGUIScreenManager.GetInstance().Show("FBLoginLogoutScreen");
	}

}
