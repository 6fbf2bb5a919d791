/*
 * Holds a board tile's grid position, a move target and the position it left, plus a payload of
 * type T. IsMoving stays true until SetPosition reaches the target or ClearTarget is called, and
 * tile comparisons use only the current X and Y.
 */
using UnityEngine;

public abstract class IGameTile
{	
	public uint X { get; protected set; }
	
	public uint Y { get; protected set; }

	public uint TargetX { get; protected set; }

	public uint TargetY { get; protected set; }

	public uint PrevX { get; protected set; }

	public uint PrevY { get; protected set; }
}

public class GameTile<T> : IGameTile
{
	public T UserData;

	public void SetPosition(uint x, uint y)
	{
		X = x;
		Y = y;
	}

	public void SetTarget(uint x, uint y)
	{
		TargetX = x;
		TargetY = y;
		// Prev is captured from the current position at the moment the target is set.
		PrevX = X;
		PrevY = Y;
	}

	public void ClearTarget()
	{
		TargetX = X;
		TargetY = Y;
	}

	public bool IsMoving()
	{
		return TargetX != X || TargetY != Y;
	}

	public bool IsDropping()
	{
		return TargetY > Y;
	}
	
	public bool IsSameTile(GameTile<T> otherTile)
    {
        return X == otherTile.X && Y == otherTile.Y;
    }
    
    public bool IsAdjacentTo(GameTile<T> otherTile)
    {
        // Coordinates are uint, so at X or Y of 0 the minus one wraps to uint.MaxValue instead of
        // going negative.
        return X + 1 == otherTile.X && Y == otherTile.Y
            || X - 1 == otherTile.X && Y == otherTile.Y
            || Y + 1 == otherTile.Y && X == otherTile.X
            || Y - 1 == otherTile.Y && X == otherTile.X;
    }
    
    public bool IsLeftOf(GameTile<T> otherTile)
    {
        return otherTile.Y == Y && otherTile.X == X+1;
    }
    
    public bool IsRightOf(GameTile<T> otherTile)
    {
        return otherTile.Y == Y && otherTile.X == X-1;
    }
    
    public bool IsTopOf(GameTile<T> otherTile)
    {
        return otherTile.X == X && otherTile.Y == Y+1;
    }
    
    public bool IsBottomOf(GameTile<T> otherTile)
    {
        return otherTile.X == X && otherTile.Y == Y-1;
    }
    
    public static int Distance(GameTile<T> tileA, GameTile<T> tileB)
    {
         Vector2 tileAPosition = new Vector2(tileA.X, tileA.Y);
         Vector2 tileBPosition = new Vector2(tileB.X, tileB.Y);
        // Straight-line distance truncated to int: tiles at (0,0) and (1,1) are 1.41 apart, which
        // is returned as 1.
        return (int)Vector2.Distance(tileAPosition, tileBPosition);
    }
}
