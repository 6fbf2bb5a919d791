/*
 * Static helpers that judge, without moving anything, whether tiles can take part in a swap and
 * whether a swap around a tile could make a match. IsGameTileSwappable is the base test.
 * HasValidNeighbors and the four directional checks call it with blockers excluded, while
 * IsSameType calls it with combinable blockers allowed. CheckMatchFromTestSwap runs CheckForMatch
 * from each swappable orthogonal neighbour in the order top, bottom, left, right and stops at the
 * first hit. CheckForMatch searches outward from one tile across neighbours of the same type.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;

public class DCMatchCheck : MonoBehaviour 
{
	/// <summary>
	/// Returns false for a null tile, a tile that is not Normal, or a tile with no cube in layer 1.
	/// A blocker counts only when checkMatch is true and the blocker is combinable; every other
	/// tile counts as swappable.
	/// </summary>
	public static bool IsGameTileSwappable(DiggyCubesGameScene gameScene, GameTile<Transform> gameTile, bool checkMatch = false)
	{
		if (gameTile == null)
			return false;

		// We don't match tiles that are not Normal.
		bool isNormal = gameScene.IsTileNormal(gameTile); 
		if(!isNormal) 
			return false;

		// Get the Cube object and check it.
		Cube cube = GameScene.GetCubeFromGameTile(gameTile, 1);
		if(cube == null) return false;


		// If the cube is a Blocker, we don't match it.
		// Get the Blocker and make sure it can match.
		DCBlocker blocker = DiggyCubesGameScene.GetBlockerFromGameTile(gameTile);
		if (blocker != null)  
		{
			// If we don't matter if it the block is combinatable we return false.
			if (checkMatch == false)
				return false;
			else
				return blocker.IsCombinable;	
		}

		// Anything else that we don't want to match with we can check here.
		return true;
	}

	public static bool HasValidNeighbors(DiggyCubesGameScene gameScene, GameTile<Transform> gameTile)
	{
		// Returns true at the first adjacent tile that passes IsGameTileSwappable with checkMatch
		// false, so blockers never count here; with no adjacent tiles the result is false.
		List<GameTile<Transform>> mextGameTile = gameScene.DCGameBoardProperty.AdjacentTiles((int)gameTile.X, (int)gameTile.Y);
		foreach(GameTile<Transform> adjacentTile in mextGameTile)
		{
			if(IsGameTileSwappable(gameScene, adjacentTile) == false)
				continue;

			return true;
		}
		return false;
	}

	public static bool CheckMatchFromTestSwap(DiggyCubesGameScene gameScene, GameTile<Transform> gameTile)
	{
		// The order only decides which check answers first; the result is true if any one
		// direction matches.
		if(CheckMatchFromTopSwap(gameScene, gameTile) == true)
			return true;

		if(CheckMatchFromBottomSwap(gameScene, gameTile) == true)
			return true;

		if(CheckMatchFromLeftSwap(gameScene, gameTile) == true)
			return true;

		if(CheckMatchFromRightSwap(gameScene, gameTile) == true)
			return true;

		return false;
	}

	static bool CheckMatchFromTopSwap(DiggyCubesGameScene gameScene, GameTile<Transform> gameTile)
	{
		// The neighbour must itself be swappable before the search starts from it; a missing
		// neighbour fails because IsGameTileSwappable returns false on null.
		GameTile<Transform> topTile = gameScene.DCGameBoardProperty.GetTopTile(gameTile, 1);
		if(IsGameTileSwappable(gameScene, topTile)==false)
			return false;
		
		return CheckForMatch(gameScene, topTile);
	}

	static bool CheckMatchFromBottomSwap(DiggyCubesGameScene gameScene, GameTile<Transform> gameTile)
	{
		GameTile<Transform> bottomTile = gameScene.DCGameBoardProperty.GetBottomTile(gameTile, 1);
		if(IsGameTileSwappable(gameScene, bottomTile)==false)
			return false;
		
		return CheckForMatch(gameScene, bottomTile);
	}

	static bool CheckMatchFromLeftSwap(DiggyCubesGameScene gameScene,  GameTile<Transform> gameTile)
	{
		GameTile<Transform> leftTile = gameScene.DCGameBoardProperty.GetLeftTile(gameTile, 1);
		if(IsGameTileSwappable(gameScene, leftTile)==false)
			return false;
		
		return CheckForMatch(gameScene, leftTile);
	}
	
	static bool CheckMatchFromRightSwap(DiggyCubesGameScene gameScene, GameTile<Transform> gameTile)
	{
		GameTile<Transform> leftTile = gameScene.DCGameBoardProperty.GetRightTile(gameTile, 1);
		if(IsGameTileSwappable(gameScene, leftTile)==false)
			return false;
		
		return CheckForMatch(gameScene, leftTile);
	}
	
	static bool CheckForMatch(DiggyCubesGameScene gameScene, GameTile<Transform> gameTile)
	{
		
		bool match = false;
		
		// We use this to track what we've added to this list
		List<GameTile<Transform>> tilesToCheck = new List<GameTile<Transform>>();
		// One flag per cell, indexed Y * BoardWidth + X; on a board 8 wide, tile (3, 2) uses index
		// 19. New bool arrays start all false.
		bool[] visited = new bool[gameScene.BoardWidth * 
		                          gameScene.BoardHeight];
		Enumerable.Repeat(false, visited.Length);
		
		// Add the starting node to the list
		tilesToCheck.Add(gameTile);
		
		// Counters for the number of cubes in each direction.
		int topCount = 0;
		int botCount = 0;
		int leftCount = 0;
		int rightCount = 0;

		
		while(tilesToCheck.Count > 0) 
		{
			// Tiles are taken from the front and added at the back, so the search proceeds
			// breadth-first.
			GameTile<Transform> loopTile = tilesToCheck[0];
			tilesToCheck.RemoveAt(0);
			
			GameTile<Transform> topTile = gameScene.DCGameBoardProperty.GetTopTile(loopTile, 1);
			GameTile<Transform> botTile = gameScene.DCGameBoardProperty.GetBottomTile(loopTile, 1);
			GameTile<Transform> leftTile = gameScene.DCGameBoardProperty.GetLeftTile(loopTile, 1);
			GameTile<Transform> rightTile = gameScene.DCGameBoardProperty.GetRightTile(loopTile, 1);
			
			// A neighbour counts only when it exists, has not been queued before, and IsSameType
			// accepts it.
			bool topTileIsSameType = topTile == null || visited[(int)topTile.Y * gameScene.BoardWidth + 
			                                                    topTile.X] ? false : IsSameType(gameScene, loopTile, topTile);
			bool botTileIsSameType = botTile == null || visited[(int)botTile.Y * gameScene.BoardWidth + 
			                                                    botTile.X] ? false : IsSameType(gameScene, loopTile, botTile);
			bool leftTileIsSameType = leftTile == null || visited[(int)leftTile.Y * gameScene.BoardWidth + 
			                                                      leftTile.X] ? false : IsSameType(gameScene, loopTile, leftTile);
			bool rightTileIsSameType = rightTile == null || visited[(int)rightTile.Y * gameScene.BoardWidth + 
			                                                        rightTile.X] ? false : IsSameType(gameScene, loopTile, rightTile);
			
			// Same type on both opposite sides of one tile means a line of three through it, such
			// as the tiles above and below.
			if(topTileIsSameType && botTileIsSameType || leftTileIsSameType && rightTileIsSameType)
			{
				// A match was found, break out of the loop
				match = true;
				break;
			}
			else
			{
				// Check and see if we have 2 cubes in each direction
				if(topTileIsSameType)
				{
					topCount++;
					tilesToCheck.Add(gameScene.DCGameBoardProperty.GetTopTile(loopTile, 1));
					// Each tile is marked when it is queued, so another neighbour cannot queue it
					// a second time.
					visited[(int)tilesToCheck[tilesToCheck.Count - 1].Y * gameScene.BoardWidth + 
					        tilesToCheck[tilesToCheck.Count - 1].X] = true;
				}
				if(botTileIsSameType)
				{
					botCount++;
					
					tilesToCheck.Add(gameScene.DCGameBoardProperty.GetBottomTile(loopTile, 1));
					visited[(int)tilesToCheck[tilesToCheck.Count - 1].Y * gameScene.BoardWidth + 
					        tilesToCheck[tilesToCheck.Count - 1].X] = true;
				}
				if(leftTileIsSameType)
				{
					leftCount++;
					
					tilesToCheck.Add(gameScene.DCGameBoardProperty.GetLeftTile(loopTile, 1));
					visited[(int)tilesToCheck[tilesToCheck.Count - 1].Y * gameScene.BoardWidth + 
					        tilesToCheck[tilesToCheck.Count - 1].X] = true;
				}
				if(rightTileIsSameType)
				{
					rightCount++;
					
					tilesToCheck.Add(gameScene.DCGameBoardProperty.GetRightTile(loopTile, 1));
					visited[(int)tilesToCheck[tilesToCheck.Count - 1].Y * gameScene.BoardWidth + 
					        tilesToCheck[tilesToCheck.Count - 1].X] = true;
				}
				
				// The counters add up across the whole search rather than along one line. For
				// example, the start tile sees a same-type tile above it (topCount 1), and that
				// tile sees another above it (topCount 2), which makes a vertical three.
				if(topCount >= 2 || botCount >= 2 || leftCount >= 2 || rightCount >= 2)
				{
					match = true;
					break;
				}
			}
		}

		tilesToCheck.Clear();
		// False here means the queue ran out before either match condition held.
		return match;
		
	}
	
	
	/// <summary>
	/// Both tiles must pass IsGameTileSwappable with checkMatch true, so combinable blockers take
	/// part. An eel on either side matches any type; otherwise the cube types must be equal.
	/// </summary>
	static bool IsSameType(DiggyCubesGameScene gameScene, GameTile<Transform> first, GameTile<Transform> second)
	{
		// If one of the tiles is not Normal, we'll return false.
		if(!IsGameTileSwappable(gameScene, first, true) || 
		   !IsGameTileSwappable(gameScene, second, true) )
		{
			return false;	
		}
				
		DCCube firstCube = GameScene.GetCubeFromGameTile(first) as DCCube;
		DCCube secondCube = GameScene.GetCubeFromGameTile(second) as DCCube;
		
		return firstCube.IsEel() || secondCube.IsEel() || firstCube.Type == secondCube.Type;
	}
	
	static public DCCube GetDCCube(GameTile<Transform> gameTile)
	{
		// The as cast yields null when the cube is not a DCCube.
		return GameScene.GetCubeFromGameTile(gameTile) as DCCube;
	}
}
