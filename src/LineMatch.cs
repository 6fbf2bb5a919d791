/*
 * Holds the tiles of one matched line and tells whether they all share a column or a row.
 */
using System.Collections.Generic;
using UnityEngine;

// calculating if a tiles holds a valid match-3 combination.
public class LineMatch<T>
{
    // Tiles which consists a valid tiles.
    public List<GameTile<T>> Tiles;

    // default constructor - create new Tiles instance.
    public LineMatch()
    {
        Tiles = new List<GameTile<T>>( );
    }

    // validate if the tiles has a vertical match-3 combo
    public bool IsVertical()
    {
        for( int i = 1; i < Tiles.Count; i++ )
        {
            // Each tile's column is compared only with the first tile's; with zero or one tile,
            // both this and IsHorizontal return true.
            if( Tiles[0].X != Tiles[i].X )
            {
                return false;
            }
        }
        return true;
    }

     // validate if the tiles has a horizontal match-3 combo
    public bool IsHorizontal()
    {
        for( int i = 1; i < Tiles.Count; i++ )
        {
            if( Tiles[0].Y != Tiles[i].Y )
            {
                return false;
            }
        }
        return true;
    }
}
