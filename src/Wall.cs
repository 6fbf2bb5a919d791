/*
 * A Cube that can be broken MaxLevel times. Break lowers Level and calls Combine(0.5f), and when
 * that combine ends destroyed, the destroyed flag is undone while Level is still above zero. Dir
 * flags and the INDEX constants map a wall side to an array slot, and GetOppositeWall gives the
 * matching side on the neighbouring cell.
 */
using System;
using UnityEngine;

public class Wall : Cube
{
    /// <summary>
    /// A flags enum, so one value can hold several sides, but DirToIndex maps only single sides:
    /// Left|Top (5) gives INDEX_NONE.
    /// </summary>
    [Flags]
    public enum Dir
    {
        None    = 0,
        Left    = 1,
        Right   = 2,
        Top     = 4,
        Bottom  = 8
    }

    public const int INDEX_NONE     = -1;
    public const int INDEX_LEFT     =  0;
    public const int INDEX_RIGHT    =  1;
    public const int INDEX_TOP      =  2;
    public const int INDEX_BOTTOM   =  3;

    public bool Unbreakable;
    public int MaxLevel;

    public int Level { get; protected set; }

    public bool IsBreaking { get; protected set; }

    #region NGUI

    protected override void Start()
    {
        base.Start();

        IsBreaking = false;
        // A wall begins with all MaxLevel hits remaining.
        Level = MaxLevel;
    }

    #endregion

    #region Reset

    public override void Reset()
    {
        base.Reset();

        IsBreaking = false;
        Level = MaxLevel;
    }

    #endregion

    #region Gameplay

    public virtual void Break()
    {
        if (Unbreakable)
        {
            return;
        }

        // IsBreaking is what lets updateCombined tell a break from any other combine.
        Combine(0.5f);

        IsBreaking = true;
        Level--;
    }

    protected override void updateCombined()   {
        base.updateCombined();

        // With MaxLevel 2, the first break leaves Level 1 and the wall is restored; the second
        // leaves Level 0 and it stays destroyed.
        if (IsBreaking && IsDestroyed)
        {
            IsBreaking = false;

            // Revert the destroy state if some half destroyed walls still left
            if (Level > 0)
            {
                IsDestroyed = false;
            }

            // Resets any rotation left by the combine.
            transform.rotation = Quaternion.identity;
        }
    }

    #endregion

    public override string ToString()
    {
        // Unbreakable walls print "-" and others print their remaining hits.
        return Unbreakable ? "-" : Level.ToString();
    }

    public static int DirToIndex(Dir wall)
    {
        switch (wall)
        {
            case Dir.None: return INDEX_NONE;
            case Dir.Left: return INDEX_LEFT;
            case Dir.Right: return INDEX_RIGHT;
            case Dir.Top: return INDEX_TOP;
            case Dir.Bottom: return INDEX_BOTTOM;
            default: return INDEX_NONE;
        }
    }

    /// <summary>
    /// Top subtracts from y, so y grows downward: Left at (3,5) gives Right at (2,5). None or
    /// combined flags throw.
    /// </summary>
    public static void GetOppositeWall(Dir wall, int x, int y, out Dir oppositeWall, out int oppositeX, out int oppositeY)
    {
        switch (wall)
        {
            case Dir.Left:
                oppositeWall    = Dir.Right;
                oppositeX       = x - 1; 
                oppositeY       = y;
                break;

            case Dir.Right:
                oppositeWall    = Dir.Left;
                oppositeX       = x + 1;
                oppositeY       = y;
                break;

            case Dir.Top:
                oppositeWall    = Dir.Bottom;
                oppositeX       = x;
                oppositeY       = y - 1;
                break;

            case Dir.Bottom:
                oppositeWall    = Dir.Top;
                oppositeX       = x;
                oppositeY       = y + 1;
                break;

            default:
                throw new ArgumentOutOfRangeException("wall");
        }
    }
}
