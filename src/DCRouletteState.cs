/*
 * Waits TIME_UNTIL_SHOW seconds, accumulated from frame deltas, then pauses particles, ends any
 * tutorial and, outside standalone mode, shows the pre-roulette screen. Standalone games go to
 * EndGame on the very first update, before the timer can run out. Otherwise the state polls the
 * roulette screen's completion flag, which is reset on entry, and then resumes play if moves
 * remain or ends the game.
 */
using UnityEngine;
using Holoville.HOTween;

public class DCRouletteState : DCBaseState
{
	const float TIME_UNTIL_SHOW = 2.0f;
	
	float timer;
	bool didShowScreen;
	
	public DCRouletteState(DiggyCubesFlow flow, DiggyCubesGameScene scene, DiggyCubesFlow.GameState stateId) : base(flow, scene, stateId)
	{ }
	
	public override void OnEnter(GameFlow.State fromState) 
	{
		base.OnEnter(fromState);
		
		timer = 0;
		didShowScreen = false;
		if(!gameScene.StandAlone) gameScene.URouletteScreen.isRouletteScreenComplete = false;
	}
	
	public override GameFlow.State OnUpdate() 
	{

		if(!didShowScreen)
		{
			timer += Time.deltaTime;
			
			if( timer >= TIME_UNTIL_SHOW  )
			{
				didShowScreen = true;
				ParticleManager.Instance.PauseParticles();
				TutorialSystem.Instance.EndTutorial();
				if(!gameScene.StandAlone)
				{
					uGUIScreenManager.GetInstance().Show("Pre-Roulette Screen");
					AnalyticsManager.GetInstance().GetAnalytics().DCSelectAddMove();
				}
			}
		}


		if(gameScene.StandAlone)
		{
			return GetGameFlow().GetState(DiggyCubesFlow.GameState.EndGame);
		}
		else
		{
			if( gameScene.URouletteScreen.isRouletteScreenComplete )
			{
				if(gameScene.GetRemainingMoves() > 0)
				{
					DiggyCubesGameScene.loseFromCheatsQQQ = false;
					gameScene.UGuiHUD.Show();
					ParticleManager.Instance.ResumeParticles();
					// With 5 or fewer moves left the HUD move counter blinks, the same threshold
					// the no-more-moves state uses to stop blinking.
					if( gameScene.GetRemainingMoves() <= 5 )
					{
						gameScene.UGuiHUD.PlayBlinkingMoves(gameScene.GetRemainingMoves());
					}
					return GetGameFlow().GetState(DiggyCubesFlow.GameState.WaitForUserInput);
				}
				else
				{
					return GetGameFlow().GetState(DiggyCubesFlow.GameState.EndGame);
				}
			}
			else
			{
				return GetGameFlow().CurrentState;
			}
		}
	}
}
