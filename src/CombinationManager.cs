/*
 * Collects the matched lines that the board's match search reports into combinations. A line that
 * shares a tile with the lines of an existing combination joins it (crossing lines make one L or T
 * shape); a line that joins several combinations merges them into one. Other lines start a new
 * combination.
 */
using System.Collections.Generic;

public class CombinationManager<T>
{
	protected GameBoard<T> gameBoard;

	// the combinations found since the last Clear
	public List<Combination<T>> Combinations = new List<Combination<T>>();

	public CombinationManager(GameBoard<T> gameBoard)
	{
		this.gameBoard = gameBoard;
	}

	public void Clear()
	{
		Combinations.Clear();
	}

	// adds the line of count tiles that starts at startTile and steps by (xDir, yDir): (1, 0) is a
	// horizontal line, (0, 1) a vertical one
	public void AddCombination(GameTile<T> startTile, int count, int xDir, int yDir, GameBoard<T>.GetCubeTypeDelegate getType)
	{
		LineMatch<T> line = new LineMatch<T>();
		for (int i = 0; i < count; i++)
		{
			line.Tiles.Add(gameBoard[(int)startTile.X + i * xDir, (int)startTile.Y + i * yDir]);
		}

		Combination<T> joined = null;
		for (int i = 0; i < Combinations.Count; i++)
		{
			Combination<T> combination = Combinations[i];
			if (!sharesTile(combination, line) || getType(combination.Matches[0].Tiles[0]) != getType(startTile))
			{
				continue;
			}

			if (joined == null)
			{
				joined = combination;
			}
			else
			{
				// the line links two combinations: the later one moves into the first
				joined.Matches.AddRange(combination.Matches);
				Combinations.RemoveAt(i);
				i--;
			}
		}

		if (joined == null)
		{
			joined = new Combination<T>();
			Combinations.Add(joined);
		}
		joined.Matches.Add(line);
	}

	private static bool sharesTile(Combination<T> combination, LineMatch<T> line)
	{
		foreach (LineMatch<T> match in combination.Matches)
		{
			foreach (GameTile<T> tile in match.Tiles)
			{
				foreach (GameTile<T> lineTile in line.Tiles)
				{
					if (tile.IsSameTile(lineTile))
					{
						return true;
					}
				}
			}
		}
		return false;
	}
}
