/*
 * Carries out the effect of a used gachapon, then waits for its animation before handing control
 * on. On entry the next state defaults to waiting for input. The gachapon's action then edits its
 * target list or turns target cubes into bombs, and may switch the next state to
 * DetermineRemovables or Shuffle. After that the view's animation starts. OnUpdate keeps the flow
 * here until the animation reports done, then resets the gachapon's charge, refreshes every charge
 * fill on the HUD and returns the chosen state.
 */
using UnityEngine;
using System.Collections.Generic;
using Holoville.HOTween;
using System;
using System.Collections;

public class DCGachaExecuteActionState : DCBaseState
{
    private DCGachapon gameSceneGachapon;
    /// <summary>
    /// Next state chosen on entry. It stays WaitForUserInput for every case that does not overwrite
    /// it: the transform-to-bomb cases that only set statuses, Custom, FullCollect, IncreaseScore
    /// and the undefined-action default.
    /// </summary>
    private GameFlow.State returnState;

    public DCGachaExecuteActionState (DiggyCubesFlow flow, DiggyCubesGameScene scene, DiggyCubesFlow.GameState stateId) : base (flow, scene, stateId)
    {
    }

    public override void OnEnter (GameFlow.State fromState)
    {
        base.OnEnter(fromState);
        returnState = GetGameFlow().GetState(DiggyCubesFlow.GameState.WaitForUserInput);
        gameSceneGachapon = gameScene.usedGachaponView.Gachapon;
        // The action runs before PlayAnimation, so any change it makes to the targets or cubes is
        // already in place when the animation starts.
        GachaponActionBaby();
        gameScene.usedGachaponView.PlayAnimation();
        gameScene.gachaponUseCounter ++;
        DCActivityFeedHelper.GetInstance().GachaFirstTimeUse();
    }

    /// <summary>
    /// Drops targets whose tile is blank or blocked. Indexes are collected first and removed
    /// afterwards, because removing inside the loop would shift later items past the loop counter.
    /// </summary>
    private void RemoveIllegalTileTargets () {
        Stack<int> indexesToRemove = new Stack<int>();
        for (int i=0; i<gameScene.usedGachaponView.Gachapon.targets.Count; i++) {
            GameTile<Transform> tile = gameScene.usedGachaponView.Gachapon.targets[i];
            DCTile dcTile = GameScene.GetTileFromObject(tile.UserData) as DCTile;
            if (dcTile.IsBlank || dcTile.IsBlocked) {
                indexesToRemove.Push(i);
            }
        }
        // The stack pops indexes from highest to lowest, so each removal leaves the lower indexes
        // pointing at the right items. With illegal targets at 1 and 3, index 3 goes first, then
        // 1; removing 1 first would have moved the old item 3 down to 2.
        while (indexesToRemove.Count > 0) {
            gameScene.usedGachaponView.Gachapon.targets.RemoveAt(indexesToRemove.Pop());
        }
    }
    
    private void GachaponActionBaby()
    {
        switch(gameSceneGachapon.GachaponActionProperty)
        {
	        //collect cubes
            case GachaponAction.CollectCubes:
			returnState = GetGameFlow().GetState(DiggyCubesFlow.GameState.DetermineRemovables);
			break;

        //collect tiles
        case GachaponAction.CollectTiles:
            // The tile-collecting actions filter out blank and blocked tiles before collection;
            // the cube-only and obstacle-only cases keep their targets as picked.
            RemoveIllegalTileTargets();
            returnState = GetGameFlow ().GetState (DiggyCubesFlow.GameState.DetermineRemovables);
            break;

        //collect cubes and tiles
        case GachaponAction.CollectTilesAndCubes:
            RemoveIllegalTileTargets ();
            returnState = GetGameFlow ().GetState (DiggyCubesFlow.GameState.DetermineRemovables);
            break;

        //collect obstacles
        case GachaponAction.CollectObstacles:
            returnState = GetGameFlow ().GetState (DiggyCubesFlow.GameState.DetermineRemovables);
            break;

        case GachaponAction.CollectTilesCubesAndObstacles:
            RemoveIllegalTileTargets ();
            returnState = GetGameFlow ().GetState (DiggyCubesFlow.GameState.DetermineRemovables);
            break;

        case GachaponAction.CollectTilesCubesAndObstaclesPlusMove:
            RemoveIllegalTileTargets ();
            returnState = GetGameFlow ().GetState (DiggyCubesFlow.GameState.DetermineRemovables);
            break;

        case GachaponAction.Custom:
                break;

        //force shuffle the board;
        case GachaponAction.ForceShuffle:
                // Shuffle is the only other next state chosen here, and this case leaves the
                // targets untouched.
                returnState = GetGameFlow().GetState(DiggyCubesFlow.GameState.Shuffle);
                break;

        case GachaponAction.FullCollect:
                break;

        case GachaponAction.IncreaseScore:
			break;

        case GachaponAction.TransformToBombAreaBomb:
			//transform all targets to area bombs
            foreach(GameTile<Transform> gameTile in gameSceneGachapon.targets)
            {
				DCCube cube = GameScene.GetCubeFromGameTile(gameTile, Constants.Direction.NONE) as DCCube;
				cube.SetCubeStatus(CubeStatus.BombArea, false);
            }
			break;

        case GachaponAction.TransformToBombColorBomb:
			//transform the first target to a color bomb
            foreach(GameTile<Transform> gameTile in gameSceneGachapon.targets)
            {
			    DCCube cube = GameScene.GetCubeFromGameTile(gameTile, Constants.Direction.NONE) as DCCube;
				cube.SetCubeStatus(CubeStatus.BombColor, false);
				break;
            }
			break;

		case GachaponAction.CollectAllCubesOfSameType:
			// The first target is the sample, so this case needs at least one target. Every cube
			// on the board with the sample's Type is appended once. If four cubes share that type,
			// the list ends with the earlier targets plus whichever of those four were not already
			// in it.
			GameTile<Transform> firstTarget = gameSceneGachapon.targets[0];
			DCCube sampleCube = GameScene.GetCubeFromGameTile(firstTarget, Constants.Direction.NONE) as DCCube;
			foreach (GameTile<Transform> gameTile in gameScene.DCGameBoardProperty.AllTilesByRow())
			{
				DCCube cube = GameScene.GetCubeFromGameTile(gameTile, Constants.Direction.NONE) as DCCube;
			    if (cube != null &&
				    sampleCube != null &&
				    cube.Type == sampleCube.Type &&
				    gameSceneGachapon.targets.Contains(gameTile) == false)
				{
			        gameSceneGachapon.targets.Add(gameTile);
			    }
            }
			returnState = GetGameFlow().GetState(DiggyCubesFlow.GameState.DetermineRemovables);
			break;
        case GachaponAction.TransformToBombColumnBomb:
            foreach(GameTile<Transform> gameTile in gameSceneGachapon.targets)
            {
			    DCCube cube = GameScene.GetCubeFromGameTile(gameTile, Constants.Direction.NONE) as DCCube;
				cube.SetCubeStatus(CubeStatus.BombLineVertical, false);
            }
            break;

        case GachaponAction.TransformToBombCrossBomb:
            foreach(GameTile<Transform> gameTile in gameSceneGachapon.targets)
            {
			    DCCube cube = GameScene.GetCubeFromGameTile(gameTile, Constants.Direction.NONE) as DCCube;
				cube.SetCubeStatus(CubeStatus.BombCross, false);
            }
            break;

        case GachaponAction.TransformToBombRowBomb:
            foreach(GameTile<Transform> gameTile in gameSceneGachapon.targets)
            {
			    DCCube cube = GameScene.GetCubeFromGameTile(gameTile, Constants.Direction.NONE) as DCCube;
				cube.SetCubeStatus(CubeStatus.BombLineHorizontal, false);
            }
            break;
            
        case GachaponAction.DestroyTilesOfSameType:
            //add all tiles of the same type
            GameTile<Transform> firstTile = gameSceneGachapon.targets[0];
            foreach(GameTile<Transform> gameTile in gameScene.DCGameBoardProperty.AllTilesByRow()) {
                // Tiles match when their objects share the same GameObject name. The Contains
                // check keeps the first target's own tile from being listed twice.
                if (gameTile.UserData.gameObject.name == firstTile.UserData.gameObject.name && gameSceneGachapon.targets.Contains(gameTile) == false) {
                    gameSceneGachapon.targets.Add(gameTile);
                }
            }
		    returnState = GetGameFlow().GetState(DiggyCubesFlow.GameState.DetermineRemovables);
            break;
            
        case GachaponAction.DestroyAllObstacles:
            foreach(GameTile<Transform> gameTile in gameScene.DCGameBoardProperty.AllTilesByRow()) {
                DCBlocker blocker = DiggyCubesGameScene.GetBlockerFromGameTile(gameTile);
                if (blocker != null) {
					// Every tile that holds any blocker is appended to the targets.
					gameSceneGachapon.targets.Add(gameTile);
                }
            }
		    returnState = GetGameFlow().GetState(DiggyCubesFlow.GameState.DetermineRemovables);
            break;
            
        case GachaponAction.TransformToRandomBombAndCollect:
			// Picks a random subset. Indexes 0..Count-1 are shuffled, and the first
			// min(GetCurrentNumberOfTargets(), Count) of them become random basic bombs. With 5
			// targets and a current number of 2, two random targets become bombs.
			int numTargetsToBePicked = gameSceneGachapon.GetCurrentNumberOfTargets();
			List<int> targetIndexes = new List<int>();
			for (int i=0; i<gameSceneGachapon.targets.Count; i ++) {
			    targetIndexes.Add(i);
			}
			DCGachaponTargettingSystem.Shuffle(targetIndexes);
			List<GameTile<Transform>> newTargets = new List<GameTile<Transform>>();
			for (int j=0; j<numTargetsToBePicked && j<gameSceneGachapon.targets.Count; j++) {
				GameTile<Transform> target = gameSceneGachapon.targets[targetIndexes[j]];
				DCCube cube = GameScene.GetCubeFromGameTile(target, Constants.Direction.NONE) as DCCube;
				cube.TurnIntoRandomBasicBomb();
				newTargets.Add(target);
			}
			// Replacing the list drops the unpicked targets, so only the transformed tiles remain
			// as targets.
			gameSceneGachapon.targets = newTargets;
		    returnState = GetGameFlow().GetState(DiggyCubesFlow.GameState.DetermineRemovables);
            break;
            
        case GachaponAction.TransformToRandomLineBombAndCollect:
			int numTargetsToBePickedRandLine = gameSceneGachapon.GetCurrentNumberOfTargets();
			List<int> targetIndexesRandomLine = new List<int>();
			for (int i=0; i<gameSceneGachapon.targets.Count; i ++) {
			    targetIndexesRandomLine.Add(i);
			}
			DCGachaponTargettingSystem.Shuffle(targetIndexesRandomLine);
			List<GameTile<Transform>> newTargetsRandomLine = new List<GameTile<Transform>>();
			for (int j=0; j<numTargetsToBePickedRandLine && j<gameSceneGachapon.targets.Count; j++) {
				GameTile<Transform> target = gameSceneGachapon.targets[targetIndexesRandomLine[j]];
				DCCube cube = GameScene.GetCubeFromGameTile(target, Constants.Direction.NONE) as DCCube;
				// The integer overload of Random.Range excludes its upper bound and returns 0 or
				// 1, so each picked cube has an even chance of becoming a vertical or a horizontal
				// line bomb.
				if (UnityEngine.Random.Range(0,2) % 2 == 0) {
				    cube.SetCubeStatus(CubeStatus.BombLineVertical, false);
				} else {
				    cube.SetCubeStatus(CubeStatus.BombLineHorizontal, false);
				}
				newTargetsRandomLine.Add(target);
			}
			gameSceneGachapon.targets = newTargetsRandomLine;
		    returnState = GetGameFlow().GetState(DiggyCubesFlow.GameState.DetermineRemovables);
            break;
            
        default:
			UnityEngine.Debug.LogError("Gachapon action undefined!");
			break;
        }
    }

	public override GameFlow.State OnUpdate ()
	{
		// The charge reset and HUD refresh happen once, on the update that leaves the state.
		if (gameScene.usedGachaponView.IsAnimationDone) {
            gameScene.usedGachaponView.Gachapon.ResetCharge();
            gameScene.UGuiHUD.UpdateAllGachaponViewChargeFills();
		    return returnState;
		} else {
			// Returning the current state keeps the flow here for another update.
			return GetGameFlow().CurrentState;
		}
    }
}
