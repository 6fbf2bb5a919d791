/*
 * The board of the DiggyCubes scene: a GameBoard with a visitor over every tile, a shuffle limited
 * to a list of target tiles (a PUB's area shuffle) and a random tile pick.
 */
using System;
using System.Collections.Generic;

public class DCGameBoard<T> : GameBoard<T>
{
	// calls action for every tile, row by row from the top
	public void ForEachGameTile(Action<GameTile<T>> action)
	{
		foreach (GameTile<T> tile in AllTilesByRow())
		{
			action(tile);
		}
	}

	// the in-bounds tiles next to (x, y): up, right, down, left
	public new List<GameTile<T>> AdjacentTiles(int x, int y)
	{
		return new List<GameTile<T>>(base.AdjacentTiles(x, y));
	}

	// a tile picked at random over the whole board
	public GameTile<T> GetRandomTile()
	{
		return this[UnityEngine.Random.Range(0, Width), UnityEngine.Random.Range(0, Height)];
	}

	// ShuffleBoard restricted to the given tiles: only the shufflable cubes among them trade places
	public void ShuffleBoardTargets(HasShufflableCubeDelegate hasShufflable, ShuffleTileDelegate shuffleTile, List<GameTile<T>> targets)
	{
		ShuffleBoard(tile => targets.Contains(tile) && hasShufflable(tile), shuffleTile);
	}
}
