/*
 * Stores walls on a width-by-height grid of cells, each holding side flags and one object per
 * side. Adding a wall to one side of a cell also marks the facing side of its neighbour with the
 * same object, and removal clears both. A flat list records every added object for enumeration.
 * CreateGrid must run before anything else. Queries cover single sides, the wall between two
 * cells, the walls crossed along a tile path, and the reverse lookup from an object to its cells.
 */
using System;
using System.Collections;
using System.Collections.Generic;

public class WallGrid<T>
{
    /// <summary>
    /// Rows first, so cells are addressed as walls[y][x].
    /// </summary>
    private WallData<T>[][] walls;
    private List<T> wallObjects;

    public WallGrid()
    {
    }

    /// <summary>
    /// x is the column and y the row; Top means y-1 and Bottom y+1. Positions outside the grid
    /// throw IndexOutOfRangeException.
    /// </summary>
    public WallData<T> this[int x, int y]
    {
        get { return walls[y][x]; }
        private set { walls[y][x] = value; }
    }

    public void CreateGrid(uint width, uint height)
    {
        // Every cell starts with no walls; until this runs, walls and wallObjects are null.
        walls = new WallData<T>[height][];
        for (var y = 0; y < height; y++)
        {
            walls[y] = new WallData<T>[width];
            for (var x = 0; x < width; x++)
            {
                walls[y][x] = new WallData<T>();
                walls[y][x].Walls = Wall.Dir.None;
            }
        }

        wallObjects = new List<T>();
    }

    public bool IsPositionValid(int x, int y)
    {
        return y >= 0 && y < walls.Length && x >= 0 && x < walls[y].Length;
    }

    public void AddWall(Wall.Dir wall, int x, int y, T userData)
    {
        // The object is appended even if it is already listed, so the list can hold duplicates.
        wallObjects.Add(userData);
        this[x, y].Walls |= wall;
        this[x, y].SetUserData(wall, userData);

        // For example, AddWall(Left, 3, 2, obj) marks Left on (3,2) and Right on (2,2), both
        // holding obj. On a grid edge, the neighbour is invalid and only the given cell changes;
        // any other value takes the default branch and also touches only that cell.
        switch (wall)
        {
            case Wall.Dir.Left:
                x--;
                if (IsPositionValid(x, y))
                {
                    this[x, y].Walls |= Wall.Dir.Right;
                    this[x, y].SetUserData(Wall.Dir.Right, userData);
                }

                break;
            case Wall.Dir.Right:
                x++;
                if (IsPositionValid(x, y))
                {
                    this[x, y].Walls |= Wall.Dir.Left;
                    this[x, y].SetUserData(Wall.Dir.Left, userData);
                }

                break;
            case Wall.Dir.Top:
                y--;
                if (IsPositionValid(x, y))
                {
                    this[x, y].Walls |= Wall.Dir.Bottom;
                    this[x, y].SetUserData(Wall.Dir.Bottom, userData);
                }

                break;
            case Wall.Dir.Bottom:
                y++;
                if (IsPositionValid(x, y))
                {
                    this[x, y].Walls |= Wall.Dir.Top;
                    this[x, y].SetUserData(Wall.Dir.Top, userData);
                }

                break;
            default:
                break;
        }
    }

    public void RemoveWall(Wall.Dir wall, int x, int y)
    {
        // Only the first list entry equal to the object stored on that side is removed, before the
        // slot is cleared.
        wallObjects.Remove(this[x, y].UserData[Wall.DirToIndex(wall)]);
        this[x, y].Walls &= ~wall;
        this[x, y].SetUserData(wall, default(T));

        switch (wall)
        {
            case Wall.Dir.Left:
                x--;
                if (IsPositionValid(x, y))
                {
                    this[x, y].Walls &= ~Wall.Dir.Right;
                    this[x, y].SetUserData(Wall.Dir.Right, default(T));
                }

                break;
            case Wall.Dir.Right:
                x++;
                if (IsPositionValid(x, y))
                {
                    this[x, y].Walls &= ~Wall.Dir.Left;
                    this[x, y].SetUserData(Wall.Dir.Left, default(T));
                }

                break;
            case Wall.Dir.Top:
                y--;
                if (IsPositionValid(x, y))
                {
                    this[x, y].Walls &= ~Wall.Dir.Bottom;
                    this[x, y].SetUserData(Wall.Dir.Bottom, default(T));
                }

                break;
            case Wall.Dir.Bottom:
                y++;
                if (IsPositionValid(x, y))
                {
                    this[x, y].Walls &= ~Wall.Dir.Top;
                    this[x, y].SetUserData(Wall.Dir.Top, default(T));
                }

                break;
            default:
                break;
        }
    }

    public bool HasWall(Wall.Dir wall, int x, int y)
    {
        return (this[x, y].Walls & wall) == wall;
    }

    public T GetUserData(Wall.Dir wall, int x, int y)
    {
        return this[x, y].UserData[Wall.DirToIndex(wall)];
    }

    /// <summary>
    /// Scans every cell and side by reference. A shared wall sits in two cells, so the last match
    /// in row order wins. An object on Right of (2,2) and Left of (3,2) yields x1=3, y1=2, x2=2,
    /// y2=2 and Left. With no match, all four coordinates are -1 and the result is None.
    /// </summary>
    public Wall.Dir GetWallCoordinate(T wallObject, out int x1, out int y1, out int x2, out int y2)
    {
        x1 = -1;
        y1 = -1;
        x2 = -1;
        y2 = -1;
        Wall.Dir wall = Wall.Dir.None;
        var yLength = walls.Length;
        for (var y = 0; y < yLength; y++)
        {
            var xLength = walls[y].Length;
            for (var x = 0; x < xLength; x++)
            {
                var wallData = walls[y][x];
                // Slot i is read here as 0 Left, 1 Right, 2 Top, 3 Bottom.
                for (int i = 0; i < 4; i++)
                {
                    if (ReferenceEquals(wallData.UserData[i], wallObject))
                    {
                        x1 = x;
                        y1 = y;
                        switch (i)
                        {
                            case 0:
                                x2 = x1 - 1;
                                y2 = y1;
                                wall = Wall.Dir.Left;
                                break;
                            case 1:
                                x2 = x1 + 1;
                                y2 = y1;
                                wall = Wall.Dir.Right;
                                break;
                            case 2:
                                x2 = x1;
                                y2 = y1 - 1;
                                wall = Wall.Dir.Top;
                                break;
                            case 3:
                                x2 = x1;
                                y2 = y1 + 1;
                                wall = Wall.Dir.Bottom;
                                break;
                            default:
                                throw new ArgumentOutOfRangeException();
                        }
                    }
                }
            }
        }

        return wall;
    }

    /// <summary>
    /// Only the first cell's side is checked. From (4,5) to (4,4), y1 &gt; y2, so Top of (4,5) is
    /// tested. Cells in the same row or column that are not adjacent still test just that one side.
    /// Diagonal or equal cells give None.
    /// </summary>
    public Wall.Dir GetWallInBetween(int x1, int y1, int x2, int y2)
    {
        if (x1 == x2)
        {
            if (y1 > y2 && HasWall(Wall.Dir.Top, x1, y1))
                return Wall.Dir.Top;
            if (y1 < y2 && HasWall(Wall.Dir.Bottom, x1, y1))
                return Wall.Dir.Bottom;
        }

        if (y1 == y2)
        {
            if (x1 > x2 && HasWall(Wall.Dir.Left, x1, y1))
                return Wall.Dir.Left;
            if (x1 < x2 && HasWall(Wall.Dir.Right, x1, y1))
                return Wall.Dir.Right;
        }

        return Wall.Dir.None;
    }

    public IEnumerable<T> AllWallObjects()
    {
        // Lazily walks the live list; changing it, for example through RemoveWall, during
        // enumeration makes List's enumerator throw InvalidOperationException.
        foreach (var wall in wallObjects)
            yield return wall;
    }

    /// <summary>
    /// Checks each consecutive pair of tiles, so a path of n tiles gives n-1 checks; an empty or
    /// single-tile path yields nothing.
    /// </summary>
    public IEnumerable<T> WallsInBetween(List<GameTile<T>> tiles)
    {
        for (int i = 0; i < tiles.Count - 1; i++)
        {
            var x1 = (int)tiles[i].X;
            var y1 = (int)tiles[i].Y;
            var x2 = (int)tiles[i + 1].X;
            var y2 = (int)tiles[i + 1].Y;
            var wallInBetween = GetWallInBetween(x1, y1, x2, y2);
            if (wallInBetween != Wall.Dir.None)
                yield return this[x1, y1].UserData[Wall.DirToIndex(wallInBetween)];
        }
    }

    public IEnumerable<T> AllWallObjectsForDelete()
    {
        // Walks indexes from the end, so removing the item just yielded does not skip or repeat
        // the ones still to come.
        for (int i = wallObjects.Count - 1; i >= 0; i--)
            yield return wallObjects[i];
    }
}
