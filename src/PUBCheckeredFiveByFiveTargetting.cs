/*
 * Chooses the targets for one board effect. It picks a random interior tile that passes the
 * gachapon's category check, then adds every tile in the 5 by 5 square around it that is on the
 * same checkerboard colour, lies on the board and also passes the check. InitializeRandomIndexers
 * must build the coordinate lists before FindRandomTargets uses them.
 */
using UnityEngine;
using System.Collections.Generic;

public class PUBCheckeredFiveByFiveTargetting : DCPubTargetingSystem {

	public PUBCheckeredFiveByFiveTargetting (DCGachapon pGachapon) : base(pGachapon)
	{
	}
	
	protected override void FindRandomTargets()
	{
		// After the shuffle the first targetable tile is chosen; if no tile passes, the targets
		// are left as they were.
		DCPubTargetingSystem.Shuffle<Vector2>(xyValues);
		DiggyCubesGameScene dcgs = DiggyCubesGameScene.Instance;
		for (int i = 0; i < xyValues.Count; i++) 
		{
			GameTile<Transform> tile = dcgs.DCGameBoardProperty[(int)xyValues[i].x, (int)xyValues[i].y];
			bool targetable = gachapon.CategoryCheckThisTilePlease(tile);
			if (targetable)
			{
				IdentifyTargetsFromSelectedTile(tile);
				break;
			}
		}
	}
	
	protected override void IdentifyTargetsFromSelectedTile(GameTile<Transform> selectedTile)
	{
		gachapon.targets = new List<GameTile<Transform>>();
		List<Vector2> bunchOfValidGuys = new List<Vector2>();
		bunchOfValidGuys.Add(new Vector2(selectedTile.X, selectedTile.Y));
		
		int X = (int) selectedTile.X;
		int Y = (int) selectedTile.Y;
		
		// A cell is kept when its x and y offsets are both even or both odd, which means the same
		// checkerboard colour. From (4,4), the cells (5,5) and (6,4) are kept but (5,4) is not,
		// which gives 13 cells including the centre.
		for (int xIndex = X-2; xIndex <= X+2; xIndex++)
			for (int yIndex = Y-2; yIndex <= Y+2; yIndex++)
			{
			if (xIndex == X && yIndex == Y) { continue; }
				
			int xDiff = Mathf.Abs (X - xIndex);
			int yDiff = Mathf.Abs (Y - yIndex);
			bool valid = (xDiff % 2 == 0 && yDiff % 2 == 0) || (xDiff % 2 == 1 && yDiff % 2 == 1);
			if (valid)
			{
				bunchOfValidGuys.Add(new Vector2(xIndex, yIndex));
			}
		}
		
		DiggyCubesGameScene dcgs = DiggyCubesGameScene.Instance;
		int BoardWidth = dcgs.BoardWidth;
		int BoardHeight = dcgs.BoardHeight;
		
		for (int i = 0; i < bunchOfValidGuys.Count; i++) 
		{
			// The centre is at least one cell from the edge, but an offset of two can still fall
			// outside the board, for example x = -1 from centre x = 1, so such cells are skipped.
			if (bunchOfValidGuys[i].y < 0 || bunchOfValidGuys[i].y >= BoardHeight ||
				bunchOfValidGuys[i].x < 0 || bunchOfValidGuys[i].x >= BoardWidth) 
			{
				continue;
			}
			GameTile<Transform> tile = dcgs.DCGameBoardProperty[(int)bunchOfValidGuys[i].x, (int)bunchOfValidGuys[i].y];
			bool targetable = gachapon.CategoryCheckThisTilePlease(tile);
			if (targetable)
			{
				gachapon.targets.Add(tile);
			}
		}
	}
	
	protected override void InitializeRandomIndexers()
	{
		xValues = new List<int>();
		yValues = new List<int>();
		xyValues = new List<Vector2>();
		
		DiggyCubesGameScene dcgs = DiggyCubesGameScene.Instance;
		int BoardWidth = dcgs.BoardWidth;
		int BoardHeight = dcgs.BoardHeight;
		
		// Only interior cells are candidates and the outer ring is left out. Width 7 and height 5
		// give x from 1 to 5, y from 1 to 3, and 15 pairs.
		for (int x = 1; x < BoardWidth-1; x++) 
		{
			xValues.Add(x);
		}
		for (int y = 1; y < BoardHeight-1; y++) 
		{
			yValues.Add(y);
		}
		
		for (int x = 1; x < BoardWidth-1; x++)
		{
			for (int y = 1; y < BoardHeight-1; y++)
			{
				xyValues.Add(new Vector2(x, y));
			}
		}
	}
}
