/*
 * Reverses a rejected swap by swapping the picked and target tiles back with a sound, then waits
 * until no cube moves before returning to input.
 */
using UnityEngine;
public class DCUndoSwapState : DCBaseState
{
	public DCUndoSwapState(DiggyCubesFlow flow, DiggyCubesGameScene scene, DiggyCubesFlow.GameState stateId) : base(flow, scene, stateId)
	{
	}

	public override void OnEnter(GameFlow.State fromState)
	{
		base.OnEnter(fromState);
		
		// Both tiles must be set; otherwise nothing is swapped and the state only waits.
		bool setNextSwapTile = gameScene.TileToSwap != null && gameScene.PickedGameTile != null;

		if(setNextSwapTile)
		{
			gameScene.SwapCubes(gameScene.PickedGameTile, gameScene.TileToSwap);
			DCSoundManager.GetInstance().PlaySfx("CubeSwapInvalid",true,0);
		}
	}
	
	public override GameFlow.State OnUpdate()
	{
		if (gameScene.CheckIfCubesAreMoving())
		{
			return GetGameFlow().CurrentState;
		}
		return GetGameFlow().GetState(DiggyCubesFlow.GameState.WaitForUserInput);
	}
}
