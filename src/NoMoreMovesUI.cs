/*
 * Out-of-moves panel. InitializeDisplayedProgress shows the objectives panel and its grid for the
 * three collect level types, or the score panel with the current score for every other type, and
 * writes the gold cost. Button handlers forward to callbacks set from outside. Closing is ignored
 * while the get-gold panel is displayed. Show plays the SHOW tween sequence, and OnDestroy stops
 * the bundle's sequences and drops references.
 */
using UnityEngine;
using Holoville.HOTween;
using Holoville.HOTween.Core;
public class NoMoreMovesUI : MonoBehaviour 
{
	[SerializeField] private GameObject		panelObjectives;
	[SerializeField] private GameObject		panelScore;
	[SerializeField] private UILabel		targetScore;
	[SerializeField] private UISprite		iconScoreYes;
	[SerializeField] private UISprite		iconScoreNo;
	[SerializeField] private UILabel		panelScoreLabel;
	[SerializeField] private UILabel		goldCost;
	[SerializeField] private TweenCreatorBundle 			tweenBundle;
	[SerializeField] private EndGameObjectiveGridUI 		endGameGridUI;
	[SerializeField] private GetGold						getGold;
	[SerializeField] private DiggyCubesGameScene			gameScene;
	
	/// <summary>
	/// Set through the write-only properties below; a null callback makes the matching click do
	/// nothing.
	/// </summary>
	private System.Action					onAddMovesCallback;
	private System.Action					onCloseCallback;
	
	public System.Action OnAddMovesCallback 		{ set { onAddMovesCallback = value; } }
	public System.Action OnCloseCallback 			{ set { onCloseCallback = value; } }
	
	void Awake ()
	{
		// Runs getGold's panel setup at Awake, ahead of any ShowGetGold call or IsDisplayed check.
		getGold.GetPanelComponent();
	}
	
	public void InitializeDisplayedProgress (DiggyCubesGameScene dcGameScene)
	{
		DiggyCubesGameScene.LevelObjectiveType	levelType 		= dcGameScene.GetLevelObjectiveType;
		
		// Both panels are hidden first so exactly one is active after the switch.
		panelObjectives.SetActive(false);
		panelScore.SetActive(false);
		
		switch (levelType)
		{
		case DiggyCubesGameScene.LevelObjectiveType.CollectTargetTiles:
		case DiggyCubesGameScene.LevelObjectiveType.CollectCube:
		case DiggyCubesGameScene.LevelObjectiveType.CollectLitter:
			panelObjectives.SetActive(true);
			endGameGridUI.SetupObjectiveGrid(dcGameScene);
			DetermineScoreOnCollectObjectives(dcGameScene);
			break;
		default:
			panelScore.SetActive(true);
			InitializeAsBeatScore(dcGameScene);
			DetermineScoreOnCollectObjectives(dcGameScene);
			break;
		}
		
		// The displayed cost is a fixed 12, turned into text by concatenation.
		goldCost.text = "" + 12;
	}
	
	private void InitializeAsBeatScore (DiggyCubesGameScene dcGameScene)
	{		
		DiggyCubesGameScene.DCLevelData	levelData 	= dcGameScene.DCLevelDataProperty;
		int scoreAchieved		= dcGameScene.DCGameStats.Score;
		int scoreObjective		= levelData.scoreObjective;
		
		panelScoreLabel.text = "" + scoreAchieved;
	}
	
	private void DetermineScoreOnCollectObjectives (DiggyCubesGameScene dcGameScene)
	{
		int scoreObjective		= dcGameScene.DCLevelDataProperty.scoreObjective;
		int scoreAchieved		= dcGameScene.DCGameStats.Score;
	}
		
	public void OnAddMovesClick ()
	{
		if (onAddMovesCallback != null)
			onAddMovesCallback();
	}
	
	public void OnCloseClick ()
	{
		// While get-gold is open, close clicks do nothing, so that panel must be dismissed first.
		if (getGold.IsDisplayed)
		{
			return;
		}
		
		if (onCloseCallback != null)
			onCloseCallback();
	}
	
	#region animations
	
	[ContextMenu("Show")]
	public void Show ()
	{		
		tweenBundle.GetSequence("SHOW").BeginSequence(null);
		
		Debug.LogError("Still need this? this.gameScene.UGuiHUD.GachaponView.ToggleEnableEmissionsOfParticles(false);");
	}
	
	[ContextMenu("Hide")]
	public void Hide ()
	{
		
	}
	
	public void ShowGetGold ()
	{
		if (getGold.IsDisplayed)
		{
			return;
		}
		
		getGold.returningUi = string.Empty;
		getGold.Show();
	}
	
	#endregion	
	
	void OnDestroy ()
	{
		panelObjectives = null;
		panelScore = null;
		targetScore = null;
		iconScoreYes = null;
		iconScoreNo = null;
		panelScoreLabel = null;
		goldCost = null;
		
		// Sequences are stopped before the bundle reference is dropped, because afterwards nothing
		// here can reach them.
		tweenBundle.StopAllSequences();
		tweenBundle = null;
		endGameGridUI = null;
		gameScene = null;
		
		onAddMovesCallback = null;
		onCloseCallback = null;
		getGold = null;
	}
}
