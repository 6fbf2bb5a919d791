/*
 * Groups the line matches that form one combination and answers questions across them: how many
 * tiles they hold, whether vertical and horizontal lines both occur, and which tile best marks
 * where lines cross. Tile lookups go through isInCombination and isInLineMatch, which compare grid
 * coordinates against each line's tile list.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

// describe combination of match process.
public class Combination<T> 
{
    // all valid cube match for combination.
    public List<LineMatch<T>> Matches;
    
    // find all valid match per combination occurrence.
    public Combination()
    {
        Matches = new List<LineMatch<T>>();
    }
    
    // return total match count.
    public int Count
    {
        get
        {
            int count = 0;

            foreach (LineMatch<T> match in Matches)
            {
                // A tile shared by two lines is counted in each, so an L of two three-tile lines
                // sharing a corner gives 6.
                count += match.Tiles.Count;
            }

            return count;
        }
    }

    // return type of match [ True = L match, T match ] -or- [ False = Else ].
    public bool IsLorT
    {
        get
        {
            bool isVertical   = false;
            bool isHorizontal = false;

            foreach (LineMatch<T> match in Matches)
            {
                // Vertical is tested first, so a one-tile line counts as vertical; the result
                // needs at least one vertical and one horizontal line.
                if( match.IsVertical() )
                {
                    isVertical = true;
                }
                else if( match.IsHorizontal() )
                {
                    isHorizontal = true;
                }
            }

            return isVertical && isHorizontal;
        }
    }
    
    // find the intersection occurrence.
    public GameTile<T> findIntersectionTile()
    {
        int matchIntersectionBiggestCount   = 0;
        GameTile<T> matchIntersectionTile   = null;

        // find all match within
        foreach (LineMatch<T> match in Matches)
        {
            foreach (GameTile<T> tile in match.Tiles)
            {
                // Counts neighbours that belong to another line of this combination but not to the
                // tile's own line.
                int countAdjacentMatchPiece = 0;
                int x                       = (int)tile.X;
                int y                       = (int)tile.Y;

                // count all adjacent match instance.
                if (isInCombination( x + 1, y ) && ! isInLineMatch( match, x + 1, y ))
                {
                    countAdjacentMatchPiece++;
                }
                if (isInCombination( x - 1, y ) && ! isInLineMatch( match, x - 1, y ))
                {
                    countAdjacentMatchPiece++;
                }
                if (isInCombination( x, y + 1 ) && ! isInLineMatch( match, x, y + 1 ))
                {
                    countAdjacentMatchPiece++;
                }
                if (isInCombination( x, y - 1 ) && ! isInLineMatch( match, x, y - 1 ))
                {
                    countAdjacentMatchPiece++;
                }

                // exit
                if (countAdjacentMatchPiece == 4)
                {
                    // Four such neighbours is the most possible, so the search stops at once.
                    return tile;
                }

                // next.
                if (countAdjacentMatchPiece <= matchIntersectionBiggestCount)
                {
                    // Ties keep the earlier tile, and a tile with no such neighbour is never
                    // chosen, so null comes back when no lines touch.
                    continue;
                }

                // container.
                matchIntersectionBiggestCount   = countAdjacentMatchPiece;
                // Example: with a horizontal line at y 0, x 0 to 2, listed before a vertical line
                // at x 1, y 0 to 2, tile (1, 0) has (1, 1) as a neighbour from the other line,
                // scores 1 and is returned.
                matchIntersectionTile           = tile;
            }
        }

        return matchIntersectionTile;
    }
    #region internal function
    
    // validate a given coordinate within the match status.
    private bool isInCombination (int x, int y)
    {
        foreach (LineMatch<T> match in Matches)
        {
            if( isInLineMatch( match, x, y ) )
            {
                return true;
            }
        }

        return false;
    }
    
    // validate a given tiles with match status.
    private bool isInLineMatch (LineMatch<T> match, int x, int y)
    {
        foreach (GameTile<T> tile in match.Tiles)
        {
            if (tile.X == x && tile.Y == y)
            {
                return true;
            }
        }

        return false;
    }

    #endregion

   
    // get all tiles in match cross.
    public IEnumerable AllTiles()
    {
        foreach (LineMatch<T> match in Matches)
        {
            foreach (GameTile<T> tile in match.Tiles)
            {
                // Tiles are yielded lazily, line by line, so a shared tile appears once per line.
                yield return tile;
            }
        }
    }
}
