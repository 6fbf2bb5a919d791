/*
 * Clears what the DetermineRemovables state marked after a move. It breaks cages, collects
 * objective tiles and cubes, turns cubes into scheduled bombs, then adds up score and mana charge.
 * OnEnter does all of this at once. It picks either the gachapon-action path or the normal path
 * (schedule bombs, clear matches, clear bomb areas, process the cluster radius), then scores and
 * resets bomb cubes. The per-clear fields (accumulatedScore, gameTileRemoved,
 * scheduledBombCreator, convertedToBombScore) are written while tiles are cleared and read later
 * by scoring. OnUpdate then sends the flow to OnGachaFilled or SpawnCubes, and OnExit updates the
 * count of moves with no broken tile.
 */
using System.Collections.Generic;
using UnityEngine;

public class DCClearRemovables : DCBaseState
{
    /// <summary>
    /// Number of moves in a row with no broken objective tile after which OnEnter sets the counter
    /// back to zero.
    /// </summary>
    public const int OBJECTIVE_REMINDER_COUNT = 3;

    /// <summary>
    /// Score earned during one clear. OnEnter resets it, the collectible helper adds to it by ref,
    /// and CalculateTotalScore tracks and animates it.
    /// </summary>
    private int accumulatedScore;
    private int animatedStars;
    /// <summary>
    /// Counts cubes sent flying to the HUD by AnimateCubeCollection during this clear.
    /// </summary>
    private int objectiveCollected;
    /// <summary>
    /// Points for cubes replaced by bombs in ClearTarget: 100 for a line bomb, 150 for an area bomb
    /// and 250 for a color bomb. CalculateScoreFromBombBlast adds them to accumulatedScore.
    /// </summary>
    private int convertedToBombScore;
    /// <summary>
    /// Mana charges from this clear, one per cleared cube when charged bombs are enabled and the
    /// player has a pet. The total is added to ManaCollectionCounter at the end of OnEnter.
    /// </summary>
    private int totalCharges;
    /// <summary>
    /// Outlives single clears. OnEnter does not reset it per move. Only a broken tile in OnExit, or
    /// reaching OBJECTIVE_REMINDER_COUNT, sets it back to zero.
    /// </summary>
    private int movesWithNoBrokenTile;
    /// <summary>
    /// Set whenever any collection path reports a collected objective tile. OnExit reads it to
    /// update the no-broken-tile counter.
    /// </summary>
    private bool didBreakATile;
    private bool didCollectATile;
    private bool didPlayBombsSfx;
    private bool didPlayTileSfx;
    /// <summary>
    /// Makes the random cube tap sound play at most once per clear.
    /// </summary>
    private bool didPlayCubeSfx;
    /// <summary>
    /// True once any gachapon has met its mana requirement after this clear. OnUpdate reads it to
    /// choose the OnGachaFilled state.
    /// </summary>
    private bool didGachaChargeUp;
    private GameFlow.State previousState;
    /// <summary>
    /// Taken from the scene on the first OnEnter after construction or Dispose.
    /// </summary>
    private DCCollectibleHelper collectibleHelper;
    /// <summary>
    /// Cached DetermineRemovables state. Its match, bombs and matchRadius lists say what this state
    /// clears.
    /// </summary>
    private DCDetermineRemovables determiner;
    /// <summary>
    /// Maps a tile to the bomb status its cube becomes once ClearTarget clears it. It is rebuilt
    /// only on the normal, non-gachapon path.
    /// </summary>
    private Dictionary<GameTile<Transform>, CubeStatus> scheduledBombCreator;
    private List<Combination<Transform>> combinationsWithGeneratedBombs;
    /// <summary>
    /// Tiles already cleared during this OnEnter. ClearTarget refuses a second clear, so a cube hit
    /// by both a match and a bomb is only collected once.
    /// </summary>
    private List<GameTile<Transform>> gameTileRemoved;

    public DCClearRemovables(DiggyCubesFlow flow, DiggyCubesGameScene scene, DiggyCubesFlow.GameState stateId) : base(flow, scene, stateId)
    {
    }

    public int MovesWithNoBrokenTile
    {
        get { return movesWithNoBrokenTile; }
    }

    public override void OnEnter(GameFlow.State fromState)
    {
        // Per-clear state is reset below. movesWithNoBrokenTile is left alone on purpose, because
        // it counts across moves.
        base.OnEnter(fromState);

        gameTileRemoved = new List<GameTile<Transform>>();
        accumulatedScore = convertedToBombScore = objectiveCollected = totalCharges = 0;
        didBreakATile = didPlayBombsSfx = didPlayTileSfx = didPlayCubeSfx = didGachaChargeUp = false;
        previousState = fromState;

        // Once the counter reaches the reminder threshold it starts over, for example 3 becomes 0,
        // so the count starts over from zero.
        if (movesWithNoBrokenTile >= OBJECTIVE_REMINDER_COUNT)
        {
            movesWithNoBrokenTile = 0;
        }

        if (collectibleHelper == null)
        {
            collectibleHelper = gameScene.CollectibleHelper;
        }

        if (determiner == null)
        {
            determiner = GetGameFlow().GetBaseState((int)DiggyCubesFlow.GameState.DetermineRemovables) 
                as DCDetermineRemovables;
        }

        // Gachapon path. No bombs are generated from combinations here, and each targeting action
        // clears its own kind of thing.
        if (determiner.gachaponActivated)
        {
            // Stays true only if the action targets none of obstacles, tiles or cubes. In that
            // case the normal match, bomb and radius clearing runs instead.
            bool wasCollected = true;
            GachaponAction action_ = gameScene.usedGachaponView.Gachapon.GachaponActionProperty;
            if (action_ == GachaponAction.CollectTilesCubesAndObstaclesPlusMove)
            {
                gameScene.AddMoves(gameScene.usedGachaponView.Gachapon.GetBonusPassiveModifier());
                // The moves counter stops blinking only when the bonus leaves more than five
                // moves.
                if (gameScene.GetRemainingMoves() > 5)
                {
                    gameScene.UGuiHUD.StopBlinkingMoves();
                }
            }

            // Obstacles are handled before cubes. CollectGachaponTargetCube skips cubes whose
            // blocker still has a level above zero, so cages broken here let the cubes under them
            // be taken.
            if (PUBTargetCondition.TargetObstacles(action_))
            {
                CollectGachaponTargetObstacles(determiner);
                wasCollected = false;
            }

            if (PUBTargetCondition.TargetTiles(action_))
            {
                CollectGachaponTargetTiles(determiner);
                wasCollected = false;
            }

            if (PUBTargetCondition.TargetCubes(action_))
            {
                CollectGachaponTargetCubes(determiner);
                CollectCubesFromBombsGachaponStyle(determiner);
                wasCollected = false;
            }

            if (wasCollected)
            {
                CollectMatches(determiner);
                CollectBombs(determiner);
                ProcessClusterRadius(determiner);
            }
        }
        else
        {
            // Bombs must be scheduled before matches are cleared, because ClearTarget looks up
            // scheduledBombCreator to replace a cleared cube with a bomb.
            GenerateBombsFromCombinations();
            CollectMatches(determiner);
            CollectBombs(determiner);
            ProcessClusterRadius(determiner);
        }

        // Scoring runs after every clearing step so it includes the conversion points and the
        // helper's additions made by ref.
        CalculateTotalScore(determiner);

        // The flag is cleared so the next clear takes the normal path unless the determiner sets
        // it again.
        determiner.gachaponActivated = false;
        // Gachapon views without a gachapon are skipped. The loop stops at the first one whose
        // mana requirement is met, leaving didGachaChargeUp true.
        for (int index = 0; index < gameScene.UGuiHUD.GachaponViewCount(); index++)
        {
            if (gameScene.UGuiHUD.GetGachaponView(index).Gachapon == null)
            {
                continue;
            }

            didGachaChargeUp = gameScene.UGuiHUD.GetGachaponView(index).Gachapon.IsManaRequirementMet;
            if(didGachaChargeUp)
            { 
                break;
            }
        }

        if(didGachaChargeUp)
        {
            // The tutorial event key is the event name with the selected level appended to it.
            TutorialSystem.Instance.CheckForTutorial(TutorialType.EVENT,
                      "OnGachaFilledAtLevel" + PlayerProfile.
                      GetInstance().SelectedLevel);
           
            if (TutorialSystem.Instance.HasActiveTutorial &&
                !TutorialSystem.Instance.TutorialStarted)
            {
                TutorialSystem.Instance.StartTutorial(null);
            }
        }

        // The cube still standing at each bomb's focus tile goes back to Normal status. Destroyed
        // cubes and empty foci are skipped.
        if (determiner != null)
        { 
            List<GenericBombBehaviour> bombs = determiner.bombs;
            if (bombs != null)
            {
                foreach(var bomb in bombs)
                { 
                    GameTile<Transform> bombTile = bomb.Focus;
                    if (bombTile == null)
                    {
                        continue;
                    }

                    DCCube bombCube = GameScene.GetCubeFromGameTile(bombTile, 1) 
                        as DCCube;
                    if(bombCube == null)
                    {
                        continue;
                    }

                    if (!bombCube.IsDestroyed)
                    {
                        bombCube.SetCubeStatus(CubeStatus.Normal, false);
                    }
                }
            }
        }

        // Added last, after every ClearTarget call has counted its charge.
        gameScene.ManaCollectionCounter += totalCharges;
    }

    public override GameFlow.State OnUpdate()
    {
        // Resets the per-move record of touched tiles before moving on.
        gameScene.ResetTilesInteracted();

        // Counts as the end when the game is over or no later board exists. For example,
        // BoardIndex 2 with 3 boards gives 3 < 3, which is false, so it counts as the end.
        bool isFlowGoingToEndOfGame = gameScene.IsEndOfGame() ||
            !(gameScene.BoardIndex + 1 < gameScene.LevelBoards.Count);

        // The gacha-filled state is reached only on a charge-up that happens before the game or
        // the last board ends.
        if (didGachaChargeUp && !isFlowGoingToEndOfGame)
	        return GetGameFlow().GetState(DiggyCubesFlow.GameState.OnGachaFilled);

        return GetGameFlow().GetState(DiggyCubesFlow.GameState.SpawnCubes);
    }

    public override void OnExit()
    {
        // Plays the breakable sounds queued while clearing.
        BreakableSounds.Instance.PlaySFX();

        // Only count towards the next objective reminders outside of tutorials
        if (!TutorialSystem.Instance.IsInTutorial)
        {
            if (didBreakATile)
            {
                movesWithNoBrokenTile = 0;
            }
            else
            {
                movesWithNoBrokenTile += 1;
            }
        }
    }

    /// <summary>
    /// Drops the helper reference so the next OnEnter takes it from the scene again.
    /// </summary>
    public override void Dispose()
    {
        collectibleHelper = null;

        base.Dispose();
    }

    /// <summary>
    /// Maps a bomb status to the level's enable flag. Normal and any other status give false.
    /// </summary>
    private bool CheckIfBombEnabled(CubeStatus status)
    {
        bool isEnabled = false;
        switch(status)
        {
            case CubeStatus.BombLineHorizontal:
            case CubeStatus.BombLineVertical:
                isEnabled = gameScene.DCLevelDataProperty.isLineBombEnabled;
                break;
            case CubeStatus.BombArea:
                isEnabled = gameScene.DCLevelDataProperty.isAreaBombEnabled;
                break;
            case CubeStatus.BombColor:
                isEnabled = gameScene.DCLevelDataProperty.isColorBombEnabled;
                break;
        }
        
        return isEnabled;
    }

    /// <summary>
    /// Fills scheduledBombCreator from this move's combinations in one of three ways. A swapped
    /// combination puts its bomb on a swapped tile. An L or T shape puts an area bomb at its
    /// crossing. Any other combination puts its bomb on its first tile. Dictionary.Add throws if a
    /// tile is scheduled twice.
    /// </summary>
    private void GenerateBombsFromCombinations()
    {
        scheduledBombCreator = new Dictionary<GameTile<Transform>, CubeStatus>();
        combinationsWithGeneratedBombs = new List<Combination<Transform>>();

        var tileToSwapCombination = gameScene.DCCombinationManagerProperty.GetCombinationOfTile(gameScene.TileToSwap);
        var pickedTileCombination = gameScene.DCCombinationManagerProperty.GetCombinationOfTile(gameScene.PickedGameTile);

        for (var index = 0; index < gameScene.DCCombinationManagerProperty.Combinations.Count; index++)
        {
            Combination<Transform> combination = gameScene.DCCombinationManagerProperty.Combinations[index];
            //Swapped Combos
            if (tileToSwapCombination == combination 
                || (pickedTileCombination == combination 
                    && gameScene.PickedGameTile != null 
                    && gameScene.TileToSwap != null))
            {
                // Swap direction. A line bomb follows it: picked (2,3) and swap target (3,3) give
                // xDiff 1 and yDiff 0, so the bomb is horizontal. A diagonal or zero swap keeps
                // the status the manager chose.
                int yDiff = (int)(gameScene.TileToSwap.Y - gameScene.PickedGameTile.Y);
                int xDiff = (int)(gameScene.TileToSwap.X - gameScene.PickedGameTile.X);

                CubeStatus status = gameScene.DCCombinationManagerProperty.ProcessCombinationForBombCreation(combination);
                bool isEnabled = CheckIfBombEnabled(status);
                if(status != CubeStatus.Normal && isEnabled)
                {
                    if(status == CubeStatus.BombLineVertical || status == CubeStatus.BombLineHorizontal)
                    {
                        if(yDiff == 0 && xDiff != 0)
                        {
                            status = CubeStatus.BombLineHorizontal;
                        }

                        if(yDiff != 0 && xDiff == 0)
                        {
                            status = CubeStatus.BombLineVertical;
                        }
                    }

                    // When both swapped tiles share one combination, the bomb goes on the swap
                    // target, because that branch is tested first.
                    if (tileToSwapCombination == combination)
                    {
                        scheduledBombCreator.Add(gameScene.TileToSwap, status);
                    }
                    else if (pickedTileCombination == combination)
                    {
                        scheduledBombCreator.Add(gameScene.PickedGameTile, status);
                    }

                    //Add the combination to a list, combinations with a reserved bomb.
                    combinationsWithGeneratedBombs.Add(combination);
                }
            }

            //Intersection Combination check with AreaBomb Enabled
            else if(combination.IsLorT && gameScene.DCLevelDataProperty.isAreaBombEnabled)
            {
                // The status from the manager is used here without CheckIfBombEnabled or a Normal
                // check. The area-bomb flag alone lets this branch run.
                CubeStatus status = gameScene.DCCombinationManagerProperty.ProcessCombinationForBombCreation(combination);
                scheduledBombCreator.Add(combination.findIntersectionTile(), status);
                combinationsWithGeneratedBombs.Add(combination);
            }

            else
            {
                // The loop body ends in a break, so only the first tile of the combination is ever
                // considered.
                foreach (GameTile<Transform> gameTile in combination.AllTiles())
                {
                    CubeStatus status = gameScene.DCCombinationManagerProperty.ProcessCombinationForBombCreation(combination);
                    bool isEnabled = CheckIfBombEnabled(status);
                    if (status != CubeStatus.Normal && isEnabled)
                    {
                        scheduledBombCreator.Add(gameTile, status);
                        combinationsWithGeneratedBombs.Add(combination);
                    }
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Clears every matched tile as a match. Along the way it notes whether any matched cube is a
    /// key, checking only until the first key is found, then plays the key sound once.
    /// </summary>
    private void CollectMatches(DCDetermineRemovables determiner)
    {
        if (determiner.match != null)
        {
            bool hasKey = false;
            //play tap clear sfx
            if (determiner.match.Count > 0 && didPlayCubeSfx == false)
            {
                DCSoundManager.GetInstance().PlayRandomCubeTap();
                didPlayCubeSfx = true;
            }
            determiner.match.DoBehavior((GameTile<Transform> gameTile) =>
            {
                if (hasKey == false)
                {
                    DCCube cube = GameScene.GetCubeFromGameTile(gameTile, 1) as DCCube;
                    if (cube != null && cube.Type == (int)DCCube.CubeTypes.KEY)
                    {
                        hasKey = true;
                    }
                }            
                ClearTarget(gameTile, true, false);
            });
            if (hasKey)
            {
                DCSoundManager.GetInstance().PlaySfx("KeysMatch", true, 0f);
            }
        }
    }

    /// <summary>
    /// For each tile in each bomb's area, it first tries to collect an objective tile from the
    /// blast, adding its score, then clears the tile as a bomb hit.
    /// </summary>
    private void CollectBombs(DCDetermineRemovables determiner)
    {
        if (determiner.bombs != null && determiner.bombs.Count > 0)
        {
            bool playCollectTile = false;
            foreach (var bomb in determiner.bombs)
            {
                bomb.DoBehavior((GameTile<Transform> gameTile) =>
                {
                    // Animate collected tile
                    if (collectibleHelper.CollectAsObjectiveTileFromBombBlast(gameTile, ref accumulatedScore))
                    {
                        playCollectTile = true;
                        didBreakATile = true;
                    }
                    
                    //always clear from bomb even if its not an objective
                    ClearTarget(gameTile, false, true);
                });
            }
        }
    }

    /// <summary>
    /// Clears the object of given GameTile.
    /// </summary>
    /// <param name="gameTile">GameTile.</param>
    /// <param name="fromMatch">If set to <c>true</c> from match.</param>
    /// <param name="fromBomb">If set to <c>true</c> from bomb.</param>
    /// <returns><c>true</c>, if target was cleared, <c>false</c> otherwise.</returns>
    private bool ClearTarget(GameTile<Transform> gameTile, bool fromMatch, bool fromBomb)
    {
        if (gameTile == null)
        {
            Debug.LogWarning("Game Tile in match is null");
            return false;
        }

        if (!gameScene.IsTileNormal(gameTile))
        {
            Debug.Log("Tile is not normal");
            return false;
        }

        DCCube cube = GameScene.GetCubeFromGameTile(gameTile, 1) as DCCube;
        if(cube == null && fromMatch)
        {
            Debug.LogWarning("A match should not have an empty cube");
            return false;
        }

        DCBlocker blocker = DiggyCubesGameScene.GetBlockerFromGameTile(gameTile);
        // Taken before any cage damage, so a cage broken in this call still shields its cube until
        // a later clear.
        bool cubeWillNotBreak = blocker == null;

        // A match damages only cages breakable by combine, and a bomb only those breakable by
        // blast. The break particle plays only on the match path.
        if ((fromMatch == true && DoesCageBreakFromCombine(blocker, true)) ||
           (fromBomb && DoesCageBreakFromBlast(blocker, false)))
        {
            if (blocker != null && fromMatch && blocker.BreakParticle != null)
            { 
                ParticleManager.Instance.PlayParticle(blocker.BreakCageParticle,
                                                      Mathf.FloorToInt(gameTile.UserData.localPosition.x),
                                                      Mathf.FloorToInt(gameTile.UserData.localPosition.y),
                                                      gameScene.BoardYOffset,
                                                      blocker.BreakParticle);
            }

            TryToBreakCage(gameTile, blocker);
        }

        // This check comes after the cage damage. A tile hit by both a match and a bomb can lose
        // two cage levels, yet its cube is collected once.
        if (gameTileRemoved.Contains(gameTile))
        {
            Debug.Log("Multiple collection by match or bomb at game tile : " + gameTile.X + ", " + gameTile.Y);
            return false;
        }

        gameTileRemoved.Add(gameTile);

        if(cubeWillNotBreak)
        {
            bool isCubeAnObjective = cube == null ? false : gameScene.CollectibleHelper.IsCubeAnObjective(cube);

            Tile tile = GameScene.GetTileFromObject(gameTile.UserData);
            DCTile dcTile = tile as DCTile;

            // Charge counts only while the game is running, charged bombs are enabled and a pet is
            // present.
            if (cube != null)
            {
                // Increase Mana contribution.
                if (!gameScene.IsEndOfGame() && gameScene.DCLevelDataProperty.isChargedBombEnabled)
                {
                    if (gameScene.HasAPet)
                    {
                        totalCharges++;
                        ParticleManager.Instance.PlayGachaponChargeUpParticleFromTile(gameTile, gameScene, cube.Type);
                    }
                }

                // Taken before the kill so a bomb cube can be spawned of the same type.
                int cubeType = cube.Type;
                collectibleHelper.TrackCollectionOfTileWithCube(cube);

                CollectCubeResource(cube);

                // Objective cubes are despawned at once and flown to the HUD. Other cubes despawn
                // through the kill callbacks, or are destroyed if the scene is gone.
                if (isCubeAnObjective)
                {
                    cube.TriggerKill(true, null, null, fromMatch);
                    gameScene.DespawnCube(cube.transform, tile, 1);
                    AnimateCubeCollection(gameTile, cube);
                }
                else
                {
                    cube.TriggerKill(true, () =>
                    {
                        // Clears slot 1 only if it still holds this cube, so a cube spawned there
                        // since is not removed.
                        if (tile.GetObject(1) == cube.transform)
                        {
                            tile.SetObject(null, 1);
                        }
                    }, () =>
                    {
                        if (gameScene == null)
                        {
                            Object.Destroy(cube.gameObject);
                        }
                        else
                        {
                            gameScene.DespawnCube(cube.transform, tile, 1);
                        }
                    }, fromMatch);
                }

                // A scheduled tile gets a new cube of the old type with the bomb status. Its
                // conversion points are added here and scored later.
                if (scheduledBombCreator != null && scheduledBombCreator.ContainsKey(gameTile))
                {
                    Transform newCube =
                        gameScene.spawnCube(gameScene.GetCubePrefabOfType(cubeType).transform,
                            gameTile,
                            gameTile.UserData.position,
                            false,
                            0.3f);
                    DCCube newCubeComponent = newCube.gameObject.GetComponent<DCCube>();
                    newCubeComponent.SetCubeStatus(scheduledBombCreator[gameTile], false);

                    switch (newCubeComponent.CubeStatusProperty)
                    {
                        case CubeStatus.BombLineHorizontal:
                        case CubeStatus.BombLineVertical:
                            convertedToBombScore += 100;
                            break;

                        case CubeStatus.BombColor:
                            convertedToBombScore += 250;
                            break;

                        case CubeStatus.BombArea:
                            convertedToBombScore += 150;
                            break;
                    }

                    newCubeComponent.AnimateBackToNormal();             
                }
            }

            // On a match the tile under the cube may be collected as an objective. On a bomb hit,
            // a blast particle plays when the cleared cube's status is Normal.
            if(fromMatch == true)
            {
                if(collectibleHelper.CollectAsObjectiveTileFromMatch(tile, ref accumulatedScore) == true)
                {
                    didBreakATile = true;
                }
            }
            else if(fromBomb == true && cube != null && cube.CubeStatusProperty == CubeStatus.Normal)
            {
                ParticleManager.Instance.PlayParticle(ParticleData.ParticleType.ColorBomb_Blast, 
                    (int)gameTile.X, -(int)gameTile.Y, gameScene.BoardYOffset);
            }
        }

        return true;
    }

    /// <summary>
    /// Only pearl cubes add to a resource tally. Other types are ignored.
    /// </summary>
    private void CollectCubeResource(DCCube dcCube)
    {
        var cubeType = dcCube.Type;
        switch (cubeType)
        {
            case (int)DCCube.CubeTypes.PEARL:
				DCInGameResourceCollectionTracker.GetInstance().CollectedPearlsFromObjectives++;
                break;
        }
    }

    /// <summary>
    /// Update Breakable Blocker for Gachapon Blast hit
    /// </summary>
    private void CollectGachaponTargetObstacles(DCDetermineRemovables determiner)
    {
        if (determiner == null)
        {
            return;
        }

        if (determiner.match == null)
        {
            return;
        }

        determiner.match.DoBehavior((GameTile<Transform> gameTile) =>
        {
            var tile = (DCTile)GameScene.GetTileFromObject(gameTile.UserData);
            DCBlocker blocker = DiggyCubesGameScene.GetBlockerFromGameTile(gameTile);
            if (blocker != null)
            {
                if (blocker.BreakParticle != null)
                {
                    ParticleManager.Instance.PlayParticle(blocker.BreakCageParticle,
                                                      Mathf.FloorToInt(gameTile.UserData.localPosition.x),
                                                      Mathf.FloorToInt(gameTile.UserData.localPosition.y),
                                                      gameScene.BoardYOffset,
                                                      blocker.BreakParticle);
                }

                for (var index = 0; index < gameScene.usedGachaponView.Gachapon.GetCurrentActionModifier() && blocker.Level > 0; index++)
                {
                    TryToBreakCage(gameTile, blocker);
                }
            }
        });
    }
    /// <summary>
    /// Only matched tiles that can be collected by blast, combine or radius are collected.
    /// </summary>
    private void CollectGachaponTargetTiles(DCDetermineRemovables determiner)
    {
        if (determiner == null)
        {
            return;
        }

        if (determiner.match == null)
        {
            return;
        }

        determiner.match.DoBehavior(gt =>
        {
            var Tile = GameScene.GetTileFromObject(gt.UserData) as DCTile;
            if (Tile.CollectOnBlast || Tile.CollectOnCombine || Tile.CollectOnRadius)
            {
                CollectGachaponTargetTile(gt);
            }
        });
    }

    /// <summary>
    /// Tiles marked as blocked are skipped before any cube is collected.
    /// </summary>
    private void CollectGachaponTargetCubes(DCDetermineRemovables determiner)
    {
        if (determiner == null)
        {
            return;
        }

        if (determiner.match == null)
        {
            return;
        }

        determiner.match.DoBehavior(gt =>
        {
            var Tile = GameScene.GetTileFromObject(gt.UserData) as DCTile;
            if (Tile.IsBlocked == false)
            {
                CollectGachaponTargetCube(gt);
            }
        });
    }

    /// <summary>
    /// With the gachapon active, it collects the tile up to modifier times, stopping at the first
    /// failure. Each success marks a broken tile. Otherwise one match-style collection is tried.
    /// </summary>
    private void CollectGachaponTargetTile(GameTile<Transform> pGameTile)
    {
        Tile tile = GameScene.GetTileFromObject(pGameTile.UserData);

        if (determiner.gachaponActivated)
        {
            for (var index = 0; index < gameScene.usedGachaponView.Gachapon.GetCurrentActionModifier(); index++)
            {
                if (collectibleHelper.CollectTileGachaponStyle(pGameTile, ref accumulatedScore) == false)
                {
                    break;
                }
                didBreakATile = true;
            }
        }
        else
        {
            if (collectibleHelper.CollectAsObjectiveTileFromMatch(tile, ref accumulatedScore) == true)
            {
                didBreakATile = true;
            }
        }
    }

    /// <summary>
    /// Collects one cube hit by a gachapon action. Cubes under a blocker with a level above zero
    /// are left in place. The determiner is fetched again into a local that hides the cached field.
    /// </summary>
    private void CollectGachaponTargetCube(GameTile<Transform> pGameTile)
    {
        DCDetermineRemovables determiner =
          GetGameFlow().GetBaseState((int)DiggyCubesFlow.GameState.DetermineRemovables)
          as DCDetermineRemovables;

        DCCube cube = GameScene.GetCubeFromGameTile(pGameTile, 1) as DCCube;
        DCBlocker blocker = DiggyCubesGameScene.GetBlockerFromGameTile(pGameTile);

        if (blocker != null && blocker.Level > 0)
        {
            return;
        }

        if (cube != null)
        {
            // The color-blast particle plays only for a Normal cube, and only when the determiner
            // reports a color bomb.
            if (determiner.IsColorBomb)
            {
                if (cube.CubeStatusProperty == CubeStatus.Normal)
                {
                    ParticleManager.Instance.PlayParticle(ParticleData.ParticleType.ColorBomb_Blast,
                        (int)pGameTile.X, -(int)pGameTile.Y, gameScene.BoardYOffset);
                }
            }

            Tile tile = GameScene.GetTileFromObject(pGameTile.UserData);
            collectibleHelper.TrackCollectionOfTileWithCube(cube);

            CollectCubeResource(cube);

            if (gameScene.CollectibleHelper.IsCubeAnObjective(cube))
            {
                cube.TriggerKill(false, null, null, true);
                gameScene.DespawnCube(cube.transform, tile, 1);
                AnimateCubeCollection(pGameTile, cube);
            }
            else
            {
                cube.TriggerKill(true, () =>
                {
                    if (tile.GetObject(1) == cube.transform)
                    {
                        tile.SetObject(null, 1);
                    }
                }, () =>
                {
                    gameScene.DespawnCube(cube.transform, tile, 1);
                }, true);
            }
        }
    }

    /// <summary>
    /// Works like CollectBombs for the gachapon cube action: each bomb-area tile may be collected
    /// as an objective and is then cleared as a bomb hit.
    /// </summary>
    private void CollectCubesFromBombsGachaponStyle(DCDetermineRemovables determiner)
    {
        bool playCollectTile = false;
        if (determiner.bombs == null || determiner.bombs.Count == 0)
        {
            return;
        }

        determiner.bombs.ForEach(b =>
        {
            b.DoBehavior((GameTile<Transform> fromBomb) =>
            {
                // Animate collected tile
                if (collectibleHelper.CollectAsObjectiveTileFromBombBlast(fromBomb, ref accumulatedScore))
                {
                    playCollectTile = true;
                    didBreakATile = true;
                }

                //always clear from bomb even if its not an objective
                ClearTarget(fromBomb, false, true);
            });
        });
    }

    /// <summary>
    /// For each tile in the match radius, it damages a cage breakable by radius. It collects the
    /// tile as an objective only when no blocker was there at the start of that tile's step, so a
    /// cage broken now still shields it.
    /// </summary>
    private void ProcessClusterRadius(DCDetermineRemovables determiner)
    {
        if (determiner == null)
        {
            return;
        }

        List<GameTile<Transform>> matchRadius = determiner.matchRadius;

        if (matchRadius == null || matchRadius.Count == 0)
        {
            return;
        }

        foreach (GameTile<Transform> gameTile in matchRadius)
        {
            var Tile = (DCTile)GameScene.GetTileFromObject(gameTile.UserData);
            DCBlocker blocker = DiggyCubesGameScene.GetBlockerFromGameTile(gameTile);
            bool cubeWillNotBeCollected = blocker == null;
            if (DoesCageBreakFromRadius(blocker) == true)
            {
                if (blocker != null)
                {
                    if (blocker.BreakParticle != null)
                    {
                        ParticleManager.Instance.PlayParticle(blocker.BreakCageParticle,
                                                          Mathf.FloorToInt(gameTile.UserData.localPosition.x),
                                                          Mathf.FloorToInt(gameTile.UserData.localPosition.y),
                                                          gameScene.BoardYOffset,
                                                          blocker.BreakParticle);
                    }
                }

                TryToBreakCage(gameTile, blocker);
            }

            if (cubeWillNotBeCollected)
            {
                if (collectibleHelper.CollectAsObjectiveTileFromClusterRadius(Tile, gameTile, ref accumulatedScore))
                {
                    didBreakATile = true;
                }
            }
        }
    }
  
    /// <summary>
    /// True only for a non-null cage breakable by combine when fromCluster is true. ClearTarget
    /// passes true.
    /// </summary>
    private bool DoesCageBreakFromCombine(DCBlocker cage, bool fromCluster)
    {
        if (cage == null)
        {
            return false;
        }
        return fromCluster == true && cage.BreakableByCombine == true;
    }

    /// <summary>
    /// True only for a non-null cage breakable by blast when fromCluster is false. ClearTarget
    /// passes false.
    /// </summary>
    private bool DoesCageBreakFromBlast(DCBlocker cage, bool fromCluster)
    {
        if (cage == null)
        {
            return false;
        }

        return fromCluster == false && cage.BreakableByBlast == true;
    }

    private bool DoesCageBreakFromRadius(DCBlocker cage)
    {
        return cage != null && cage.BreakableByCombineRadius == true;
    }

    /// <summary>
    /// Damages the blocker once and adds its points to accumulatedScore. Returns true when there is
    /// no blocker or the blocker is destroyed, and false while it still has levels.
    /// </summary>
    private bool TryToBreakCage(GameTile<Transform> gameTile, DCBlocker cage)
    {
        if (cage == null)
        {
            return true;
        }

        int points = gameScene.UpdateBlocker(gameTile, false);
        accumulatedScore += points;

        // Sets the shared static flag marking that a multiplying blocker broke.
        if (cage.IsMultiplying == true)
        {
            DCBlocker.isAMultiplyingBlockerBroken = true;
        }

        // At level zero or below, the blocker is killed, the tile is updated again with true, one
        // objective is tracked and the HUD refreshed.
        if(cage.Level <= 0)
        {
            cage.Kill();
            gameScene.UpdateBlocker(gameTile, true);
            gameScene.DCGameStats.TrackTileObjectives(cage.ObjectiveIdProperty.ToString(), 1);
            gameScene.UGuiHUD.UpdateObjectives();
            return true;
        }
        else if (cage.IsMultiplying == true)
        {
			// A damaged but surviving multiplying blocker is removed from the scene's
			// multiplying-blocker list.
			gameScene.MultiplyingBlockers.RemoveObstacle(gameTile);
        }

        return false;

    }

    /// <summary>
    /// Triggers an explosion only for a cube with a non-Normal status, and returns whether one was
    /// triggered.
    /// </summary>
    private bool CheckForBlastParticles(DCCube cube, int gridX, int gridY)
    {
        if(cube == null)
        {
            return false;
        }

        if (cube.CubeStatusProperty == CubeStatus.Normal)
        {
            return false;
        }

        cube.TriggerExplosion(gridX, gridY);
        return true;
   }

    private void AnimateCubeCollection(GameTile<Transform> pGameTile, Cube pCube)
    {
        objectiveCollected++;
        // Objectives refresh when the flight ends. The scene check covers the scene going away
        // mid-animation.
        gameScene.UGuiHUD.PlaySwimToHudAnimation(pGameTile.UserData.position, pCube.gameObject, true, () =>
        {
            if (gameScene != null)
            {
                gameScene.UGuiHUD.UpdateObjectives();
            }
        });
    }

    /// <summary>
    /// Adds cluster, bomb and conversion points into accumulatedScore, updates the averaging
    /// counters, then tracks and shows the total. The score pop-up appears at the camera position,
    /// or at the picked or swapped tile when that tile is in the match.
    /// </summary>
    private void CalculateTotalScore(DCDetermineRemovables determiner)
    {
        if (gameScene.DCGameStats.Score == 0)
        {
            animatedStars = 0;
        }

        CalculateScoreFromClusterMatch(determiner);
        CalculateScoreFromBombBlast(determiner);
        CalculateAvgCubesOnCollect(determiner);

        gameScene.DCGameStats.TrackScore(accumulatedScore);
        gameScene.UGuiHUD.UpdateScore(gameScene.DCGameStats.Score);


        GameTile<Transform> gameTile = gameScene.TargetTile;
        if (gameTile == null)
        {
            gameTile = gameScene.DCGameBoardProperty[
                Mathf.FloorToInt((float)((gameScene.BoardWidth) / 2)),
                Mathf.FloorToInt((float)((gameScene.BoardHeight) / 2))];
        }

        Vector3 animPos =
            new Vector3(gameScene.MainCamera.transform.position.x,
                        gameScene.MainCamera.transform.position.y,
                        1.0f);

        Tile awardForTile = null;
        if (determiner.match != null)
        {
            if (determiner.match.IsTarget(gameScene.PickedGameTile))
            {
                awardForTile = GameScene.GetTileFromObject(gameScene.PickedGameTile.UserData);
            }
            else if (determiner.match.IsTarget(gameScene.TileToSwap))
            {
                awardForTile = GameScene.GetTileFromObject(gameScene.TileToSwap.UserData);
            }
        }

        if (awardForTile != null)
        {
            animPos = awardForTile.transform.position;
        }

        gameScene.UGuiHUD.AnimateScore(animPos, accumulatedScore.ToString());
    }

    /// <summary>
    /// Gachapon matches score 50 per tile. Normal clusters score 150, 300 or 500 for 3, 4 or 5+
    /// cubes, plus the bonus times 3, 4 or 5, plus 50 and the bonus for each cube past five. For
    /// example, 7 cubes with a bonus of 10 give 500+50+100+20 = 670. Fewer than 3 cubes score
    /// nothing.
    /// </summary>
    private void CalculateScoreFromClusterMatch(DCDetermineRemovables determiner)
    {
        //score computation from clusters.
        if (determiner.match != null)
        {
            //Count includes swipped/swapped matches
            int matchCount = determiner.match.Count;
            if (determiner.gachaponActivated)
            {
                accumulatedScore += matchCount * 50;
            }
            else
            {
                int collapseMatchCount = Mathf.Clamp(matchCount - 5, 0, gameScene.BoardWidth * gameScene.BoardHeight);
                int clusterScore = 0;
                int boosterFBonusScore = (int)gameScene.GetPassiveGachaponCubeScoreBonus();

                if (matchCount == 3)
                {
                    clusterScore = 150;
                    clusterScore += 3 * boosterFBonusScore;

                }
                else if (matchCount == 4)
                {
                    clusterScore = 300;
                    clusterScore += 4 * boosterFBonusScore;
                }

                else if (matchCount >= 5)
                {
                    clusterScore = 500;
                    clusterScore += 5 * boosterFBonusScore;
                }
                else
                {
                    clusterScore = 0;
                }

                int newScore = clusterScore +
                (collapseMatchCount * 50) +
                (collapseMatchCount * boosterFBonusScore);

                //if match is not via cube matching
                if (clusterScore == 0)
                {
                    return;
                }

                accumulatedScore += newScore;
            }
        }
    }

    /// <summary>
    /// Conversion points are added even when no bomb exploded. Exploding bombs then add their
    /// creation and explosion scores plus 50 per affected cube that is not itself a bomb.
    /// </summary>
    private void CalculateScoreFromBombBlast(DCDetermineRemovables determiner)
    {
        // Bomb Creation Score
        accumulatedScore += convertedToBombScore;        

        if (determiner.bombs == null || determiner.bombs.Count <= 0)
        {
            return;
        }

        accumulatedScore += determiner.BombCreationScore + determiner.BombExplosionScore;
        accumulatedScore += determiner.GetBombAffectedCubesExcludingTheBombs * 50;
    }

    /// <summary>
    /// Running totals for an average: cubes in the radius and in blasts are added, and
    /// collectionCount grows by one per clear.
    /// </summary>
    private void CalculateAvgCubesOnCollect(DCDetermineRemovables determiner)
    {
        int cubesInCluster = determiner.matchRadius != null ? determiner.matchRadius.Count : 0;
        int cubesInBlast = determiner.GetBombAffectedCubesExcludingTheBombs;

        gameScene.totalCubesOnCollect = gameScene.totalCubesOnCollect + cubesInCluster + cubesInBlast;
        gameScene.collectionCount = gameScene.collectionCount + 1;
    }

}
