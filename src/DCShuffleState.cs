/*
 * Rearranges cubes when the board runs out of moves, or rearranges only a target area when entered
 * from GachaExecuteAction. A full shuffle first shows the no-valid-moves popup and starts from its
 * callback. It retries up to 20 times to reach a board with valid moves and no ready matches, and
 * if that fails it replaces plain cubes through KillAllTheFishesHahaha. The board calls
 * shuffleCube per tile with its target already set, and shufflingCubes remembers cubes displaced
 * from targets. OnUpdate waits for moving cubes and the popup, then picks DetermineRemovables or
 * WaitForUserInput from the flags.
 */
using System.Collections.Generic;
using Holoville.HOTween;
using UnityEngine;

public class DCShuffleState : DCBaseState
{
	private bool isShowingPopup;
	private bool fromTriggerExecute;
	private bool fromAreaShuffle;
	/// <summary>
	/// Indexed [y, x]; holds the cube that sat on a target tile before another cube was moved onto
	/// it, so a later shuffleCube starting from that tile still finds it.
	/// </summary>
	private Transform[,] shufflingCubes;
	
	/// <summary>
	/// allTheFishiesWereKilled marks a full replacement; fishKillAnimIsComplete is set when any
	/// shrink tween finishes, and OnUpdate needs both before returning to WaitForUserInput.
	/// </summary>
	private bool allTheFishiesWereKilled;
	private bool fishKillAnimIsComplete;
	
	public DCShuffleState(DiggyCubesFlow flow, DiggyCubesGameScene scene, DiggyCubesFlow.GameState stateId) : base(flow,scene,stateId)
	{ }

	
	public override void OnEnter(GameFlow.State fromState)
	{
		base.OnEnter( fromState );
		if( !DiggyCubesGameScene.DISABLE_LOGS )
			UnityEngine.Debug.Log("SHUFFLING BOARD");

		fromTriggerExecute = fromState.Id == (int)DiggyCubesFlow.GameState.GachaExecuteAction;
		allTheFishiesWereKilled = false;
		fishKillAnimIsComplete = false;
		fromAreaShuffle = false;

		// An area shuffle skips the popup. With a null target list nothing moves, and OnUpdate
		// still leaves for DetermineRemovables because no kill flag is set.
		if( fromState.Id == (int)DiggyCubesFlow.GameState.GachaExecuteAction ) // just an automatic shuffle
		{
			List<GameTile<UnityEngine.Transform>> targetList = gameScene.usedGachaponView.Gachapon.targets;
			gameScene.usedGachaponView.RemoveAllHighlights();
			ShuffleArea(targetList);
			return;
		}
		else // pops up alert window on first shuffled
		{
			isShowingPopup = true;
			// isShowingPopup holds OnUpdate in this state until the popup calls BeginShuffle.
			gameScene.UGuiHUD.ShowNoValidMoves(BeginShuffle);
			return;
		}

	}

	private void BeginShuffle()
	{
		isShowingPopup = false;
		
		// When the scene flag takeMeToShufflePleaseJM is set, plain cubes are replaced instead of
		// shuffled; the flag is then cleared so the next shuffle runs normally.
		if(gameScene.takeMeToShufflePleaseJM)
		{
			KillAllTheFishesHahaha();
			gameScene.takeMeToShufflePleaseJM = false;
		}
		else
		{
			shuffleBoard();
			if( gameScene.StandAlone  )
			{
				gameScene.DCGameStats.TrackShuffle();
			}
		}
	}

	public override GameFlow.State OnUpdate()
	{
		DiggyCubesGameScene scene = DiggyCubesGameScene.Instance;
		scene.ManaCollectionCounter = scene.ManaCollectionCounter;
		if (gameScene.CheckIfCubesAreMoving() || isShowingPopup)
		{
			return GetGameFlow().CurrentState;
		}
		else
		{
			if( fromAreaShuffle )
			{
				fromAreaShuffle = false;
				return GetGameFlow().GetState(DiggyCubesFlow.GameState.DetermineRemovables);
			}
			if (allTheFishiesWereKilled && fishKillAnimIsComplete)
			{
				return GetGameFlow().GetState(DiggyCubesFlow.GameState.WaitForUserInput);
			}
			else if( !allTheFishiesWereKilled )
			{
				return GetGameFlow().GetState(DiggyCubesFlow.GameState.DetermineRemovables);
			}
			else
			{
				return GetGameFlow().CurrentState;
			}
		}
	}
	
	public override void OnExit()
	{
	}
	
	protected void shuffleBoard() 
	{
		// Each attempt clears old targets, stops moving cubes, shuffles, and checks combinations
		// on both sides of FindValidMoves; it returns early only when the board has a valid move
		// and no ready match.
		for(int attempt = 0; attempt < 20; attempt++)
		{
			foreach(var gameTile in gameScene.DCGameBoardProperty.AllTilesByRow())
			{
				gameTile.ClearTarget();
				var cube = DiggyCubesGameScene.GetCubeFromGameTile(gameTile);

				if (cube && cube.IsMoving) {
					cube.ResetMovement();
				}
			}

			shufflingCubes = new Transform[gameScene.BoardHeight, gameScene.BoardWidth];

			gameScene.DCGameBoardProperty.ShuffleBoard(hasMovableCubeCallback, shuffleCube);

			gameScene.DCCombinationManagerProperty.CheckForCombinations();
			gameScene.FindValidMoves();
			gameScene.DCCombinationManagerProperty.CheckForCombinations();

			var newMatchList = gameScene.DCCombinationManagerProperty.GetAllMatchesAsClusterMatch();

			if(gameScene.HasValidMoves && newMatchList.Count == 0) return;
		}
		
		// Reached after 20 failed attempts.
		KillAllTheFishesHahaha();
	}


	private void ShuffleArea(List<GameTile<UnityEngine.Transform>> targetArea)
	{
		if( targetArea == null )
			return;
		fromAreaShuffle = true;

		foreach(var gameTile in gameScene.DCGameBoardProperty.AllTilesByRow())
		{
			gameTile.ClearTarget();
			var cube = DiggyCubesGameScene.GetCubeFromGameTile(gameTile);
			
			if (cube && cube.IsMoving) {
				cube.ResetMovement();
			}
		}
		shufflingCubes = new Transform[gameScene.BoardHeight, gameScene.BoardWidth];
		gameScene.DCGameBoardProperty.ShuffleBoardTargets(hasMovableCubeOrTrashCallback, shuffleCube, targetArea);
	}
	
	
	
	/// <summary>
	/// Skips tiles that are not normal, and skips items. Every other cube has its tweens stopped
	/// and shrinks to zero scale over 0.5 seconds; it is then killed and replaced by a new cube on
	/// the same tile. allTheFishiesWereKilled is set right away, while fishKillAnimIsComplete waits
	/// for a tween to finish.
	/// </summary>
	public void KillAllTheFishesHahaha()
	{


		foreach(var gameTile in gameScene.DCGameBoardProperty.AllTilesByRow())
		{
			var DCTile = DiggyCubesGameScene.GetTileFromObject(gameTile.UserData) as DCTile;
			
			// don't replace cubes in blank or blocked tiles
			if(!DCTile.IsNormal) continue;
			
			var dcCube = DiggyCubesGameScene.GetCubeFromGameTile(gameTile) as DCCube;
			
			if(dcCube == null || (dcCube != null && dcCube.IsAnItem)) continue; // ignore items
			
			dcCube.ResetMovement();
			
			foreach(var tweener in HOTween.GetTweenersByTarget(dcCube.transform, true))
			{
				if(tweener != null)
					tweener.Kill();
			}
			
			var tpFish = new TweenParms()
				.Prop("localScale", Vector3.zero)
					.Ease(EaseType.EaseInOutQuad)
					.OnComplete(() =>
					{
						dcCube.TriggerKill(false, null,() =>
						                   {
							gameScene.ReplaceCube(dcCube.transform, DCTile, DiggyCubesGameScene.LAYER_CUBE);
							});

						fishKillAnimIsComplete = true;

						
					});
			
			HOTween.To(dcCube.transform, 0.5f, tpFish);
			
		}
		
		allTheFishiesWereKilled = true;
		
		gameScene.movingCubesCounter = 0;
		
	}
	
	/// <summary>
	/// Moves the cube from (X,Y) to (TargetX,TargetY), parking the target tile's cube in
	/// shufflingCubes first. Example: A at (0,0) targets (1,0) and B at (1,0) targets (0,0). The
	/// first call parks B, puts A on (1,0) and clears (0,0). The second call finds B parked for its
	/// start tile, moves it to (0,0), and leaves A on (1,0) because that start tile had a parked
	/// cube.
	/// </summary>
	private void shuffleCube(GameTile<UnityEngine.Transform> gameTile) 
	{
		var startX = (int)gameTile.X;
		var startY = (int)gameTile.Y;
		var targetX = (int)gameTile.TargetX;
		var targetY = (int)gameTile.TargetY;
		
		var originalTile		= gameScene.DCGameBoardProperty[startX, startY];
		var originalTile_MB		= DiggyCubesGameScene.GetTileFromObject(originalTile.UserData);
		
		var targetTile			= gameScene.DCGameBoardProperty[targetX, targetY];
		var targetTile_MB		= DiggyCubesGameScene.GetTileFromObject(gameScene.DCGameBoardProperty[targetX, targetY].UserData);
		var originalTargetData	= targetTile_MB.GetObject(DiggyCubesGameScene.LAYER_CUBE);
		
		shufflingCubes[targetY, targetX] = originalTargetData;
		
		targetTile_MB.SetObject(null, DiggyCubesGameScene.LAYER_CUBE);
		
		var shuffledCube = shufflingCubes[startY, startX] ?? originalTile_MB.GetObject(DiggyCubesGameScene.LAYER_CUBE);
		
		var targetCube = DiggyCubesGameScene.GetCubeFromObject(shuffledCube);
		
		moveCubeForShuffle(targetCube, (int)gameTile.TargetX, (int)gameTile.TargetY);
		
		
		targetTile_MB.SetObject(shuffledCube, DiggyCubesGameScene.LAYER_CUBE);
		
		if(shufflingCubes[startY, startX] == null) 
		{
			// only remove the cube from the original tile if it's not one that's being shuffled
			originalTile_MB.SetObject(null, DiggyCubesGameScene.LAYER_CUBE);
		}
	}

	
	protected void moveCubeForShuffle(Cube cube, int targetX, int targetY) 
	{
		var dcCube = cube as DCCube;
		
		// Board row Y maps to world position -Y.
		dcCube.AnimateTranslationTo(targetX, -targetY, 1f, EaseType.EaseOutQuad, 0f);
	}
	
	/// <summary>
	/// A tile qualifies for a full shuffle when it is normal and holds a non-item cube that is not
	/// a stationary blocker, with no blocker over it.
	/// </summary>
	private bool hasMovableCubeCallback(GameTile<UnityEngine.Transform> tile) 
	{ 
		if(!gameScene.IsTileNormal(tile)) return false;

		var cube = DiggyCubesGameScene.GetCubeFromGameTile(tile);

		if(cube == null) return false;

		// Ignore Item...

		if(((DCCube)cube).IsAnItem) 
			return false;

		// allows pass through of blockers
		if(cube is Blocker)
		{
			var blocker = (Blocker) cube;
			
			if(blocker.IsStationary)
				return false;
		}

		var blockerAtTile = DiggyCubesGameScene.GetBlockerFromGameTile(tile);

		return blockerAtTile == null;
	}
	
	/// <summary>
	/// Same test as hasMovableCubeCallback, except that items are allowed, so area shuffles move
	/// them too.
	/// </summary>
	private bool hasMovableCubeOrTrashCallback(GameTile<UnityEngine.Transform> tile) 
	{ 

		if(!gameScene.IsTileNormal(tile)) return false;
		
		var cube = DiggyCubesGameScene.GetCubeFromGameTile(tile);

		if(cube == null) return false; 
		
		// allows pass through of blockers
		if(cube is Blocker)
		{
			var blocker = (Blocker) cube;
			
			if(blocker.IsStationary)
				return false;
		}

		var blockerAtTile = DiggyCubesGameScene.GetBlockerFromGameTile(tile);

		return blockerAtTile == null;
	}
}
