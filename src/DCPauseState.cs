/*
 * Opens the options screen as an in-game pause menu and waits until IS_DISPLAYED is false before
 * returning to WaitForUserInput. On exit it shows the in-game HUD again, unless the options screen
 * reports a level retry.
 */
using UnityEngine;

public class DCPauseState : DCBaseState
{
	public DCPauseState(DiggyCubesFlow flow, DiggyCubesGameScene scene, DiggyCubesFlow.GameState stateId) : base(flow, scene, stateId)
	{ }

	/// <summary>
	/// Static flag polled by OnUpdate. This state never sets it, so whatever shows and hides the
	/// options screen has to clear it to release the pause.
	/// </summary>
	public static bool IS_DISPLAYED = false;

	public override void OnEnter(GameFlow.State fromState) 
	{
		base.OnEnter (fromState);

		var loadedScreen = uGUIScreenManager.GetInstance().GetLoadedScreenInstance("OptionScreen") as uOptionScreen;
		
		if(loadedScreen != null)
		{
			loadedScreen.FlagInGame();
			loadedScreen.SetScreenToOpen("InGameHUD");
		}

		uGUIScreenManager.GetInstance().Show("OptionScreen");
	}

	public override GameFlow.State OnUpdate() 
	{
		// we're waiting for the pause screen to hide itself
		if(IS_DISPLAYED)
		{
			return GetGameFlow().CurrentState;
		}

		return GetGameFlow().GetState(DiggyCubesFlow.GameState.WaitForUserInput);
	}

	public override void OnExit ()
	{ 
		var loadedScreen = uGUIScreenManager.GetInstance().GetLoadedScreenInstance("OptionScreen") as uOptionScreen;
		
		var isRestartingLevel = loadedScreen != null && loadedScreen.IsRetryingLevel;

		if(!isRestartingLevel)
		{
			uGUIScreenManager.GetInstance().Show("InGameHUD");
		}
	}
}
