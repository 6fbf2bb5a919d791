/*
 * Win screen. SetupUI must run before Show: it reads the score, computes the star count, resets
 * the stars, picks the objective panel, and on three stars redeems a reward and shows the gold
 * animation. Show disables the buttons, loads friends over two frames, reports the level
 * completion, and plays POPUP or POPUP_SOLO depending on login. When that finishes, AnimatePanel
 * pops the earned stars and counts the score up from zero. The buttons re-enable only when that
 * sequence completes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Holoville.HOTween;
using Holoville.HOTween.Core;

public class WinResultUI : MonoBehaviour
{
	/// <summary>
	/// HOTween animates this field by name in AnimateScoreAchieved. It holds the target score
	/// before the tween and the rising count while the tween runs.
	/// </summary>
	public int scoreAchieved;
	
	[SerializeField] private TweenCreatorBundle		tweenBundle;

	[SerializeField] private UILabel 				levelName;
	[SerializeField] private UILabel 				collectObjLevelScore;
	[SerializeField] private UILabel 				levelScore;
	[SerializeField] private UILabel 				rescueScore;
	[SerializeField] private List<GameObject>		scoreStars;
	[SerializeField] private GameObject				panelScoreObjective;
	[SerializeField] private GameObject				panelCollectObjective;
	[SerializeField] private GameObject				panelRescue;
	[SerializeField] private EndGameObjectiveGridUI endGameGridUI;

	[SerializeField] private UIButton				buttonReplay;
	[SerializeField] private UIButton				buttonNext;
	[SerializeField] private UIButton				buttonClose;
	
	[SerializeField] private FriendsListUI			friendsListUI;
	[SerializeField] private GameObject				plusOneGoldAnimation;
	
	private int 									starCount;
	
	private Sequence 								mainAnimSeq;
	
	/// <summary>
	/// True only while the main star and score sequence exists and hasn't completed, so false
	/// before AnimatePanel runs.
	/// </summary>
	public bool IsAnimating 					{ get { 
		if(mainAnimSeq == null){
			return false;
		}
			return !mainAnimSeq.isComplete; } }
	
	void Awake ()
	{
	}

	void OnDestroy ()
	{
		// Cancels pending Invoke calls on the friends list before the references are dropped.
		friendsListUI.CancelInvoke();
		
		// The sequence is paused, killed and cleared so its callbacks can't reach the labels and
		// buttons nulled below.
		if (mainAnimSeq != null)
		{
			mainAnimSeq.Pause();
			mainAnimSeq.Kill();
			mainAnimSeq.Clear();
			mainAnimSeq = null;
		}
		
		levelName = collectObjLevelScore = levelScore = null;
		
		scoreStars.Clear();
		scoreStars = null;
		
		panelScoreObjective = panelCollectObjective = panelRescue = plusOneGoldAnimation = null;
		endGameGridUI = null;
		
		buttonReplay = buttonNext = buttonClose = null;
		friendsListUI = null;
	}
	
	public void SetupUI(DiggyCubesGameScene dcGameScene)
	{
		levelName.text = LevelDataManager.GetLevelDataById(PlayerProfile.GetInstance().SelectedLevel).name;
        scoreAchieved = dcGameScene.DCGameStats.Score;
		levelScore.text = "0";
		collectObjLevelScore.text = "0";
		rescueScore.text = "0";
		
		DetermineStarsAchieved(dcGameScene);
		
		ResetStars();
		SetupObjectivesPanel(dcGameScene);
		
		int levelId = PlayerProfile.GetInstance().SelectedLevel;
		// Each SetupUI call with three stars redeems the threeStars reward for the selected level.
		if (starCount >= 3)
		{
			PPLSDK.GoldStore.RewardManager.RedeemReward ("threeStars", levelId);
			plusOneGoldAnimation.SetActive(true);
			DCSoundManager.GetInstance().PlaySfx("GoldGot", true);
		}
		else
		{
			plusOneGoldAnimation.SetActive(false);
		}
		
		UpdateUserProgress();
	}
	
	public void Show ()
	{
		StartCoroutine(BeginShowRoutine());
	}
	
	private IEnumerator BeginShowRoutine ()
	{
		DisableButtons();
		friendsListUI.Initialize();
		
		// One frame passes between initialising the friends list and loading friends, and another
		// before the completion is reported.
		yield return 0;
		friendsListUI.LoadUserFriends(PlayerProfile.GetInstance().SelectedLevel);
		yield return 0;
		
		DCActivityFeedHelper.GetInstance().LevelCompleted (
			PlayerProfile.GetInstance().SelectedLevel,
			starCount
		);
		
		
		if (PPLSDK.IsLoggedIn)
		{
			tweenBundle.GetSequence("POPUP").BeginSequence(OnShowAnimComplete);
		}
		else
		{
			tweenBundle.GetSequence("POPUP_SOLO").BeginSequence(OnShowAnimComplete);
		}
	}
	
	private void UpdateUserProgress ()
	{
	}
	
	public void Hide ()
	{
	}


	private void DisableButtons ()
	{
		buttonClose.enabled = false;
		buttonReplay.enabled = false;
		buttonNext.enabled = false;
	}
	
	private void EnableButtons ()
	{
		buttonClose.enabled = true;
		buttonReplay.enabled = true;
		buttonNext.enabled = true;
	}
	
	private void ResetStars()
	{
		foreach (GameObject star in scoreStars)
		{
			star.transform.localScale = Vector3.zero;
		}
	}
	
	/// <summary>
	/// Tiers are checked from gold down; with objective 1000, silver 2000 and gold 3000, a score of
	/// 2500 gives 2 stars. Below the objective, a BeatScore level with its collect objectives met,
	/// or a CollectCube or CollectLitter level with its cube objectives met, still earns 1 star.
	/// Otherwise starCount stays 0.
	/// </summary>
	private void DetermineStarsAchieved (DiggyCubesGameScene dcGameScene)
	{
		DiggyCubesGameScene.DCLevelData	levelData 	= dcGameScene.DCLevelDataProperty;
		
		starCount = 0;
		
		if (scoreAchieved >= levelData.scoreGold)
		{
			starCount = 3;
		}
		else if (scoreAchieved >= levelData.scoreSilver)
		{
			starCount = 2;
		}
		else if (scoreAchieved >= levelData.scoreObjective)
		{
			starCount = 1;
		}
		else if (dcGameScene.GetLevelObjectiveType == DiggyCubesGameScene.LevelObjectiveType.BeatScore)
		{
			if (dcGameScene.HasCollecObjectivesAchieved())
			{
				starCount = 1;
				// Raising scoreAchieved here makes the count-up animation end at the objective
				// score instead of the real score.
				scoreAchieved = levelData.scoreObjective;
			}
		}
		else if (dcGameScene.GetLevelObjectiveType == DiggyCubesGameScene.LevelObjectiveType.CollectCube
			|| dcGameScene.GetLevelObjectiveType == DiggyCubesGameScene.LevelObjectiveType.CollectLitter)
		{
			if (dcGameScene.HasCubeCollectObjectivesAchieved())
			{
				starCount = 1;
				scoreAchieved = levelData.scoreObjective;
			}
		}
	}
	
	private void SetupObjectivesPanel (DiggyCubesGameScene dcGameScene)
	{
		// All three panels are hidden first, so an objective type outside the switch leaves none
		// shown.
		panelScoreObjective.SetActive(false);
		panelCollectObjective.SetActive(false);
		panelRescue.SetActive(false);
		
		switch (dcGameScene.GetLevelObjectiveType)
		{
		case DiggyCubesGameScene.LevelObjectiveType.BeatScore:
			panelScoreObjective.SetActive(true);
			break;
		case DiggyCubesGameScene.LevelObjectiveType.CollectTargetTiles:
		case DiggyCubesGameScene.LevelObjectiveType.CollectCube:
		case DiggyCubesGameScene.LevelObjectiveType.CollectLitter:
			panelCollectObjective.SetActive(true);
			endGameGridUI.SetupObjectiveGrid(dcGameScene);
			break;
		case DiggyCubesGameScene.LevelObjectiveType.Rescue:
			panelRescue.SetActive(true);
			break;
		}
	}
	
	private void AnimatePanel ()
	{
		mainAnimSeq = new Sequence();
			
		mainAnimSeq.ApplyCallback(CallbackType.OnComplete, delegate() {
			EnableButtons();
		});
		
		// Star animations start 0.1 s apart, so three stars begin at 0, 0.1 and 0.2 s. scoreStars
		// must hold at least starCount entries.
		for (int i=0; i<starCount; i++)
		{
			GameObject starToAnimate = scoreStars[i];
			mainAnimSeq.Insert(0.1f*i, AnimateStarFillOut(starToAnimate));
		}
		
		// The score count-up starts at time 0, alongside the first star.
		mainAnimSeq.Insert(0f, AnimateScoreAchieved(0.3f));
		
		mainAnimSeq.Play();
	}
	
	private Sequence AnimateStarFillOut (GameObject starToAnimate)
	{
		// Scale is reset to zero so each star grows from nothing to full size over one second,
		// overshooting with EaseOutBack.
		starToAnimate.transform.localScale = Vector3.zero;
		
		float animSpeed = 1f;
		Sequence starSeq = new Sequence();
		
		TweenParms parms = new TweenParms();
		parms.Prop("localScale", Vector3.one);
		parms.Ease(EaseType.EaseOutBack);
		
		starSeq.Append(HOTween.To (starToAnimate.transform, animSpeed, parms));
		
		return starSeq;
	}
	
	private Sequence AnimateScoreAchieved (float duration=0.3f)
	{
		// The target is taken and the field reset to 0, so the tween counts from 0 to the target.
		// The update callback writes the current value into all three labels, whichever panel is
		// shown.
		int scoreToUse = scoreAchieved;
		scoreAchieved = 0;
		
		Sequence animScoreSeq = new Sequence();
		
		TweenParms parms = new TweenParms();
		parms.Prop("scoreAchieved", scoreToUse);
		parms.Ease(EaseType.EaseOutCubic);
		parms.OnUpdate(delegate() {
			levelScore.text = "" + scoreAchieved;
			collectObjLevelScore.text = "" + scoreAchieved;
			rescueScore.text = "" + scoreAchieved;
		});
		
		animScoreSeq.Append(HOTween.To (this, duration, parms));
		
		return animScoreSeq;
	}
	
	/// <summary>
	/// Runs when the POPUP or POPUP_SOLO sequence finishes.
	/// </summary>
	void OnShowAnimComplete ()
	{
		AnimatePanel();
	}
}
