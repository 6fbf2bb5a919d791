/*
 * Runs the out-of-moves step. In standalone mode it heads straight to EndGame; otherwise it shows
 * the no-more-moves popup and waits for the player to buy moves or close it. The popup's button
 * callbacks only set one of two flags, and OnUpdate polls those flags each frame to pick EndGame
 * or WaitForUserInput, staying in this state while neither is set. Buying moves checks gold and
 * runs the purchase helper with a completion delegate; on success it adds moves and hides the
 * popup.
 */
using UnityEngine;

public class DCNoMoreMovesState : DCBaseState
{
	// === UI ===
	private NoMoreMovesUI noMoreMovesUI;

	/// <summary>
	/// Set by the close button, or at once in standalone mode; OnUpdate checks it before
	/// willContinueGame, so it wins if both are set.
	/// </summary>
	bool willGoToEndScreen;
	bool willContinueGame;
	
	public DCNoMoreMovesState(DiggyCubesFlow flow, DiggyCubesGameScene scene, DiggyCubesFlow.GameState stateId) : base(flow, scene, stateId)
	{ }

	public override void OnEnter(GameFlow.State fromState)
	{
		base.OnEnter(fromState);

		noMoreMovesUI = gameScene.GetNoMoreMovesUI;
		
		// Both flags are reset on every entry because fields persist between visits, and a stale
		// value would skip the popup on the next one.
		willGoToEndScreen = false;
		willContinueGame = false;

		if(gameScene.StandAlone)
		{
			willGoToEndScreen = true;
		}
		else
		{
			noMoreMovesUI.gameObject.SetActive(true);
			
			noMoreMovesUI.InitializeDisplayedProgress(gameScene);
			
			// Callbacks are wired before Show and cleared again in OnExit.
			noMoreMovesUI.OnAddMovesCallback 	= OnAddMovesClicked;
			noMoreMovesUI.OnCloseCallback		= OnCloseClicked;
			noMoreMovesUI.Show();
		}
	}

	public override GameFlow.State OnUpdate() 
	{
		var nextState = GetGameFlow().CurrentState;
		if(willGoToEndScreen)
		{
			nextState = GetGameFlow().GetState(DiggyCubesFlow.GameState.EndGame);
		}
		else if(willContinueGame)
		{
			nextState = GetGameFlow().GetState(DiggyCubesFlow.GameState.WaitForUserInput);
		}
		return nextState;
	}
	
	public override void OnExit() 
	{
		// Unhooks the popup so a later click cannot flip flags on this state after it has been
		// left.
		noMoreMovesUI.OnAddMovesCallback	= null;
		noMoreMovesUI.OnCloseCallback	= null;
	}
	
	public override void Dispose()
	{
		noMoreMovesUI = null;
		
		base.Dispose();
	}
	
	private void OnAddMovesClicked()
	{
		AnalyticsManager.GetInstance().GetAnalytics().DCSelectAddMove();
		CheckPurchaseMoves();
	}
	
	private void OnCloseClicked()
	{
		noMoreMovesUI.Hide();
		noMoreMovesUI.gameObject.SetActive(false);

		willGoToEndScreen = true;
	}
	
	private void CheckPurchaseMoves()
	{
		int goldAvailable = PlayerProfile.GetInstance().GetGold();

		// A purchase is attempted only when gold is at least 12, the same amount handed to
		// BuyAdditionalMoves; a failed purchase leaves the popup open and both flags unset, so the
		// state keeps waiting.
		if(goldAvailable >= 12)
		{
			DCPurchasingHelper.BuyAdditionalMoves(12, delegate(bool success)
			{
				if(success)
				{
					OnPurchaseMovesComplete();
					gameScene.usedGachaponView.ToggleEnableEmissionsOfParticles(true);
				}
			});
		}
		else
		{
			Debug.Log("Not enough gold!");

			noMoreMovesUI.ShowGetGold();
			gameScene.usedGachaponView.ToggleEnableEmissionsOfParticles(false);
		}
	}
	
	private void OnPurchaseMovesComplete()
	{
		// Adds 5 moves to the level data; the HUD value and the blink check then read
		// GetRemainingMoves after the increase, and blinking stops only if it now reports more
		// than 5.
		gameScene.levelData.movesAvailable += 5;

		UIDataManager.Instance.ChangeValue("MoveConstraint", gameScene.GetRemainingMoves().ToString());
		if( gameScene.GetRemainingMoves() > 5 )
		{
			gameScene.UGuiHUD.StopBlinkingMoves();
		}

		noMoreMovesUI.Hide();
		noMoreMovesUI.gameObject.SetActive(false);

		willContinueGame = true;
	}

}
