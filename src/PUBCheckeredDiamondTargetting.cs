/*
 * Targets a checkered diamond of nine tiles around an anchor: the anchor, its four diagonal
 * neighbours, and the four cells two steps away along its row and column. Cells that fall off the
 * board or fail the gachapon's category check are dropped. The random anchor comes from shuffling
 * the interior cells that InitializeRandomIndexers lists and taking the first that passes the
 * check.
 */
using UnityEngine;
using System.Collections.Generic;

public class PUBCheckeredDiamondTargetting : DCPubTargetingSystem
{
	public PUBCheckeredDiamondTargetting(DCGachapon pGachapon) : base(pGachapon)
	{
	}
	
	override protected void FindRandomTargets()
	{
		Shuffle(xyValues);
		DiggyCubesGameScene mGameScene = DiggyCubesGameScene.Instance;
		
		for (int i = 0; i < xyValues.Count; i++)
		{
			GameTile<Transform> tile = mGameScene.DCGameBoardProperty[(int) xyValues[i].x, (int) xyValues[i].y];
			
			bool result = gachapon.CategoryCheckThisTilePlease(tile);
			if (result)
			{
				IdentifyTargetsFromSelectedTile(tile);
				break;
			}
		}
	}    
	
	override protected void IdentifyTargetsFromSelectedTile(GameTile<Transform> selectedTile)
	{
		gachapon.targets = new List<GameTile<Transform>>();
		
		List<Vector2> xyValuesTemp = new List<Vector2>();

		xyValuesTemp.Add( new Vector2(selectedTile.X, selectedTile.Y) );
		
		
		int X = (int) selectedTile.X, Y = (int) selectedTile.Y;
		
		for (int i = X - 2; i <= X + 2; i++)
		{
			for (int j = Y - 2; j <= Y + 2; j++)
			{
				
				if (i == X && j == Y)
					continue;
								
				int difX = Mathf.Abs(X - i);
				int difY = Mathf.Abs(Y - j);
				
				// Keeps offsets whose x and y distances share parity. With the centre skipped and
				// the (2, 2) corners removed, this leaves (±1, ±1), (0, ±2) and (±2, 0), so anchor
				// (5, 5) adds (4, 4), (6, 6), (5, 3), (3, 5) and the like.
				bool isCandidateBlank = ( (difX %2 == 0) && (difY %2 == 0) ) || ((difX %2 == 1) && (difY %2 == 1) );
				bool isOnCorner = (difX == 2) && (difY == 2);
				
				if (isCandidateBlank && !isOnCorner)
				{
					xyValuesTemp.Add( new Vector2(i, j));
				}
			}
		}
		
		DiggyCubesGameScene mGameScene = DiggyCubesGameScene.Instance;
		int BOARD_WIDTH = mGameScene.BoardWidth;
		int BOARD_HEIGHT = mGameScene.BoardHeight;		
		
		// Edge anchors lose the cells that fall off the board; (0, 0) keeps itself, (1, 1), (0, 2)
		// and (2, 0).
		for (int i = 0; i < xyValuesTemp.Count; i++)
		{
			if (xyValuesTemp[i].y < 0 || xyValuesTemp[i].y >= BOARD_HEIGHT)
				continue;
			if (xyValuesTemp[i].x < 0 || xyValuesTemp[i].x >= BOARD_WIDTH)
				continue;
			GameTile<Transform> tile = mGameScene.DCGameBoardProperty[(int) xyValuesTemp[i].x, (int) xyValuesTemp[i].y];
			
			bool result = gachapon.CategoryCheckThisTilePlease(tile);
			if (result)
			{
				gachapon.targets.Add( tile );
			}
		}
	}
	
	override protected void InitializeRandomIndexers()
	{
		xValues = new List<int>();
		yValues = new List<int>();
		xyValues = new List<Vector2>();
		
		DiggyCubesGameScene mGameScene = DiggyCubesGameScene.Instance;
		int BOARD_WIDTH = mGameScene.BoardWidth;
		int BOARD_HEIGHT = mGameScene.BoardHeight;		
	
		for (int i = 1; i < BOARD_WIDTH - 1; i++)
		{
			xValues.Add(i);
		}
		for (int j = 1; j < BOARD_HEIGHT - 1; j++)
		{
			yValues.Add(j);
		}

		for (int i = 1; i < BOARD_WIDTH - 1; i++)
		{
			for (int j = 1; j < BOARD_HEIGHT - 1; j++)
			{
				xyValues.Add(new Vector2(i, j));
			}
		}
	}
}
