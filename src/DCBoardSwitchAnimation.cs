/*
 * Slides the game scene's board off to the left on exit and in from the left on entry using one
 * HOTween Sequence. A new switch first finishes the previous one. SetupGameSceneBoard must run
 * before CommenceBoardSwitch, since it supplies the scene and the first Sequence. An exit shows
 * the win or lose screen and stops particles when the slide ends, and IsBoardMoving reports
 * whether a slide is under way.
 */
using UnityEngine;
using Holoville.HOTween;

public class DCBoardSwitchAnimation : MonoBehaviour 
{
	private DiggyCubesGameScene gameScene;
	private Sequence switchSequence;

	private bool isBoardMoving;

	[SerializeField]
	private float boardEdge = 16;

	[SerializeField]
	private float switchSpeed = 1.5f;

	[SerializeField]
	private float switchDelay = 1.5f;

	public bool IsBoardMoving
	{
		get
		{
			return isBoardMoving;
		}
	}

	public void SetupGameSceneBoard(DiggyCubesGameScene gameScene)
	{
		this.gameScene = gameScene;	
		switchSequence = new Sequence();
	}

	public void CommenceBoardSwitch(bool isExiting = false)
	{
		// An unfinished earlier slide is jumped to its end so its tween does not keep moving the
		// board alongside the new one.
		if (switchSequence.isComplete == false)
		{
			switchSequence.Complete();
		}
		
		// The off-screen spot is boardEdge units left of the origin, at the scene's Y offset,
		// keeping the scene's current Z.
		float switchX = -boardEdge;		
		float switchY = gameScene.BoardYOffset;

		switchSequence = new Sequence();

		if (isExiting)
		{
			CommenceBoardExit(new Vector3(switchX, switchY, gameScene.transform.localPosition.z));
		}
		else
		{
			CommenceBoardEntrance(new Vector3(switchX, switchY, gameScene.transform.localPosition.z));
		}
	}

	private void CommenceBoardExit(Vector3 switchVector)
	{
		TweenParms prms = new TweenParms();	
		
		// Win or lose is decided now, before the slide, and the win screen's data is prepared up
		// front. The screens themselves are set up and shown only when the slide completes.
		bool gameWon = DiggyCubesGameScene.Instance.IsLevelWon();
		
		#region GUI
		uWinResultUI dcWinResult = uGUIScreenManager.GetInstance().GetLoadedScreenInstance("WinScreen") as uWinResultUI;		
		if(dcWinResult != null && gameWon)
		{
			dcWinResult.SetupWinResultData();
		}
		
		prms.Prop("localPosition",switchVector);
		prms.Ease(EaseType.EaseInOutQuad); 
		// UpdateFollowCube runs on each tween update so particles that follow cubes keep pace with
		// the moving board.
		prms.OnUpdate(ParticleManager.Instance.UpdateFollowCube);
		prms.OnComplete(delegate() {
			BoardSwitchComplete(false);
			if (gameWon)
			{
				if (dcWinResult != null)
				{
					dcWinResult.SetupUI();
				}					
				uGUIScreenManager.GetInstance().Show("WinScreen");			
			}
			else
			{			
				//setup lose screen. Display
				uLoseResultUI dcLoseResult = uGUIScreenManager.GetInstance().GetLoadedScreenInstance("LoseScreen") as uLoseResultUI;
				if(dcLoseResult != null)
				{
					dcLoseResult.SetupUI();
				}
				uGUIScreenManager.GetInstance().Show("LoseScreen");	
			}												});
		#endregion
		
		switchSequence.Append(HOTween.To(gameScene.transform, 1.0f, prms));
		isBoardMoving = true;		
		switchSequence.Play();
	}

	private void CommenceBoardEntrance(Vector3 switchVector)
	{
		// The board is snapped off-screen, then after switchDelay slides to x 0, y BoardYOffset, z
		// 0 over switchSpeed seconds.
		gameScene.transform.localPosition = switchVector;
		TweenParms prms = new TweenParms();	
		
		prms.Prop("localPosition", new Vector3(0, gameScene.BoardYOffset, 0));
		prms.Ease(EaseType.EaseOutQuad);
		prms.Delay(switchDelay);
		prms.OnUpdate(ParticleManager.Instance.UpdateFollowCube);
		prms.OnComplete(delegate() { BoardSwitchComplete(true);});
		
		switchSequence.Append(HOTween.To(gameScene.transform, switchSpeed, prms));
		isBoardMoving = true;
		
		Debug.Log("Commencing Board Switch Entrance");
		switchSequence.Play();
	}

	private void BoardSwitchComplete(bool didBoardEnter)
	{
		isBoardMoving = false;

		// Only an exit detaches and stops all particles; an entrance leaves them running.
		if(didBoardEnter == false)
		{
			ParticleManager.Instance.UnfollowAllCubes();
			ParticleManager.Instance.StopAllParticles();
		}
	}
	#region CLEAR
	void OnDestroy()
	{
		if(switchSequence != null)
		{
			switchSequence.Kill();
			switchSequence = null;
		}
		
		gameScene = null;
	}
	#endregion
}
