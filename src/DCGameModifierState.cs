/*
 * Runs board modifiers between turns before control returns to the player. Once the board has been
 * set up, entry may push cubes and blockers one step along ocean-current tiles every
 * turnsPerMovement turns. OnUpdate waits for moving cubes and any growing blocker, then lets one
 * multiplying blocker spread. It may next send the flow to the briefing, or to DetermineRemovables
 * after a current move. Otherwise it resets its per-cycle flags and goes back to waiting for
 * input, clearing the load state's isFromInitialization flag.
 */
using UnityEngine;
using Holoville.HOTween;
using System.Collections.Generic;

public class DCGameModifierState : DCBaseState
{
    DCLoadBoardState loadBoard;
    DCBriefingState briefingState;
    DCWaitForInputState inputState;

    /// <summary>
    /// Set to 1 while a spread blocker grows in, and back to 0 by the tween's OnComplete. While it
    /// is above zero, OnUpdate stays in this state and no new spread starts.
    /// </summary>
    int multiplyingTileCount;

    /// <summary>
    /// Every ocean-current tile on the board, gathered on the first move and reused for later
    /// moves.
    /// </summary>
    List<BCOceanCurrentTile> currentTiles;
    /// <summary>
    /// Indexed [row, column]. Holds the object that sat on a destination tile when another object
    /// moved onto it, so that tile's own move later in the same pass takes the displaced object
    /// instead of the newcomer.
    /// </summary>
    Transform[,] movingCubes;
    Transform[,] movingBlockers;
    bool didCubesMoveFromCurrent;
    /// <summary>
    /// Stays true through the trip to DetermineRemovables and back, so re-entry does not move the
    /// current again. It is cleared only on the way to WaitForUserInput.
    /// </summary>
    bool alreadyMoved;
    bool checkedMultiplyingObjects;

    /// <summary>
    /// Instance IDs of objects already moved in the current pass, so no cube or blocker travels two
    /// steps in one move.
    /// </summary>
    HashSet<int> movedSet;

    public DCGameModifierState(DiggyCubesFlow flow, DiggyCubesGameScene scene, DiggyCubesFlow.GameState stateId) : base(flow, scene, stateId) 
    { }

    public override void OnEnter(GameFlow.State fromState)
    {
        base.OnEnter(fromState);
        checkedMultiplyingObjects = false;
        if (briefingState == null)
        {
            briefingState = (DCBriefingState)this.GetGameFlow().GetBaseState((int)DiggyCubesFlow.GameState.Briefing);
        }
        if (inputState == null)
        {
            inputState = (DCWaitForInputState)this.GetGameFlow().GetBaseState((int)DiggyCubesFlow.GameState.WaitForUserInput);
        }
        if (loadBoard == null)
        {
            loadBoard = (DCLoadBoardState)this.GetGameFlow().GetBaseState((int)DiggyCubesFlow.GameState.LoadBoard);
        }

        // Currents move only after setup (isFromInitialization false), when the level gives a
        // positive interval, and only once per cycle.
        if (!loadBoard.isFromInitialization && gameScene.DCLevelDataProperty.turnsPerMovement > 0 && !alreadyMoved)
        {
            didCubesMoveFromCurrent = false;
            alreadyMoved = true;
            MoveCubesFromCurrent();
        }


    }

    public override GameFlow.State OnUpdate()
    {
        if (gameScene.CheckIfCubesAreMoving() || multiplyingTileCount > 0)
        {
            return GetGameFlow().CurrentState;
        }

        if (!loadBoard.isFromInitialization)
        {
            if(!didCubesMoveFromCurrent || (didCubesMoveFromCurrent && !gameScene.CheckIfCubesAreMoving()))
            {
                // The spread attempt runs once per entry. The flow then stays one more update,
                // where the wait above holds for any blocker that is growing in.
                if (!checkedMultiplyingObjects)
                {
                    checkedMultiplyingObjects = true;
                    CheckForMultiplyingTile();
                    return GetGameFlow().CurrentState;
                }
            }
        }

        // The briefing is offered only while it has not been shown. It goes when the level has no
        // tutorial, or its tutorial failed or is already complete. Failing those, it goes when no
        // tutorial is active and the input state has a tutorial.
        if (briefingState != null && !briefingState.WasDisplayed && inputState != null)
        {
            bool simpleCheck = TutorialPool.Instance.GetLevelTutorial(PlayerProfile.GetInstance().SelectedLevel.ToString()) == null;
            if (!simpleCheck)
            {
                simpleCheck = DiggyCubesGameScene.Instance.TutorialFailedCondition
                           || PlayerProfile.GetInstance().IsTutorialComplete("Level_" + PlayerProfile.GetInstance().SelectedLevel);
            }
            bool boolCheck = !TutorialSystem.Instance.HasActiveTutorial
                        && inputState.HasTutorial;

            if (simpleCheck || (boolCheck && !simpleCheck))
            {
                return GetGameFlow().GetState(DiggyCubesFlow.GameState.Briefing);
            }
        }

			if (didCubesMoveFromCurrent)
			{
			    didCubesMoveFromCurrent = false;
			    return GetGameFlow().GetState(DiggyCubesFlow.GameState.DetermineRemovables);
            }

		// End of the cycle: flags reset for the next turn, and clearing isFromInitialization lets
		// later visits run currents and spreads.
		alreadyMoved = false;
		checkedMultiplyingObjects = false;
		loadBoard.isFromInitialization = false;
        return GetGameFlow().GetState(DiggyCubesFlow.GameState.WaitForUserInput);
    }

    public override void OnExit()
    {
        base.OnExit();
        if (movedSet != null)
        {
            movedSet.Clear();
            movedSet = null;
        }
    }

    /// <summary>
    /// Spreads at most one multiplying blocker onto a neighbouring tile and returns whether it did.
    /// Nothing happens when a multiplying blocker was broken since the last call, when the board
    /// has none, or while a spread is growing. The broken flag is cleared on every call.
    /// </summary>
    bool CheckForMultiplyingTile()
    {
        if (DCBlocker.isAMultiplyingBlockerBroken || !gameScene.HasMultiplyingBlocker() || multiplyingTileCount > 0)
        {
            DCBlocker.isAMultiplyingBlockerBroken = false;
            return false;
        }
        DCBlocker.isAMultiplyingBlockerBroken = false;

        List<GameTile<Transform>> multiplyingTiles = new List<GameTile<Transform>>();

        foreach (GameTile<Transform> gameTile in gameScene.DCGameBoardProperty.AllTilesByRow())
        {
            DCBlocker blocker = DiggyCubesGameScene.GetBlockerFromGameTile(gameTile);

            if (blocker != null && blocker.IsMultiplying)
            {
                multiplyingTiles.Add(gameTile);
            }
        }


        if(multiplyingTiles.Count == 0)
        return false;

        // Sources are drawn at random without replacement until one has a free neighbour, so a
        // blocker walled in by others does not stop the rest from spreading.
        while (multiplyingTiles.Count > 0)
        {
            int randomIndex = Random.Range(0, multiplyingTiles.Count);

            GameTile<Transform> gameTile = multiplyingTiles[randomIndex];
            multiplyingTiles.RemoveAt(randomIndex);

             DCBlocker blocker = DiggyCubesGameScene.GetBlockerFromGameTile(gameTile);

             if (blocker == null || blocker.blockerPrefab == null){ 
                 continue;
             }

            List<GameTile<Transform>> nonBlockerAdjacentTiles = new List<GameTile<Transform>>();

            foreach(GameTile<Transform> adjacentTile in gameScene.DCGameBoardProperty.AdjacentTiles((int)gameTile.X, (int)gameTile.Y))
            {
                Cube Tilecube = GameScene.GetCubeFromGameTile(adjacentTile);

                // A neighbour qualifies when it is a normal tile with no blocker and holds a cube
                // that is not an item.
                if (gameScene.IsTileNormal(adjacentTile) &&
                    DiggyCubesGameScene.GetBlockerFromGameTile(adjacentTile) == null &&
                    Tilecube != null &&
                    ((DCCube)Tilecube).IsAnItem == false
                    )
                {
                    nonBlockerAdjacentTiles.Add(adjacentTile);
                }

            }

            if (nonBlockerAdjacentTiles.Count == 0)
            {
                continue;
            }
            else
            {
                // A qualifying neighbour is chosen at random. multiplyingTileCount is set before
                // the spawn, so OnUpdate holds the flow until the grow-in tween completes.
                GameTile<Transform> newGameTile = nonBlockerAdjacentTiles[Random.Range(0, nonBlockerAdjacentTiles.Count)];

                multiplyingTileCount = 1;

                // The copy gets the source tile's coordinates and starts at scale zero. It is
                // registered as a multiplying obstacle and given the same prefab so it can spread
                // in turn, and its objective is tracked with -1.
                Transform transform = gameScene.spawnCage(blocker.blockerPrefab, newGameTile, new Vector3(gameTile.X, gameTile.Y, 0));

                transform.localScale = Vector3.zero;


                gameScene.MultiplyingBlockers.AddObstacle(newGameTile);

                DCBlocker dupeBlocker = transform.GetComponent<DCBlocker>();
                dupeBlocker.blockerPrefab = blocker.blockerPrefab;
                gameScene.DCGameStats.TrackTileObjectives(dupeBlocker.ObjectiveIdProperty.ToString(), -1);
                gameScene.UGuiHUD.UpdateObjectives();

                DCSoundManager.GetInstance().PlaySfx("SlimeSpread",true,0);

                HOTween.To(transform, 1, new TweenParms().
                    Prop("localScale", Vector3.one).
                    Ease(EaseType.EaseOutBack).
                    OnComplete(delegate
                {
                    multiplyingTileCount = 0;

                    dupeBlocker.ThrobMe(2);
                    dupeBlocker = null;
                }));
            

            return true;
            }

        }

        return false;


    }

    void MoveCubesFromCurrent()
    {
        if (didCubesMoveFromCurrent)
        {
            return;
        }

        // Currents move only on turns that are multiples of turnsPerMovement. With 3, turn counts
        // 0, 3 and 6 move, while 4 and 5 do not.
        if (inputState.TurnCount % gameScene.DCLevelDataProperty.turnsPerMovement != 0)
        {
            return;
        }

        if (currentTiles == null)
        {
            currentTiles = new List<BCOceanCurrentTile>();

            gameScene.DCGameBoardProperty.ForEachGameTile(delegate (GameTile<Transform> gameTile) {

                Tile tile = GameScene.GetTileFromObject(gameTile.UserData);
                if (tile != null && tile as BCOceanCurrentTile)
                {
                    BCOceanCurrentTile currentTile = (BCOceanCurrentTile)tile;
                    
                    currentTiles.Add(currentTile);
                }
            });
        }


        if (currentTiles.Count == 0)
        {
            return;
        }

        movedSet = new HashSet<int>();
        movingCubes = new Transform[gameScene.BoardHeight, gameScene.BoardWidth];
        movingBlockers = new Transform[gameScene.BoardHeight, gameScene.BoardWidth];

        // Set before the loop, so the flow passes through DetermineRemovables afterwards even if
        // every tile below is skipped.
        didCubesMoveFromCurrent = true;
        foreach (BCOceanCurrentTile tile in currentTiles)
        {
            GameTile<Transform> nextTile = tile.GetNextTile();

            if (nextTile == null)
            {
                Debug.LogError("Failed to get next tile from current tile " + tile.MyGameTile.X + ", " + tile.MyGameTile.Y);
                continue;
            }

            Tile nextTileReference = GameScene.GetTileFromObject(nextTile.UserData);
            if (nextTileReference == null || nextTileReference as BCOceanCurrentTile == null)
            {
                Debug.LogError("Next tile to current tile " + tile.MyGameTile.X + ", " + tile.MyGameTile.Y + " is not a current tile");
                continue;
            }

            Cube cube = GameScene.GetCubeFromGameTile(tile.MyGameTile);
            if (cube == null)
            {
                Debug.Log("Current tile " + tile.MyGameTile.X + ", " + tile.MyGameTile.Y + " has no cube");
                continue;
            }
            MoveCube(tile.MyGameTile, nextTile);
        }
    }

    /// <summary>
    /// Moves the cube, then the blocker, one tile, parking displaced occupants in the moving grids.
    /// Trace A→B, then B→C: A's cube goes to B, B's old cube is parked at B, and A is cleared. B's
    /// move then takes the parked cube to C and leaves B holding A's cube. In the reverse order, B
    /// empties first and A's cube fills it.
    /// </summary>
    void MoveCube(GameTile<Transform> from, GameTile<Transform> to)
    {
        int x1 = (int)from.X;
        int y1 = (int)from.Y;

        int x2 = (int)to.X;
        int y2 = (int)to.Y;

        Tile fromTile = GameScene.GetTileFromObject(gameScene.DCGameBoardProperty[x1, y1].UserData);
        Tile toTile = GameScene.GetTileFromObject(gameScene.DCGameBoardProperty[x2, y2].UserData);

        Transform cubeObject = movingCubes[y1, x1] ?? fromTile.GetObject((int)DiggyCubesGameScene.TileObject.CUBE);

        if (cubeObject != null && !movedSet.Contains(cubeObject.GetInstanceID()))
        {
            movedSet.Add(cubeObject.GetInstanceID());
            Transform toCube = toTile.GetObject((int)DiggyCubesGameScene.TileObject.CUBE);
            movingCubes[y2, x2] = toCube;
            toTile.SetObject(null, (int)DiggyCubesGameScene.TileObject.CUBE);

            Cube cube = GameScene.GetCubeFromObject(cubeObject);
            ((DCCube)cube).AnimateTranslationTo(x2, -y2, 1, EaseType.EaseOutQuad);

            toTile.SetObject(cubeObject, (int)DiggyCubesGameScene.TileObject.CUBE);

            // The source tile is cleared only when nothing was parked for it; a parked entry means
            // another object has already moved onto it.
            if (movingCubes[y1, x1] == null)
            {
                fromTile.SetObject(null, (int)DiggyCubesGameScene.TileObject.CUBE);
            }
        }

        Transform blockerObject = movingBlockers[y1, x1] ?? fromTile.GetObject((int)DiggyCubesGameScene.TileObject.BLOCKER);

        if (blockerObject != null && !movedSet.Contains(blockerObject.GetInstanceID()))
        {
            movedSet.Add(blockerObject.GetInstanceID());

            Transform toBlocker = toTile.GetObject((int)DiggyCubesGameScene.TileObject.BLOCKER);
            movingBlockers[y2, x2] = toBlocker;
            toTile.SetObject(null, (int)DiggyCubesGameScene.TileObject.BLOCKER);

            if (blockerObject != null)
            {
                Cube blockerCube = GameScene.GetCubeFromObject(blockerObject);
                if (blockerCube != null && blockerCube is DCBlocker)
                {
                    DCBlocker blocker = (DCBlocker)blockerCube;
                    blocker.AnimateTranslationTo(x2, -y2, 1, EaseType.EaseOutQuad);

                    toTile.SetObject(blockerObject, (int)DiggyCubesGameScene.TileObject.BLOCKER);
                }
            }

            if (movingBlockers[y1, x1] == null)
            {
                fromTile.SetObject(null, (int)DiggyCubesGameScene.TileObject.BLOCKER);
            }
        }
    }
}
