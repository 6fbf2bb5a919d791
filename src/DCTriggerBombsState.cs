/*
 * Decides what happens once the player can no longer act: on entry it collects board tiles whose
 * cube carries a non-Normal status and no blocker. On the first entry only, it plays a sound and,
 * if anything is left to trigger, plays a commendation that holds OnUpdate until its completion
 * callback fires. OnUpdate then goes to DetermineRemovables when such tiles exist. Otherwise it
 * asks DCTriggerGachaState whether a power-up can fire and picks TriggerGacha,
 * DetermineRemovables, ConvertMoves or CubeCollectCompensation.
 */
using UnityEngine;
using System.Collections.Generic;

public class DCTriggerBombsState : DCBaseState
{
	private bool bombIsTriggeredFromGameEnd;
	private GameTile<Transform>[] bombsInBoard;
	/// <summary>
	/// Starts true and is cleared on the first OnEnter, and no line here sets it back, so the sound
	/// and commendation run once per state object.
	/// </summary>
	private bool firstEnter=true;
	/// <summary>
	/// Gate read by OnUpdate. It is set false when a commendation starts and true by that
	/// commendation's callback, and reset to true on every entry so later entries never wait.
	/// </summary>
	private bool commendationComplete=true;
	
	public DCTriggerBombsState(DiggyCubesFlow flow, DiggyCubesGameScene scene, DiggyCubesFlow.GameState stateId) : base(flow, scene, stateId)
	{
	}
	
	public bool BombIsTriggeredFromGameEnd
	{
		get { return bombIsTriggeredFromGameEnd; }
	}
	public GameTile<Transform>[] BombsInBoard
	{
		get { return bombsInBoard;}
	}

	public bool FirstEnter{
		get{return firstEnter;}
	}
	public override void OnEnter(GameFlow.State fromState)
	{
		base.OnEnter(fromState);
		// Recomputed on each entry because the board changes between visits; GetBombs returns an
		// empty array, not null, when none qualify.
		bombsInBoard=GetBombs();
		commendationComplete = true;
		// Set true on every entry; no line here ever sets it false.
		bombIsTriggeredFromGameEnd=true;
		if(firstEnter){
			DCSoundManager.GetInstance().PlaySfx("Bubbletime",true,0);
			firstEnter =false;
			// The commendation plays if any status cube remains, moves are left, or the power-up
			// last used has its mana requirement met.
			if((bombsInBoard!=null && bombsInBoard.Length>0) || (gameScene!=null && gameScene.GetRemainingMoves() >0) 
				|| (gameScene!=null && gameScene.usedGachaponView != null && gameScene.usedGachaponView.Gachapon.IsManaRequirementMet)){
				commendationComplete = false;
				var val = gameScene.GetRemainingMoves();
				CommendationManager.CommendationType commType = CommendationManager.CommendationType.BubbleTimeCombo;
				if(val<5)
				{
					commType = CommendationManager.CommendationType.BubbleTimeCombo;
				}
				if(gameScene.GetLevelObjectiveType==DiggyCubesGameScene.LevelObjectiveType.Rescue)
				{
					// In Rescue levels the commendation is started from the lantern animation's
					// callback, so it plays only after that animation ends.
					gameScene.UGuiHUD.RescueLanternUi.AnimateFreedom
						(
							()=>{
						gameScene.CommendationMngr.PlayCommendation(commType,null,
							()=>{
								commendationComplete = true;
							},
							null);}
					);
				}
				else
				{
					gameScene.CommendationMngr.PlayCommendation(commType,null,
						()=>{
							commendationComplete = true;
						},
						null);
				}
			}
		}
	}

	public override GameFlow.State OnUpdate()
	{
		if(!commendationComplete){
			return GetGameFlow().CurrentState;
		}
		if(bombsInBoard != null && bombsInBoard.Length > 0) {
			return GetGameFlow().GetState(DiggyCubesFlow.GameState.DetermineRemovables);
		}
		else{
			// The cast requires the TriggerGacha base state to be a DCTriggerGachaState.
			// CheckIfHasPUBForTrigger evaluates readiness only on its first call.
			DCTriggerGachaState gachaBase = (DCTriggerGachaState)GetGameFlow().GetBaseState(DiggyCubesFlow.GameState.TriggerGacha);
			gachaBase.CheckIfHasPUBForTrigger();
			// With charged bombs enabled, the first view whose gachapon has its mana met, a target
			// type other than None and an action other than ForceShuffle sends the flow to
			// TriggerGacha. If no view qualifies, the flow goes to DetermineRemovables.
			if (gameScene.DCLevelDataProperty.isChargedBombEnabled && gachaBase.HasPUBForTrigger ) 
			{
				for(int i=0;i<gameScene.UGuiHUD.GachaponViewCount();i++)
				{
					if (gameScene.UGuiHUD.GetGachaponView(i).Gachapon != null
					    && gameScene.UGuiHUD.GetGachaponView(i).Gachapon.IsManaRequirementMet) 
					{
						if(gameScene.UGuiHUD.GetGachaponView(i).Gachapon.GetCurrentTargetType() != GachaponTargetType.None
						   && gameScene.UGuiHUD.GetGachaponView(i).Gachapon.GachaponActionProperty != GachaponAction.ForceShuffle ) 
						{
							return GetGameFlow().GetState(DiggyCubesFlow.GameState.TriggerGacha);	
						}			
					}	
				}
				return GetGameFlow().GetState(DiggyCubesFlow.GameState.DetermineRemovables);
			}else if(!gachaBase.HasPUBForTrigger)
			{
				if (gameScene.DCLevelDataProperty.isAreaBombEnabled) {
					return GetGameFlow().GetState(DiggyCubesFlow.GameState.ConvertMoves);
				}else {
					return GetGameFlow().GetState(DiggyCubesFlow.GameState.CubeCollectCompensation);
				}
			}else{
				return GetGameFlow().GetState(DiggyCubesFlow.GameState.DetermineRemovables);
			}
		}
	}
	
	public override void Dispose()
	{
		bombsInBoard = null;
		base.Dispose();
	}
	
	/// <summary>
	/// Scans the board row by row and keeps each tile holding a DCCube whose status is not Normal
	/// and which has no blocker on it.
	/// </summary>
	private GameTile<Transform>[] GetBombs()
	{
		List<GameTile<Transform>> allBombs = new List<GameTile<Transform>>();
		DCGameBoard<Transform> gameBoard = gameScene.DCGameBoardProperty;

		foreach(GameTile<Transform> gameTile in gameBoard.AllTilesByRow())
		{
			DCCube dcCube = GameScene.GetCubeFromGameTile(gameTile) as DCCube;
			if ((dcCube != null) 
			    && (DiggyCubesGameScene.GetBlockerFromGameTile(gameTile) == null)
			    && (dcCube.CubeStatusProperty != CubeStatus.Normal)) {
				allBombs.Add(gameTile);
			}
		}
		
		return allBombs.ToArray();
	}
}
