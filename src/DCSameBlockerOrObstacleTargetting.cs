/*
 * Targets every tile that shares the selected tile's kind. If the tile carries a blocker, every
 * tile whose blocker has the same objective id is targeted; otherwise, if the tile is blocked,
 * every blocked tile with the same objective id is targeted. Treasure chest tiles give no targets,
 * and reselecting the tile last handled leaves the current list untouched.
 */
using UnityEngine;
using System.Collections.Generic;

public class DCSameBlockerOrObstacleTargetting : DCPubTargetingSystem
{
	private GameTile<Transform> previousSelected;

	public DCSameBlockerOrObstacleTargetting(DCGachapon pGachapon) : base(pGachapon)
	{
		gachapon.targets = new List<GameTile<Transform>>();
	}
	
	override protected void FindRandomTargets()
	{
		

		DiggyCubesGameScene mGameScene = DiggyCubesGameScene.Instance;
	
		// Scans column by column and stops at the first tile that is blocked or has a blocker and
		// is not a treasure chest, so on an unchanged board the same tile is picked each time.
		for (int i = 0; i < mGameScene.BoardWidth; i++)
		{
			for (int j = 0; j < mGameScene.BoardHeight; j++)
			{
				GameTile<Transform> tile = mGameScene.DCGameBoardProperty[i, j];
				DCTile dcTile = GameScene.GetTileFromObject(tile.UserData) as DCTile;


				
				bool isTargetTileCat1 = dcTile.IsBlocked == true;
				bool isTargetTileCat2 = false;
				DCBlocker bltr = BCGameSceneUtility.GetBlocker(tile);
				
				if (bltr != null)
				{
					isTargetTileCat2 = true;
				}

				if ((isTargetTileCat1 || isTargetTileCat2) && dcTile.ObjectiveIdProperty != ObjectiveId.Treasure_Chests)
				{
					IdentifyTargetsFromSelectedTile(tile);				
					return;
				}
			}
		}
	}
	
	override protected void IdentifyTargetsFromSelectedTile(GameTile<Transform> selectedTile)
	{
		// previousSelected is set before the null check, so a second null call also returns here
		// with the list already empty.
		if (previousSelected == selectedTile)
			return;
		
		previousSelected = selectedTile; 
		
		gachapon.targets = new List<GameTile<Transform>>();

		if (selectedTile == null)
			return;

		DCTile dcTile = GameScene.GetTileFromObject(selectedTile.UserData) as DCTile;
		DCBlocker dcBlocker = BCGameSceneUtility.GetBlocker(selectedTile);

		bool isTargetTileCat2 = false;
		bool isTargetTileCat1 = dcTile.IsBlocked;
		
		if (dcTile.ObjectiveIdProperty == ObjectiveId.Treasure_Chests)
		{
			gachapon.targets = new List<GameTile<Transform>>();
			return;
		}
		
		if (dcBlocker != null)
		{
			isTargetTileCat2 = true;
		}


		DiggyCubesGameScene mGameScene = DiggyCubesGameScene.Instance;
		
		
		for (int i = 0; i < mGameScene.BoardWidth; i++)
		{
			for (int j = 0; j < mGameScene.BoardHeight; j++)
			{
				GameTile<Transform> tile = mGameScene.DCGameBoardProperty[i, j];
				
				// The blocker test wins over the blocked test, so a blocked tile carrying a
				// blocker is matched by blocker id only.
				if (isTargetTileCat2)
				{
					DCBlocker tileAsBlocker = BCGameSceneUtility.GetBlocker(tile);
					
					if (tileAsBlocker == null)
						continue;
					
					if (tileAsBlocker.ObjectiveIdProperty == dcBlocker.ObjectiveIdProperty)
					{					
						gachapon.targets.Add(tile);								
					}
				}
				else if (isTargetTileCat1)
				{
					DCTile tileAsTile = GameScene.GetTileFromObject(tile.UserData) as DCTile;
					
					if (tileAsTile.IsBlocked == false)
						continue;
					
					if (tileAsTile.ObjectiveIdProperty == dcTile.ObjectiveIdProperty)
					{					
						gachapon.targets.Add(tile);								
					}
				}
				
			}
		}
	}
}
