/*
 * Drops cubes into gaps and spawns new ones at the top, repeated every frame until nothing is
 * moving, then sends the board to DetermineRemovables. Each update runs ApplyGravity, which moves
 * falling cubes through moveTileCallback and asks the board to fill empty tiles using the
 * tile-test callbacks defined here. Once the board is still, objective items standing over a
 * whirlpool are animated away. While any are found the state stays for another round; otherwise
 * the bump sound plays and play moves on.
 */
using System.Collections.Generic;
using Holoville.HOTween;
using UnityEngine;

public class DCSpawnCubesState : DCBaseState
{
	/// <summary>
	/// Passed to every fall, spawn and whirlpool animation started here.
	/// </summary>
	public const float CUBE_GRAVITY_SPEED = 0.3f;
	private bool isBombCreated;

	public DCSpawnCubesState(DiggyCubesFlow flow, DiggyCubesGameScene scene, DiggyCubesFlow.GameState stateId) : base(flow, scene, stateId)
	 { }

	public override void OnEnter(GameFlow.State fromState)
	{
		isBombCreated = false;
	}

	public override GameFlow.State OnUpdate() 
	{
		ApplyGravity();
		
		if(!gameScene.CheckIfCubesAreMoving()) 
		{ 
			if(checkItemCubes())
			{
				return GetGameFlow().CurrentState;
			}
			DCSoundManager.GetInstance().PlaySfx("CubeBump");
			return GetGameFlow().GetState(DiggyCubesFlow.GameState.DetermineRemovables);
		}
		else
		{
			return GetGameFlow().CurrentState;
		}
	}
	
	public override void OnExit()
	{

	}

	private bool checkItemCubes() 
	{
		var didCollectionAnimate = false;

		foreach(var gameTile in gameScene.DCGameBoardProperty.AllTilesByRowFromBottom()) 
		{
			if(CheckForWhirlpoolItem(gameTile))
			{
				didCollectionAnimate = true;
			}
		}

		return didCollectionAnimate;

	}

	/// <summary>
	/// Falling runs before filling, so the fill sees the gaps left after cubes have moved down.
	/// Returns false only when UpdateDCCubesFall moved nothing yet cubes are still moving
	/// afterwards.
	/// </summary>
	private bool ApplyGravity()
	{
		var anyMove = gameScene.CheckIfCubesAreMoving();

		anyMove = gameScene.UpdateDCCubesFall(moveTileCallback);

		gameScene.DCGameBoardProperty.FillBoardWithNewCubes(spawnNewCubesCallback, 
		                                                  canHoldCubeInTileCallback, 
		                                                  isEmptyTileCallback, 
		                                                  isBlockedTileCallback, 
		                                                  isPassThroughTileCallback,
		                                                  getTileFeatureCallback);

		if(!anyMove && gameScene.CheckIfCubesAreMoving()) 
		{
			return false;
		}
		else 
		{
			return true;
		}
	}
	
	/// <summary>
	/// Spawns one cube per tile in reversed list order, calling GetRandomCubeType(false) while the
	/// TriggerBombs state says its bomb came from game end and GetRandomCubeType(true) otherwise.
	/// Each cube starts at x equal to the tile column and y from GetDropHeightForRow. A type
	/// outside the prefab array is logged and replaced by prefab 0.
	/// </summary>
	private void spawnNewCubesCallback(List<GameTile<UnityEngine.Transform>> tiles) 
	{
		var myState = GetGameFlow().GetBaseState(DiggyCubesFlow.GameState.TriggerBombs) as DCTriggerBombsState;

		int randomOffset = 0;

		tiles.Reverse();

		foreach(var tile in tiles)	
		{
			int x = (int)tile.X;

			int cubeType = -1;

			if(myState.BombIsTriggeredFromGameEnd)
			{
				cubeType = gameScene.GetRandomCubeType(false);
			}
			else
			{
				cubeType = gameScene.GetRandomCubeType(true);
			}

			randomOffset++;

			float yOffset = GetDropHeightForRow(x);
			
			var position = new Vector3(x, yOffset, 1f);
			
			{
				if(cubeType < 0 || cubeType >= gameScene.cubePrefabs.Length) 
				{ 
					Debug.LogError("Spawn cube index out of bounds at: " + cubeType + ". Don't really know why. Go blame Morgan. His code sucks. Anyway, I set it to 0. You're welcome."); 
					cubeType = 0;  // this is automatically corrected
				}				


				gameScene.spawnCube(gameScene.cubePrefabs[cubeType], tile, position, true, CUBE_GRAVITY_SPEED, 0f);
						
			}
		}

	}

	/// <summary>
	/// Ignores x and always returns 2, so every column spawns from the same height.
	/// </summary>
	public static float GetDropHeightForRow(int x)
	{
		return 2.0f;
	}
	
	/// <summary>
	/// Cubes may rest only on tiles that are neither blocked nor blank.
	/// </summary>
	private bool canHoldCubeInTileCallback(GameTile<UnityEngine.Transform> gameTile) 
	{
		var tile = DiggyCubesGameScene.GetTileFromObject(gameTile.UserData);

		return !tile.IsBlocked && !tile.IsBlank;
	}

	private bool isEmptyTileCallback(GameTile<UnityEngine.Transform> tile) 
	{
		if(!canHoldCubeInTileCallback(tile)) return false;

		var cube = DiggyCubesGameScene.GetCubeFromGameTile(tile) as DCCube;

		if(cube == null)
		{
			return true;
		}

		return false;
	}
	
	/// <summary>
	/// True when the tile itself is blocked, when a stationary blocker sits on it, or when any
	/// non-blocker cube is there; a movable blocker does not count.
	/// </summary>
	private bool isBlockedTileCallback(GameTile<UnityEngine.Transform> tile) 
	{
		if(DiggyCubesGameScene.GetTileFromObject(tile.UserData).IsBlocked)
		{
			return true;
		}
		
		//check for a blocking cube
		Cube cube = DiggyCubesGameScene.GetCubeFromGameTile(tile);
		if(cube is Blocker)
		{
			var blocker = (Blocker)cube;
			return blocker.IsStationary;
		}
		else
		{
			return cube != null;
		}
	}
	
	/// <summary>
	/// Blank tiles are reported to the board fill as pass-through.
	/// </summary>
	private bool isPassThroughTileCallback(GameTile<UnityEngine.Transform> gameTile) 
	{
		var tile = DiggyCubesGameScene.GetTileFromObject(gameTile.UserData);

		return tile.IsBlank;
	}
	
	/// <summary>
	/// Builds a flag set of the walls on the tile's four sides from the wall grid, and returns None
	/// for tiles that are not normal. Example: walls on the left and bottom give WallLeft |
	/// WallBottom.
	/// </summary>
	private TileFeature getTileFeatureCallback(GameTile<UnityEngine.Transform> gameTile) 
	{
		var feature = TileFeature.None;

		var tile = DiggyCubesGameScene.GetTileFromObject(gameTile.UserData);

		if (!tile.IsNormal)
			return feature;

		var x = (int)gameTile.X;
		var y = (int)gameTile.Y;
		
		if(gameScene.DCWallGrid.HasWall(Wall.Dir.Left, x, y))
		{
			feature |= TileFeature.WallLeft;
		}
		
		if(gameScene.DCWallGrid.HasWall(Wall.Dir.Right, x, y))
		{
			feature |= TileFeature.WallRight;
		}
		
		if(gameScene.DCWallGrid.HasWall(Wall.Dir.Top, x, y))
		{
			feature |= TileFeature.WallTop;
		}
		
		if(gameScene.DCWallGrid.HasWall(Wall.Dir.Bottom, x, y))
		{
			feature |= TileFeature.WallBottom;
		}
		
		return feature;
	}
	
	/// <summary>
	/// Returns false without changes if the cube is already animating. Otherwise both tiles' cube
	/// layers are updated at once, so the board contents change immediately while the animation
	/// plays.
	/// </summary>
	private bool moveTileCallback(GameTile<UnityEngine.Transform> gameTile, bool portalWarp) 
	{
		var tile = DiggyCubesGameScene.GetTileFromObject(gameTile.UserData);

		var cubeTransform = tile.GetObject(DiggyCubesGameScene.LAYER_CUBE);

		var cube = (DCCube)DiggyCubesGameScene.GetCubeFromObject(cubeTransform);
		
		if(cube.IsMoving) return false;
		
		var targetX = (int)gameTile.TargetX;
		var targetY = (int)gameTile.TargetY;

		float gravitySpeed = CUBE_GRAVITY_SPEED;
		
		var targetGameTile	= gameScene.DCGameBoardProperty[targetX, targetY];
		var targetTile		= DiggyCubesGameScene.GetTileFromObject(targetGameTile.UserData);

		cube.AnimateTranslationTo((float)targetX, -targetY, gravitySpeed, EaseType.EaseOutQuad, 0f);
		tile.SetObject(null, DiggyCubesGameScene.LAYER_CUBE);
		targetTile.SetObject(cubeTransform, DiggyCubesGameScene.LAYER_CUBE);
		
		return true;
	}

	/// <summary>
	/// Only objective items whose target tile is a whirlpool are handled here. The collection is
	/// tracked first, then the cube slides to the target with AnimateWhirlpoolItem passed as the
	/// callback.
	/// </summary>
	private bool CheckForWhirlpoolItem(GameTile<UnityEngine.Transform> gameTile) 
	{
		// get cube from game tile
		var cubeApple 	= DiggyCubesGameScene.GetCubeFromGameTile(gameTile);

		if(cubeApple == null) return false;
		
		var cube 		= (DCCube)cubeApple; // Cube

		var targetX 	= (int)gameTile.TargetX;
		var targetY 	= (int)gameTile.TargetY;
		
		var targetGameTile	= gameScene.DCGameBoardProperty[targetX, targetY];
		var targetTile		= (DCTile)DiggyCubesGameScene.GetTileFromObject(targetGameTile.UserData);

		if(cube.IsAnItem && gameScene.CollectibleHelper.IsCubeAnObjective(cube) && targetTile.isWhirlpool)
		{
			gameScene.CollectibleHelper.TrackCollectionOfTileWithCube(cube);

			cube.AnimateTranslationTo(targetX, -targetY, CUBE_GRAVITY_SPEED, EaseType.EaseOutQuad, 0f, AnimateWhirlpoolItem,targetGameTile, targetTile);

			return true;
		}

		return false;
	}

	/// <summary>
	/// The first TriggerKill callback plays the sound and clears the tile only if it still holds
	/// this cube, since another cube may have taken the slot. The second despawns the cube,
	/// refreshes the HUD objectives and renames the cube before playing HUD particles under that
	/// name.
	/// </summary>
	private void AnimateWhirlpoolItem(GameTile<Transform> gameTile, Tile tile, DCCube cube)
	{

		cube.TriggerKill(true,() => 
			                 {

			DCSoundManager.GetInstance().PlaySfx("ItemWhirlpool");

			if(tile.GetObject(DiggyCubesGameScene.LAYER_CUBE) == cube.transform)
				tile.SetObject(null, DiggyCubesGameScene.LAYER_CUBE);
		},
		() => 
			  {
			gameScene.DespawnCube(cube.transform, tile, DiggyCubesGameScene.LAYER_CUBE);

			// update crazy string counters for the object counter
			gameScene		.UGuiHUD.UpdateObjectives();
			// Example: a cube of Type 3 is named "Cube 3".
			cube.name = "Cube " + cube.Type;

			// need to update particles after updating crazy string names

			gameScene.UGuiHUD.PlayParticlesAtHudObjective(cube.name);
		});


	}


}
