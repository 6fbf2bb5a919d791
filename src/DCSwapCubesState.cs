/// <summary>
/// Determines, does swap and checks if the cubes should swap back...
/// </summary>
public class DCSwapCubesState : DCBaseState
{
	public DCSwapCubesState(DiggyCubesFlow flow, DiggyCubesGameScene scene, DiggyCubesFlow.GameState stateId) : base(flow, scene, stateId)
	{ }


	public override void OnEnter(GameFlow.State fromState)
	{
		base.OnEnter(fromState);

		// Swaps only when both a picked tile and a swap target are set; otherwise the state just
		// waits for motion to stop.
		bool hasSwapCubes = gameScene.TileToSwap != null && gameScene.PickedGameTile != null;

		if(hasSwapCubes)
		{
			DCSoundManager.GetInstance().PlaySfx("CubeSwap");
			gameScene.SwapCubes(gameScene.PickedGameTile, gameScene.TileToSwap);

			// After the swap the two references are exchanged: the picked tile becomes the former
			// swap target and TileToSwap becomes the former picked tile, so each reference follows
			// its cube to its new tile.
			var placeholder = gameScene.PickedGameTile;
				
			gameScene.SetPickedTile((int)gameScene.TileToSwap.X, (int)gameScene.TileToSwap.Y);

			gameScene.TileToSwap = placeholder;

		}
	}

	public override GameFlow.State OnUpdate()
	{
		var isCubesMoving = gameScene.CheckIfCubesAreMoving();

		if (isCubesMoving)
		{
			return GetGameFlow().CurrentState;
		}
		else
		{
			return GetGameFlow().GetState(DiggyCubesFlow.GameState.DetermineRemovables);
		}
	}
}
