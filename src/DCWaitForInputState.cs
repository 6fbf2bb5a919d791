/*
 * Runs the idle phase of a turn. On entry it clears the previous selection, checks for valid moves
 * (flagging a shuffle when there are none), starts pending tutorials, hints at goals after a
 * streak of unproductive moves and clears power-up targets. Each update checks HUD animation,
 * popups, cheat flags, pause, shuffle, an activated power-up and then board taps, in that order,
 * to choose the next state; during tutorials it restricts transitions and forwards taps. Board
 * input builds a pick and a swap target: a press picks a cube, and a hold or release over an
 * orthogonal neighbour sets the target. A press on another cube is kept pending until release.
 */
using UnityEngine;
using System.Linq;

public class DCWaitForInputState : DCBaseState
{
	/// <summary>
	/// Incremented on every entry, so it counts visits to this state.
	/// </summary>
	private int turnCount;
	private bool processInput;
	/// <summary>
	/// Set on entry when no valid move exists; OnUpdate then goes to Shuffle.
	/// </summary>
	private bool shuffleBoard;
	private bool fromUndo;
	private bool checkFromMatch;
	private bool hasTutorial;
	/// <summary>
	/// Set by the tutorial reveal callback or a tutorial skip, and consumed once by OnUpdate to
	/// open the briefing.
	/// </summary>
	private bool willRevealObjectivesAfterTutorial;
	/// <summary>
	/// A cube pressed while another is already picked without a press-pick. On release over an
	/// orthogonal neighbour of it, it becomes the pick and that neighbour becomes the swap target.
	/// </summary>
	private GameTile<Transform> pendingGameTile;
	/// <summary>
	/// True after a press picks a cube, so that dragging while held can set the swap target. It is
	/// cleared on release or when a swap target is chosen.
	/// </summary>
	private bool fromPressedPick;
	/// <summary>
	/// Last tile under the pointer. Moving onto a different tile marks it as newly tapped, so a
	/// held drag bumps into a blocker once per tile.
	/// </summary>
	private GameTile<Transform> checker;
	/// <summary>
	/// Blocks taps and new bumps until the bump tween completes and resets the selection.
	/// </summary>
	private bool currentlyAnimatingBump;

	/// <summary>
	/// Static and shared by every instance. It is raised by ActionSkipTutorialEnded, cleared on
	/// entry and consumed by OnUpdate, so a skip raised before entry is dropped.
	/// </summary>
	private static bool actionSkipTutorialEnded = false;
	
	public DCWaitForInputState(DiggyCubesFlow flow, DiggyCubesGameScene scene, DiggyCubesFlow.GameState stateId)
		: base(flow, scene, stateId)
	{
	}
	
	public int TurnCount
	{
		get { return turnCount; }
	}

	public bool CheckTutorialMatch
	{
		get { return checkFromMatch; }
	}

	public bool HasTutorial
	{
		get { return hasTutorial; }
	}

	public static void ActionSkipTutorialEnded()
	{
		actionSkipTutorialEnded = true;	
	}

	public override void OnEnter(GameFlow.State fromState)
	{
		base.OnEnter(fromState);

		turnCount++;
		actionSkipTutorialEnded = false;
		checkFromMatch = false;
        checker = null;

		ResetTilesInteracted();
		// Valid moves are computed before the pick is reset; if none exist, the next update
		// shuffles.
		gameScene.FindValidMoves();
		shuffleBoard = !gameScene.HasValidMoves;
		gameScene.ResetSwapTiles();
		gameScene.ResetPickedTile();
		gameScene.comboCounter = 0;
		
		// A tutorial that is active but not started begins now. The briefing reveal callback is
		// attached only when the last close action is neither NONE nor USE_GACHA.
		if (TutorialSystem.Instance.HasActiveTutorial && !TutorialSystem.Instance.TutorialStarted)
        {
			hasTutorial = true;

			System.Action startAfterTutorialReveal = null;
            if(TutorialSystem.Instance.GetLastAction != ActionClose.NONE &&
                TutorialSystem.Instance.GetLastAction != ActionClose.USE_GACHA)
            {
				startAfterTutorialReveal = RevealBriefingScreen;
			}
			TutorialSystem.Instance.StartTutorial(startAfterTutorialReveal);
        }
		else if (hasTutorial && !TutorialSystem.Instance.HasActiveTutorial)
		{
			hasTutorial = false;
			gameScene.UGuiHUD.Show();
		}

        TutorialSystem.Instance.OnWaitForInputEnter();

		if(!TutorialSystem.Instance.IsInTutorial)
		{
			DCClearRemovables clearRemovablesState = GetGameFlow().GetBaseState(DiggyCubesFlow.GameState.ClearRemovables)
				as DCClearRemovables;

			// After three or more consecutive moves that broke no tile, the remaining goals get
			// hint particles.
			bool inRow = clearRemovablesState.MovesWithNoBrokenTile >= 3;
			if(inRow)
			{
				PlayParticlesToGoals();
			}
		}

		for (int i=0; i < DiggyCubesGameScene.Instance.UGuiHUD.GachaponViewCount(); i++)
		{
			uGachaponView tempGachapon = DiggyCubesGameScene.Instance.UGuiHUD.GetGachaponView(i);
			if (tempGachapon.Gachapon != null)
			{
				// Power-up targets from the previous turn are emptied; each non-null gachapon must
				// already have a targets list.
				tempGachapon.Gachapon.targets.Clear();
			}
		}
	}

	private void RevealBriefingScreen()
	{
		ActionClose lastAction = TutorialSystem.Instance.GetLastAction;
		if(lastAction != ActionClose.NONE && lastAction != ActionClose.USE_GACHA)
        {
			willRevealObjectivesAfterTutorial = true;
		}
	}

	private void PlayParticlesToGoals()
	{
		// A tile counts as a goal if its cube is an objective, or if its tile or a non-multiplying
		// blocker has an objective id listed in objectiveTileGoals and a level above 0.
		gameScene.DCGameBoardProperty.ForEachGameTile(delegate(GameTile<Transform> gameTile)
		{
			bool atGoal = false;

			DCCube dcCubeScript = GameScene.GetCubeFromGameTile(gameTile) as DCCube;
			if (dcCubeScript != null)
			{
				if (gameScene.CollectibleHelper.IsCubeAnObjective(dcCubeScript))
				{
					atGoal = true;
				}
			}
			
			DCTile tile = GameScene.GetTileFromObject(gameTile.UserData) as DCTile;
			if (tile != null)
			{
				if (gameScene.DCLevelDataProperty.objectiveTileGoals.ContainsKey(tile.ObjectiveIdProperty.ToString()))
				{
					if (tile.Level > 0)
					{
						atGoal = true;
					}
				}
			}
			
			DCBlocker blocker = DiggyCubesGameScene.GetBlockerFromGameTile(gameTile);
			if (blocker != null)
			{
				if (!blocker.IsMultiplying && gameScene.DCLevelDataProperty.objectiveTileGoals.ContainsKey(blocker.ObjectiveIdProperty.ToString()))
				{
					if(blocker.Level > 0)
					{
						atGoal = true;
					}
				}
			}

			if (atGoal == true)
			{
				// The particle is placed at column X and the negated row Y, with the board's
				// vertical offset.
				ParticleManager.Instance.PlayParticle(ParticleData.ParticleType.Goal_Hint, (int)gameTile.X, (int)(gameTile.Y * -1), gameScene.BoardYOffset, (Transform)null);
			}
		});
	}
	
	public override GameFlow.State OnUpdate()
	{
        // A tutorial skip arrived while in this state: if no tutorial remains, the HUD is shown
        // and the briefing is scheduled.
        if(actionSkipTutorialEnded)
        {
            actionSkipTutorialEnded = false;

            if (hasTutorial && !TutorialSystem.Instance.HasActiveTutorial)
	        {
		        hasTutorial = false;
			    willRevealObjectivesAfterTutorial = true;
			    gameScene.UGuiHUD.Show();
	        }
        }

		uGachaponView tempGachapon = null;

		// Keeps the last view that holds a gachapon.
		for (int i=0; i < gameScene.UGuiHUD.GachaponViewCount(); i++)
		{
			if (gameScene.UGuiHUD.GetGachaponView(i).Gachapon != null) {
				tempGachapon = gameScene.UGuiHUD.GetGachaponView(i);
			}
		}
		
		// During a forced power-up tutorial step, mana is topped up by the current cost whenever
		// that gachapon isn't ready, so the step can always be completed.
		if (TutorialSystem.Instance.IsInTutorial && TutorialSystem.Instance.ForceUseGacha && tempGachapon != null && tempGachapon.Gachapon != null && !tempGachapon.Gachapon.IsManaRequirementMet) {
			DiggyCubesGameScene.Instance.Mana += tempGachapon.Gachapon.GetCurrentManaCost();
			DCSoundManager.GetInstance().PlaySfx("GetMana", true, 0f);
			gameScene.UGuiHUD.UpdateAllGachaponViewChargeFills();
		}

		// One-shot: it goes to Briefing only if the briefing has not been displayed yet.
		if(willRevealObjectivesAfterTutorial)
		{
			willRevealObjectivesAfterTutorial = false;

			DCBriefingState briefingState = (DCBriefingState)GetGameFlow().GetBaseState(DiggyCubesFlow.GameState.Briefing);
			if(briefingState != null && !briefingState.WasDisplayed)
			{
				return GetGameFlow().GetState(DiggyCubesFlow.GameState.Briefing);
			}
		}

		// Read here for the tutorial logic below; CheckForBoardTap reads input again on its own.
		bool inputReleased = DCInputManager.GetInstance().GetInputReleased();
		
		// Outside tutorials, input waits while the HUD animates or is hidden, or while the mana
		// popup is open.
		if(!TutorialSystem.Instance.IsInTutorial)
		{
			if(gameScene.UGuiHUD.IsAnimating || !gameScene.UGuiHUD.IsDisplayed)
			{
				return GetGameFlow().CurrentState;
			}

			if(gameScene.UGuiHUD.isManaFillPopUpDisplayed){
				return GetGameFlow().CurrentState;
			}
		}
		
		if(gameScene.UGuiHUD.IsCheatsScreenDisplayed)
		{
			return GetGameFlow().CurrentState;
		}
		// Cheat outcomes: a win goes through TriggerBombs or straight to EndGame, and a loss goes
		// to Roulette.
		if(DiggyCubesGameScene.winFromCheatsQQQ)
		{
			if(DiggyCubesGameScene.goToMovesCompensationQQQ)
			{
				return GetGameFlow().GetState(DiggyCubesFlow.GameState.TriggerBombs);
			}
			else
			{
				return GetGameFlow().GetState(DiggyCubesFlow.GameState.EndGame);
			}
		}
		else if(DiggyCubesGameScene.loseFromCheatsQQQ)
		{
			return GetGameFlow().GetState(DiggyCubesFlow.GameState.Roulette);
		}

		// Priority order: pause, shuffle, activated power-up, then a completed swap pair;
		// otherwise the state stays the same.
		DiggyCubesFlow.GameState nextState = DiggyCubesFlow.GameState.WaitForUserInput;
		if (DCPauseState.IS_DISPLAYED)
		{
			nextState = DiggyCubesFlow.GameState.Pause;
		}
		else if (shuffleBoard || gameScene.takeMeToShufflePleaseJM)
		{
			nextState = DiggyCubesFlow.GameState.Shuffle;
		}
		else
		{
			if (gameScene.usedGachaponView != null && gameScene.usedGachaponView.Gachapon.activated)
			{
				nextState = DiggyCubesFlow.GameState.Gacha;
			}
			else
			{
                if(CheckForBoardTap())
			    {
				    nextState = DiggyCubesFlow.GameState.SwapCubes;
			    }			    
			}
		}

		if(TutorialSystem.Instance.IsInTutorial)
		{
			// A forced power-up step suppresses every transition except Gacha.
			if (TutorialSystem.Instance.ForceUseGacha && nextState != DiggyCubesFlow.GameState.Gacha)
			{
				nextState = DiggyCubesFlow.GameState.WaitForUserInput;
			}

			if(inputReleased && TutorialSystem.Instance.IsTapToContinue)
			{
				TutorialSystem.Instance.OnTap();
			}

			// Any transition or any release counts as input for tutorial steps that accept any
			// input.
			if(nextState != DiggyCubesFlow.GameState.WaitForUserInput || inputReleased)
			{
				if(TutorialSystem.Instance.IsAnyInputValid)
				{
					TutorialSystem.Instance.OnAnyInput();
				}
			}
		}
		
		return GetGameFlow().GetState(nextState);
	}
	
	public override void OnExit()
	{
		// Tutorial content is cleared only when no tutorial is running, so tutorial prompts
		// persist across the swap.
		if(!TutorialSystem.Instance.IsInTutorial)
		{
			TutorialSystem.Instance.Clear(false, false);
		}
	}
	
	public override void Dispose()
	{
		ResetTilesInteracted();
		base.Dispose();
	}
	
	private bool CheckForBoardTap()
	{
        // Returns true only when a pick and swap target are both set.
        if (DCPauseState.IS_DISPLAYED || currentlyAnimatingBump == true)
		{
			return false;
		}

		bool inputPressed = DCInputManager.GetInstance().GetInputPressed();
		bool inputReleased = DCInputManager.GetInstance().GetInputReleased();
		bool inputHold = DCInputManager.GetInstance().GetInputHold();
		Vector2 gameTileIndex = DCInputManager.GetInstance().GetGameTileIndex();

		// Nothing happens unless there is a press, a release, or a hold that follows a press-pick.
		if(!inputPressed && !(inputHold == true && fromPressedPick == true) && !inputReleased)
		{
			return false;
		}

		if ((inputPressed == true) || (inputHold == true))
		{
			if(!gameScene.DCGameBoardProperty.IsPositionValid((int)gameTileIndex.x, (int)gameTileIndex.y))
			{
				ResetTilesInteracted();
				return false;
			}
		}

		// This check also covers release: any pointer off the board clears the whole selection.
		if(!gameScene.DCGameBoardProperty.IsPositionValid((int)gameTileIndex.x, (int)gameTileIndex.y))
		{
			ResetTilesInteracted();
			return false;
		}
		
		GameTile<Transform> gameTile = gameScene.DCGameBoardProperty[(int)gameTileIndex.x, (int)gameTileIndex.y];
		DCCube dcCubeScript = GameScene.GetCubeFromGameTile(gameTile) as DCCube;
		
		bool tutorialtileTapped = false;


		if(checker != gameTile)
		{
			checker = gameTile;
			tutorialtileTapped = true;
		}

		// An empty cell while a cube is picked: a blocked tile plays a sound chosen by its
		// objective and bumps the pick toward it, and the pick is kept.
		if(dcCubeScript == null && gameScene.PickedGameTile != null)
		{
			DCTile tile = GameScene.GetTileFromObject(gameTile.UserData) as DCTile;
			if(tile != null && tile.IsBlocked)
			{
				if(tile.ObjectiveIdProperty == ObjectiveId.Moss_Tiles)
				{
					DCSoundManager.GetInstance().PlaySfx("MossBump",true,0);
				}
				else if(tile.ObjectiveIdProperty == ObjectiveId.Treasure_Chests)
				{
					DCSoundManager.GetInstance().PlaySfx("ShellBump",true,0);
				}
				else
				{
					DCSoundManager.GetInstance().PlaySfx("TileBump",true,0);
				}
				AnimateBump(gameTile);
			}
			return false;
		}
		if(dcCubeScript == null)
		{
			ResetTilesInteracted();
			return false;
		}

		int xPos = (int)gameTile.X;
		int yPos = (int)gameTile.Y;
		// Outside tutorials input always proceeds. Inside a tutorial it proceeds only for match
		// actions on the scripted pick or swap tile.
		bool shouldContinue = !TutorialSystem.Instance.IsInTutorial ||
			(TutorialSystem.Instance.IsInTutorial &&
            TutorialSystem.Instance.IsActionMatch &&
			(TutorialSystem.Instance.IsPickedTile(xPos, yPos) || TutorialSystem.Instance.IsTileToSwap(xPos, yPos)));

		DCBlocker blocker = DiggyCubesGameScene.GetBlockerFromGameTile(gameTile);

		if(!shouldContinue)
		{
			return false;
		}

		// The blocker bumps on a press, or when a held drag from a press-pick reaches a new tile.
		// Slime and Net in the blocker's name choose the sound.
		if(blocker != null)
		{
			if(inputPressed || (tutorialtileTapped == true && inputHold == true && fromPressedPick == true))
			{
				AnimateBump(gameTile, blocker.name.Contains("Slime"), blocker.name.Contains("Net"));
			}
			return false;
		}
		
		// Cheat mode: the pressed cube takes the cheat status and the cheat status resets to
		// Normal.
		if (inputPressed == true && gameScene.CheatCubeStatus != CubeStatus.Normal)
		{
			dcCubeScript.SetCubeStatus(gameScene.CheatCubeStatus,false);
			gameScene.CheatConvertNextCubeToBomb(CubeStatus.Normal);
			return false;
		}

		if(inputReleased)
		{
			fromPressedPick = false;
		}

		// A press becomes the new pick when nothing is picked or when it is not a valid target,
		// and an invalid target first clears the old selection. Otherwise, if the current pick did
		// not come from a press, the pressed cube is kept as pending.
		if(inputPressed == true)
		{
			if (gameScene.PickedGameTile == null || IsSwapTargetValid(gameTile) == false)
			{
				if (IsSwapTargetValid(gameTile) == false)
				{
					ResetTilesInteracted();
				}
				
				gameScene.SetPickedTile(xPos, yPos);
				dcCubeScript.AnimateTapAndHold();
				fromPressedPick = true;
			}
			else if((inputPressed == true) && (fromPressedPick == false))
			{
				pendingGameTile = gameTile;
			}
		}

		// A held drag after a press-pick, or a release over a valid neighbour of the pick,
		// completes the pair, and OnUpdate moves to SwapCubes.
		if(((inputHold == true) && (fromPressedPick == true)) || (inputReleased == true))
		{
			if((gameScene.PickedGameTile != null) && (IsSwapTargetValid(gameTile)))
			{
				fromPressedPick = false;
				pendingGameTile = null;
				gameScene.TileToSwap = gameTile;
				dcCubeScript.AnimateTapAndHold();
				return true;
			}
		}

		if(!IsSwapTargetValid(gameTile))
		{
			blocker = DiggyCubesGameScene.GetBlockerFromGameTile(gameTile);
			if(blocker != null && blocker.name.Contains("Slime"))
			{
				AnimateBump(gameTile);
			}
		}

		// A release over an orthogonal neighbour of the pending cube: the old pick animates back,
		// the pending cube becomes the pick, and the released cube becomes the target.
		if((inputReleased == true) && (pendingGameTile != null) && (IsSwapTargetValid(gameTile, true) == true))
		{
			DCCube prevDcCubeScript = GameScene.GetCubeFromGameTile(gameScene.PickedGameTile) as DCCube;
			prevDcCubeScript.AnimateBackToNormal();
			
			gameScene.SetPickedTile((int)pendingGameTile.X, (int)pendingGameTile.Y);

			gameScene.TileToSwap = gameTile;

			DCCube pendingDcCubeScript = GameScene.GetCubeFromGameTile(pendingGameTile) as DCCube;
			pendingDcCubeScript.AnimateTapAndHold();
			dcCubeScript.AnimateTapAndHold();
			
			pendingGameTile = null;
			return true;
		}
		
		return false;
	}

	/// <summary>
	/// Nudges the picked cube toward an adjacent obstacle and back. It does nothing while a bump
	/// runs, when either tile is missing, when they are the same tile, when they are not adjacent,
	/// or when the pick holds no cube.
	/// </summary>
	private void AnimateBump(GameTile<Transform> gameTile, bool isSlime=false, bool isNet = false)
	{
		if(currentlyAnimatingBump)
		{
			return;
		}
		
		if(gameTile == null || gameScene.PickedGameTile == null)
		{
			return;
		}
		
		if(gameScene.PickedGameTile == gameTile)
		{
			return;
		}
		
		if(!gameTile.IsAdjacentTo(gameScene.PickedGameTile))
		{
			return;
		}

		DCCube dcCubeScript = GameScene.GetCubeFromGameTile(gameScene.PickedGameTile) as DCCube;
		if(dcCubeScript == null)
		{
			return;
		}

		if(isSlime)
		{
			DCSoundManager.GetInstance().PlaySfx("SlimeBump",true,0);
		}else if(isNet)
		{
			DCSoundManager.GetInstance().PlaySfx("NetBump",true,0);
		}

		else if(!dcCubeScript.IsAnItem && dcCubeScript.Type != Cube.CubeType.CAKE)
		{
			DCSoundManager.GetInstance().PlaySfx("CubeTapInCage",true,0);
		}
				
		float xDiff = gameTile.UserData.localPosition.x - dcCubeScript.gameObject.transform.localPosition.x;
		float yDiff = gameTile.UserData.localPosition.y - dcCubeScript.gameObject.transform.localPosition.y;
		
		Vector3 origPosition = dcCubeScript.gameObject.transform.localPosition;
		Vector3 newPosition = gameTile.UserData.localPosition;
		// Stops 30% short of the target: a cube at x 0 bumping toward x 1 moves to 0.7.
		newPosition.x -= xDiff * 0.3f;
		newPosition.y -= yDiff * 0.3f;
		
		currentlyAnimatingBump = true;
		
		Holoville.HOTween.TweenParms parameters = new Holoville.HOTween.TweenParms();
		parameters.Prop("localPosition", newPosition);
		parameters.Ease(Holoville.HOTween.EaseType.EaseInBack);
		Holoville.HOTween.HOTween.To(dcCubeScript.transform, 0.2f, parameters);
		
		Holoville.HOTween.TweenParms parameters2 = new Holoville.HOTween.TweenParms();
		parameters2.Prop("localPosition", origPosition);
		parameters2.Ease(Holoville.HOTween.EaseType.EaseOutCubic);
		// Both tweens start together; the return waits 0.2 s for the outward move, and its
		// completion resets the selection and the bump flag.
		parameters2.Delay(0.2f);
		parameters2.OnComplete(delegate()
		{
			ResetTilesInteracted();
		});
		Holoville.HOTween.HOTween.To(dcCubeScript.transform, 0.2f, parameters2);
	}


	private bool CheckPickedTile(int _x, int _y)
	{
		return TutorialSystem.Instance.IsPickedTile(_x,_y);
	}
	
	private bool CheckTileToSwap(int _x, int _y)
	{
		return TutorialSystem.Instance.IsTileToSwap(_x,_y);
	}
	
	/// <summary>
	/// Clears the scene's pick and swap tiles, the hold timer, the pending cube and the bump flag.
	/// </summary>
	private void ResetTilesInteracted()
	{
		processInput = false;
		gameScene.ResetTilesInteracted();
		DCInputManager.GetInstance().ResetHoldTime();
		pendingGameTile = null;
        currentlyAnimatingBump = false;
    }

	
	private void ShowCubeCollectionFeedback()
	{
	}
	
	/// <summary>
	/// Accepts only an orthogonal neighbour without a blocker or static item. It measures from the
	/// pending cube when usePending is set, otherwise from the pick. Coordinates are compared by
	/// absolute value: a pick at (2,3) accepts (3,3) but rejects the diagonal (3,4) and (4,3).
	/// </summary>
	private bool IsSwapTargetValid(GameTile<Transform> pGameTile, bool usePending = false)
	{
		GameTile<Transform> pickedTile = usePending ? pendingGameTile : gameScene.PickedGameTile;
		
		if (pGameTile == null || pickedTile == null)
		{
			return false;
		}
		
		if (pGameTile == pickedTile)
		{
			return false;
		}
		
		if (DiggyCubesGameScene.GetBlockerFromGameTile(pGameTile) != null)
		{
			return false;
		}
		
		if (IsCubeAStaticItem(pGameTile) == true)
		{
			return false;
		}
		
		if (Mathf.Abs(Mathf.Abs(pickedTile.X)-Mathf.Abs(pGameTile.X)) >= 1)
		{
			if(Mathf.Abs(Mathf.Abs(pickedTile.Y)-Mathf.Abs(pGameTile.Y)) >= 1)
			{
				return false;
			}
		}
		
		if (Mathf.Abs(Mathf.Abs(pickedTile.X)-Mathf.Abs(pGameTile.X)) > 1 || Mathf.Abs(Mathf.Abs(pickedTile.Y)-Mathf.Abs(pGameTile.Y)) > 1)
		{
			return false;
		}
		
		return true;
	}
	
	private bool IsCubeAStaticItem(GameTile<Transform> pGameTile)
	{
		// The cube is cast to DCCube, so any cube on the board must be one.
		Cube pCube = GameScene.GetCubeFromGameTile(pGameTile);
		if (pCube != null && ((DCCube)pCube).IsAnItem && !((DCCube)pCube).AllowSwapAsItem)
		{
			return true;
		}
		
		return false;
	}
}
