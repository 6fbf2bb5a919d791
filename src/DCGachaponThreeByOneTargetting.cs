/*
 * Targets three horizontally adjacent tiles: the seed and its left and right neighbours.
 * FindRandomTargets shuffles the interior cells in xyValues and takes the first that passes
 * gachapon.CategoryCheckThisTilePlease as the seed. IdentifyTargetsFromSelectedTile then replaces
 * gachapon.targets with the cells of the line that are on the board and pass that check. xyValues
 * comes from InitializeRandomIndexers, which must have run first.
 */
using UnityEngine;
using System.Collections.Generic;

public class DCGachaponThreeByOneTargetting : DCGachaponTargettingSystem
{
	public DCGachaponThreeByOneTargetting(int pBoardWidth, int pBoardHeight, DiggyCubesGameScene pDcGameScene, DCGachapon pGachapon): base(pBoardWidth, pBoardHeight, pDcGameScene, pGachapon)
	{
	}
	
	protected override void FindRandomTargets()
	{
        Shuffle<Vector2>(xyValues);
	    // Stops at the first passing cell. If none passes, gachapon.targets is not replaced.
	    for(int i = 0; i < xyValues.Count; i++)
		{
            GameTile<Transform> candidateTarget = dcGameScene.DCGameBoardProperty[(int)xyValues[i].x, (int)xyValues[i].y];
            bool targettingForCategoryResult = gachapon.CategoryCheckThisTilePlease(candidateTarget);
			if (targettingForCategoryResult == true)
            {
                IdentifyTargetsFromSelectedTile(candidateTarget);
                break;
            }
        }
    }
	
    protected override void IdentifyTargetsFromSelectedTile(GameTile<Transform> selectedTile)
    {
        gachapon.targets = new List<GameTile<Transform>>();
        
        List<Vector2> validGameBoardXYLocations = new List<Vector2>();
        // Seeds from xyValues have x in 1 to BoardWidth-2, so all three cells are in range for
        // them. The bounds check below matters only for a tile on an edge column.
        validGameBoardXYLocations.Add(new Vector2(selectedTile.X - 1, selectedTile.Y));
        validGameBoardXYLocations.Add(new Vector2(selectedTile.X, selectedTile.Y));
        validGameBoardXYLocations.Add(new Vector2(selectedTile.X + 1, selectedTile.Y));
        
        for (int i = 0; i < validGameBoardXYLocations.Count; i++)
        {
            if (validGameBoardXYLocations[i].y < 0
				|| validGameBoardXYLocations[i].y >= dcGameScene.BoardHeight
                || validGameBoardXYLocations[i].x < 0
				|| validGameBoardXYLocations[i].x >= dcGameScene.BoardWidth)
            {
                continue;
            }
            
			GameTile<Transform> candidateTarget = dcGameScene.DCGameBoardProperty[(int)validGameBoardXYLocations[i].x, (int)validGameBoardXYLocations[i].y];
            bool targettingForCategoryResult = gachapon.CategoryCheckThisTilePlease(candidateTarget);
            // Cells that fail the category check are dropped, so fewer than three targets may
            // result.
            if (targettingForCategoryResult == true)
            {            
                gachapon.targets.Add(candidateTarget);
            }
        }
	}
	
	protected override void InitializeRandomIndexers()
	{
        xValues = new List<int>();
        yValues = new List<int>();
        xyValues = new List<Vector2>();
		
        // Interior columns 1 to BoardWidth-2 and rows 1 to BoardHeight-2; on a board 3 wide, only
        // column 1 qualifies.
        for (int i = 1; i < dcGameScene.BoardWidth - 1; i++)
        {
            xValues.Add(i);
        }

        for (int i = 1; i < dcGameScene.BoardHeight - 1; i++)
        {
            yValues.Add(i);
        }

        for (int i = 1; i < dcGameScene.BoardWidth - 1; i++)
        {
            for (int j = 1; j < dcGameScene.BoardHeight - 1; j++)
            {
                xyValues.Add(new Vector2(i, j));
            }
        }
    }
}
