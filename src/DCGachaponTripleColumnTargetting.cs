/*
 * Targets tiles in a band of three adjacent columns chosen at random. FindRandomTargets shuffles
 * xValues and takes each entry in turn as the middle of a band. It collects tiles that pass
 * gachapon.CategoryCheckThisTilePlease from the rows listed in yValues, up to numberOfTargets. The
 * first band that yields any target ends the search.
 */
using UnityEngine;
using System.Collections.Generic;

public class DCGachaponTripleColumnTargetting : DCGachaponTargettingSystem
{
	public DCGachaponTripleColumnTargetting(int pBoardWidth, int pBoardHeight, DiggyCubesGameScene pDcGameScene, DCGachapon pGachapon): base(pBoardWidth, pBoardHeight, pDcGameScene, pGachapon)
	{
	}
	
	protected override void FindRandomTargets()
	{
        Shuffle<int>(xValues);
        // Cleared before the search, so only tiles from the chosen band end up as targets.
        gachapon.targets = new List<GameTile<Transform>>();
     
        for (int i = 0; i < xValues.Count; i++)
        {
            int index = xValues[i];
            int[] candidateColumns = new int[3] { index - 1, index, index + 1 };
            
            // The loop also stops once numberOfTargets is reached. With a limit of 5 and 3 hits in
            // the first column, the second column adds 2 and the third is not scanned.
            for (int j = 0; j < candidateColumns.Length && gachapon.targets.Count < numberOfTargets; j++)
            {
                // An edge band loses the column outside the board.
                if (candidateColumns[j] < 0
                    || candidateColumns[j] >= dcGameScene.BoardWidth)
                {
                    continue;
                }
                
                for (int k = 0; k < yValues.Count; k++)
                {
    				GameTile<Transform> candidateTarget = dcGameScene.DCGameBoardProperty[candidateColumns[j], yValues[k]];
                    bool targettingForCategoryResult = true;

			        targettingForCategoryResult = gachapon.CategoryCheckThisTilePlease(candidateTarget);
			        if (targettingForCategoryResult == true)
                    {
                        gachapon.targets.Add(candidateTarget);
                        
                        if (gachapon.targets.Count >= numberOfTargets)
                        {
                            break;
                        }
                    }
                }
            }

            // Bands with no passing tile are passed over. The first band with any hit ends the
            // search, even if it holds fewer than numberOfTargets.
            if (gachapon.targets.Count > 0)
            {
                break;
            }
        }
    }

    protected override void IdentifyTargetsFromSelectedTile(GameTile<Transform> selectedTile)
    {
    }
}
