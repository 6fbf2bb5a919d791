/*
 * Targets tiles in three adjacent rows. FindRandomTargets picks a random centre row from yValues
 * and collects tiles that pass gachapon.CategoryCheckThisTilePlease across the columns in xValues.
 * It stops at numberOfTargets or after the first band that produced any target.
 * IdentifyTargetsFromSelectedTile instead takes rows Y-1 to Y+1 around a chosen tile across the
 * whole board width.
 */
using UnityEngine;
using System.Collections.Generic;

public class DCGachaponTripleRowTargetting : DCGachaponTargettingSystem
{
	public DCGachaponTripleRowTargetting(int pBoardWidth, int pBoardHeight, DiggyCubesGameScene pDcGameScene, DCGachapon pGachapon): base(pBoardWidth, pBoardHeight, pDcGameScene, pGachapon)
	{
	}

	protected override void FindRandomTargets()
	{
        DCGachapon gachaponToUse = this.gachapon;
        Shuffle<int>(yValues);

        // Targets are added to whatever list gachapon.targets already holds; this method does not
        // create a new one.
        for (int i = 0; i < yValues.Count; i++)
        {
            int index = yValues[i];
            int[] candidateRows = new int[3] { index - 1, index, index + 1 };
            
            // Rows outside the board are skipped, so a centre row of 0 gives a band of two rows.
            for (int j = 0; j < candidateRows.Length; j++)
            {
                if (candidateRows[j] < 0
                    || candidateRows[j] >= dcGameScene.BoardHeight)
                {
                    continue;
                }
                
                for (int k = 0; k < xValues.Count; k++)
                {
    				GameTile<Transform> candidateTarget = dcGameScene.DCGameBoardProperty[xValues[k], candidateRows[j]];
                    bool targettingForCategoryResult = true;
					
			        targettingForCategoryResult = gachaponToUse.CategoryCheckThisTilePlease(candidateTarget);
			        if (targettingForCategoryResult == true)
                    {
                        gachaponToUse.targets.Add(candidateTarget);
                        
                        if (gachaponToUse.targets.Count >= numberOfTargets)
                        {
                            break;
                        }
                    }
                }

                // Leaves the row loop once the limit is met, after the inner break has left the
                // column loop.
                if (gachaponToUse.targets.Count >= numberOfTargets)
                {
                    break;
                }
            }

            // The first centre row with any hit ends the search.
            if (gachaponToUse.targets.Count > 0)
            {
                break;
            }
        }
    }

    protected override void IdentifyTargetsFromSelectedTile(GameTile<Transform> selectedTile)
    {
        gachapon.targets = new List<GameTile<Transform>>();
        int currentTileIdentifiedVerticalPosition = (int)selectedTile.Y;

        // Rows Y-1 to Y+1, clipped to the board.
        for (int i = currentTileIdentifiedVerticalPosition - 1; i <= currentTileIdentifiedVerticalPosition + 1; i++)
        {
            if (i < 0
                || i >= dcGameScene.BoardHeight)
            {
                continue;
            }

            // Every column from 0 is scanned, not only those in xValues.
            for (int j = 0; j < dcGameScene.BoardWidth; j++)
            {
                GameTile<Transform> candidateTarget = dcGameScene.DCGameBoardProperty[j, i];
                // Skips tiles that are already listed.
                if (gachapon.targets.Contains(candidateTarget))
                {
                    continue;
                }
                
                bool targettingForCategoryResult = gachapon.CategoryCheckThisTilePlease(candidateTarget);

				if (targettingForCategoryResult == true)
                {
                    gachapon.targets.Add(candidateTarget);
                    
                    // BoardWidth * 3 is the size of three full rows, 24 on a width of 8. The early
                    // return fires only when all three rows are in range and every tile passed.
                    if (gachapon.targets.Count >= dcGameScene.BoardWidth * 3)
                    {
                        return;
                    }
                }
            }
        }
    }
}
