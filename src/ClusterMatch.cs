/*
 * A set of matched tiles gathered from several combinations; a tile is held once however often
 * it is added.
 */
using System.Collections.Generic;

public class ClusterMatch<T>
{
	private List<GameTile<T>> tiles = new List<GameTile<T>>();

	public int Count
	{
		get { return tiles.Count; }
	}

	public void AddTileToCluster(GameTile<T> tile)
	{
		if (!tiles.Contains(tile))
		{
			tiles.Add(tile);
		}
	}

	public GameTile<T> GetTileAt(int index)
	{
		return tiles[index];
	}

	public void ClearCluster()
	{
		tiles.Clear();
	}
}
