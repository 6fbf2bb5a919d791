/*
 * Targets every tile whose cube is Normal and has the same Type as the cube on a selected tile.
 * The random search takes the first tile holding a cube, scanning x in the outer loop and y in the
 * inner loop from (0, 0), so the pick depends only on the board contents. It hands that tile to
 * IdentifyTargetsFromSelectedTile, which rebuilds gachapon.targets with a full board scan.
 * previousSelected lets a repeat selection of the same tile return early and keep the earlier
 * list.
 */
using UnityEngine;
using System.Collections.Generic;

public class DCGachaponSameCubeTypeTargetting : DCGachaponTargettingSystem
{
    /// <summary>
    /// Last tile passed to IdentifyTargetsFromSelectedTile, null included, so a rescan is skipped
    /// when the same tile is selected again.
    /// </summary>
    private GameTile<Transform > previousSelected;

	public DCGachaponSameCubeTypeTargetting(int pBoardWidth, int pBoardHeight, DiggyCubesGameScene pDcGameScene, DCGachapon pGachapon) : base(pBoardWidth, pBoardHeight, pDcGameScene, pGachapon)
	{
        // gachapon.targets holds an empty list until the first selection.
        gachapon.targets = new List<GameTile<Transform > >();
	}
	
	protected override void FindRandomTargets()
	{
	    for (int i = 0; i < dcGameScene.BoardWidth; i++)
        {
            for (int j = 0; j < dcGameScene.BoardHeight; j++)
            {
                GameTile<Transform> candidateTarget = dcGameScene.DCGameBoardProperty[i, j];
                    DCCube candidateCube = (DCCube)GameScene.GetCubeFromGameTile(candidateTarget, GameScene.TILE_LAYER_CUBE);
                    if (candidateCube == null)
                    {
                        continue;
                    }   

                    IdentifyTargetsFromSelectedTile(candidateTarget);
                    return;
            }
        }
    }
	
	protected override void IdentifyTargetsFromSelectedTile(GameTile<Transform> selectedTile)
	{
        // Same tile as last time: return before the list is replaced, so the earlier targets stay.
        if (previousSelected == selectedTile)
        {
            return;   
        }

        // Recorded before the null and cube checks, so a null or cubeless tile also becomes the
        // last selection and leaves an empty target list.
        previousSelected = selectedTile;
        
	    gachapon.targets = new List<GameTile<Transform> >();
        
        if (selectedTile == null)
        {
            return;
        }

        DCCube selectedCube = (DCCube)GameScene.GetCubeFromGameTile(selectedTile, GameScene.TILE_LAYER_CUBE);
        
        if (selectedCube == null)
        {
            return;
        }

        for (int i = 0; i < dcGameScene.BoardWidth; i++)
        {
            for (int j = 0; j < dcGameScene.BoardHeight; j++)
            {
                GameTile<Transform> candidateTarget = dcGameScene.DCGameBoardProperty[i, j];

                DCCube candidateCube = (DCCube)GameScene.GetCubeFromGameTile(candidateTarget, GameScene.TILE_LAYER_CUBE);
                if (candidateCube == null)
                {
                    continue;
                }
                // Only candidates are status-checked. The selected cube's own status is not, but
                // its tile is added when its cube is Normal, since its Type matches itself.
                if (candidateCube.CubeStatusProperty != CubeStatus.Normal)
                {
                    continue;
                }
                    if (candidateCube.Type == selectedCube.Type)
                    {
                        gachapon.targets.Add(candidateTarget);
                    }
            }
        }
	}
	
	/// <summary>
	/// Nothing to set up, because both scans walk BoardWidth by BoardHeight directly.
	/// </summary>
	protected override void InitializeRandomIndexers()
	{

	}
}
