/*
 * Spends the player's remaining moves by turning random eligible cubes into bomb areas, one every
 * CHANGE_BOMB_DELAY seconds and at most GameConstants.MAX_CONVERSION_BEFORE_DETONATION per entry.
 * OnEnter snapshots the eligible cubes as GameTileCubePair entries. OnUpdate removes one at
 * random, tracks the move and fires a HUD projectile whose completion callback,
 * ConvertMoveToBonus, scores and converts the cube. convertCount counts projectiles in flight and
 * delayedConversionCount those landed, so the state leaves only after every launched conversion
 * has finished, going to TriggerBombs, or to DetermineRemovables when no moves and no bombs
 * remain.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DCConvertMovesState : DCBaseState
{
    private const float CHANGE_BOMB_TIME = 3f;
    private float CHANGE_BOMB_DELAY = 0.3f;
    /// <summary>
    /// Built once per entry and shrunk as cubes are picked, so no cube is converted twice; cubes
    /// that change after OnEnter stay in it.
    /// </summary>
    private List<GameTileCubePair> convertibleCubes;
    private float convertTimer;
    private int convertedSinceEnter;
    /// <summary>
    /// Incremented when a projectile lands; compared against the cap to end a full batch.
    /// </summary>
    private int delayedConversionCount;
    /// <summary>
    /// Projectiles launched but not yet landed; exit decisions wait until it is back to 0.
    /// </summary>
    private int convertCount;

    public DCConvertMovesState(DiggyCubesFlow flow, DiggyCubesGameScene scene, DiggyCubesFlow.GameState stateId) : 
        base(flow, scene, stateId) 
    {
    }

    public override void OnEnter (GameFlow.State fromState)
    {
        base.OnEnter (fromState);
        gameScene.UGuiHUD.StopBlinkingMoves ();
        convertCount = convertedSinceEnter = delayedConversionCount = 0;
        convertTimer = 0;
        GetAllAvailableCubes();
    }

    public override GameFlow.State OnUpdate ()
    {
        // if conversion has reached maximum, check if all delayed conversions are done; if not, return
        if(convertedSinceEnter == GameConstants.MAX_CONVERSION_BEFORE_DETONATION && delayedConversionCount < convertedSinceEnter)
        {
            return GetGameFlow().CurrentState;
        }

        // Checked every frame because landed conversions add bombs; with moves gone it decides
        // between detonating and going straight to DetermineRemovables.
        bool bombInBoard = gameScene.GetCubesWithBombsAndEels () != null;
        // Exit is only considered with no projectile in flight, so every callback's score and UI
        // update happens before leaving.
        if (convertCount <= 0) {
            //if there are no moves left or we have reached the maximum for conversions, throw bombs
            if (delayedConversionCount == GameConstants.MAX_CONVERSION_BEFORE_DETONATION || gameScene.GetRemainingMoves () <= 0 || convertibleCubes.Count == 0) {
                if (gameScene.GetRemainingMoves () <= 0 && !bombInBoard) {
                    // Holds the state until the HUD star animation ends before leaving for
                    // DetermineRemovables.
                    if (gameScene.UGuiHUD.IsStarUpAnimating) {
                        return GetGameFlow().CurrentState;
                    }
                    return GetGameFlow().GetState(DiggyCubesFlow.GameState.DetermineRemovables);
                } else if (gameScene.GetRemainingMoves () <= 0 && bombInBoard) {
                    UnityEngine.Debug.Log ("gameScene.GetRemainingMoves() <= 0 && bombInBoard -> Going to TriggerBombs");
                    return GetGameFlow().GetState(DiggyCubesFlow.GameState.TriggerBombs);
                } else if (convertibleCubes.Count <= 0) {
                    UnityEngine.Debug.Log ("convertibleCubes.Count <= 0 -> Going to TriggerBombs");
                    return GetGameFlow().GetState(DiggyCubesFlow.GameState.TriggerBombs);
                } else if (delayedConversionCount == GameConstants.MAX_CONVERSION_BEFORE_DETONATION) {
                    UnityEngine.Debug.Log ("delayedConversionCount == GameConstants.MAX_CONVERSION_BEFORE_DETONATION -> Going to TriggerBombs");
                    return GetGameFlow().GetState(DiggyCubesFlow.GameState.TriggerBombs);
                }
            }
        }

        //try to convert move to bomb
        convertTimer += Time.deltaTime;
        // The timer keeps accumulating between conversions and resets only when one starts; with
        // CHANGE_BOMB_DELAY at 0.3 and frames of about 0.0167 s, a conversion starts roughly every
        // 18 frames.
        if(convertedSinceEnter < GameConstants.MAX_CONVERSION_BEFORE_DETONATION && convertTimer >= CHANGE_BOMB_DELAY && gameScene.GetRemainingMoves() > 0 && convertibleCubes.Count > 0)
        {
            convertedSinceEnter++;
            convertTimer = 0;
            //select cube
            int randomIndex = UnityEngine.Random.Range(0, convertibleCubes.Count);
            // Random.Range with int bounds excludes the upper bound, so with 5 entries the index
            // is 0 to 4; the entry is removed right after reading it.
            GameTile<Transform> convertibleTileCube = convertibleCubes[randomIndex].GameTileValue;
            DCCube cube = convertibleCubes[randomIndex].DCCubeValue;
            convertibleCubes.RemoveAt(randomIndex);

            //track move
            gameScene.DCGameStats.TrackMove();
            int moveFromDelay = gameScene.GetRemainingMoves ();    // moveFromDelay is the move for when the delay starts, will be used in delayed UI updates

            float moveProjTime = 1f;
            // The cube's world position is mapped through screen space into the HUD camera's space
            // so the projectile lands on the cube as seen on screen.
            Vector3 worldToScreen = gameScene.MainCamera.WorldToScreenPoint(convertibleTileCube.UserData.position);
            Vector3 localToScreen = gameScene.UGuiHUD.UGuiCamera.ScreenToWorldPoint(worldToScreen);
            localToScreen.z = 0;

            convertCount++;
            //animate move to points and on finish, convert to bomb
            gameScene.UGuiHUD.ShootMovesProjectile(
                localToScreen, moveProjTime, delegate
                {
                    // The captured cube and move count belong to this launch, so the callback
                    // converts the right cube even after later frames pick others.
                    ConvertMoveToBonus(cube, UnityEngine.Random.Range(0, 2), moveFromDelay);
                }
            );
        }
        return GetGameFlow().CurrentState;
    }

    public override void Dispose ()
    {
        if (convertibleCubes != null)
        {
            convertibleCubes.Clear();
            convertibleCubes = null;
        }
        base.Dispose ();
    }

    /// <summary>
    /// Eligible cubes sit on normal, uncaged tiles, have Normal status and are neither sea shells
    /// nor items.
    /// </summary>
    private void GetAllAvailableCubes ()
    {
        convertibleCubes = new List<GameTileCubePair>();
        foreach (GameTile<Transform> g in gameScene.DCGameBoardProperty.AllTilesByRow()) {
            if(gameScene.IsTileNormal(g) && gameScene.CubeDoesNotHaveCage(g))
            {
                DCCube cube = (GameScene.GetCubeFromGameTile (g, GameTileLayer.Cube) as DCCube);
                if(cube != null && cube.CubeStatusProperty == CubeStatus.Normal && cube.Type != DCCube.DCCubeType.SeaShell && !cube.IsAnItem)
                {
                    convertibleCubes.Add(new GameTileCubePair(g, cube));
                }
            }
        }
    }

    void ConvertMoveToBonus (DCCube dcCube, int dir, int moveFromDelay)
    {
        // give score
        gameScene.DCGameStats.TrackScore(GameConstants.CONVERT_MOVE_PTS);
        gameScene.UGuiHUD.AnimateScore(dcCube.transform.position, GameConstants.CONVERT_MOVE_PTS.ToString());


        // Update UI
        UIDataManager.Instance.ChangeValue("MoveConstraint", "" + moveFromDelay);

        gameScene.UGuiHUD.UpdateScore(gameScene.DCGameStats.Score);
        // Counting here rather than at launch lets OnUpdate tell when all conversions of the batch
        // have landed.
        delayedConversionCount++;
        convertCount--;
        dcCube.SetCubeStatus(CubeStatus.BombArea, false);
        dcCube.AnimateGrowBigAndShrink();
        DCSoundManager.GetInstance().PlaySfx("CubeBomb_FallandBump", false, 0);
        ParticleManager.Instance.PlayParticle(ParticleData.ParticleType.BombSpawn, (int)dcCube.transform.localPosition.x, (int)dcCube.transform.localPosition.y, gameScene.BoardYOffset);
    }
}

/// <summary>
/// Keeps a tile and its cube together so the projectile's target position and the converted cube
/// come from the same entry.
/// </summary>
public class GameTileCubePair
{
    private GameTile<Transform> gameTile;
    private DCCube dcCube;

    public GameTileCubePair (GameTile<Transform> g, DCCube c)
    {
        gameTile = g;
        dcCube = c;
    }

    public GameTile<Transform> GameTileValue
    {
        get
        {
            return gameTile;
        }
    }

    public DCCube DCCubeValue
    {
        get
        {
            return dcCube;
        }
    }
}
