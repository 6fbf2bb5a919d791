/*
 * Targets tiles along one board row, chosen at random or from a selected tile. The number of tiles
 * is capped by the gachapon's current target limit.
 */
using UnityEngine;
using System.Collections.Generic;

public class DCGachaponRowTargetting : DCGachaponTargettingSystem
{
    public DCGachaponRowTargetting(int pBoardWidth, int pBoardHeight, DiggyCubesGameScene pDcGameScene, DCGachapon pGachapon)
        : base(pBoardWidth, pBoardHeight, pDcGameScene, pGachapon){}
    /// <summary>
    /// For FIND n RANDOM TARGETS
    /// </summary>
    protected override void FindRandomTargets()
    {
        // Random.Range with integers excludes the maximum, so any row from 0 to H-1 may be chosen;
        // column 0 only supplies the row.
        int randomIndex = Random.Range(0, dcGameScene.BoardHeight);
        GameTile<Transform> selectedTile = dcGameScene.DCGameBoardProperty[0, randomIndex];
        IdentifyTargetsFromSelectedTile(selectedTile);
    }
	
	
    protected override void IdentifyTargetsFromSelectedTile(GameTile<Transform> selectedTile)
    {
        int rowNumberIndex = (int)selectedTile.Y;
        gachapon.targets = new List<GameTile<Transform>>();

        // Scans from left to right, so with a limit of 3 the first three tiles that pass the check
        // are taken; the Contains test skips repeats.
        for (int i = 0; i < dcGameScene.BoardWidth && gachapon.targets.Count < gachapon.GetCurrentTargetLimit(); i++)
        {
            GameTile<Transform> aTile = dcGameScene.DCGameBoardProperty[i, rowNumberIndex];
            if (gachapon.targets.Contains(aTile))
            {
                continue;
            }
            
			if(gachapon.CategoryCheckThisTilePlease(aTile))
			{
				gachapon.targets.Add(aTile);
				if(gachapon.targets.Count >= dcGameScene.BoardWidth)
				{
					return;
				}
			}
            
        }
    }
}
