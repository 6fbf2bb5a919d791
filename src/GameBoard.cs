using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class GameBoard<T> : IGameBoard
{
    // delegates to break down logic in to more readable functions

    // get the data from the user for creating a new tile in the realm of CreateSquareBoard and CreateHexBoard
    public delegate T GetTileUserDataDelegate(uint x, uint y);
    // print custom debug information about the data for a tile (and return it as string)
    public delegate string PrintTileDataDelegate(GameTile<T> tile);
    // move a tile, for example ask renderer to play a 'falling' animation (and return if really moved)
    public delegate bool MoveTileDelegate(GameTile<T> tile, bool portalWarp);
    // check is a cube can be dropped from previous tiles until the tile of specific position (where empty tiles not block the cube, but walls and actors do block)
    public delegate bool HasDropableCubeDelegate(GameTile<T> tile);
    // check if the cube can be slided to left or right side (where an empty tile under the cube will block)
    public delegate bool HasSlidableCubeDelegate(GameTile<T> tile);
    // check if there is a new cube for the user control (swipe input)
    public delegate bool HasMovableCubeDelegate(GameTile<T> tile);
    // check if the cube of a tile takes part in ShuffleBoard
    public delegate bool HasShufflableCubeDelegate(GameTile<T> tile);
    // if the cube can be part of combination (like it's in the craate a cube mission)
    public delegate bool IsCubeCombinableDelegate(GameTile<T> tile);
    // spawn new cubes per column in FillBoardWithNewCubes, usually send it to the renderer (for visual appearance), if needed add new cube data for those tiles
    public delegate void SpawnNewCubesDelegate(List<GameTile<T>> tiles);
    // is a tile empty (not a DirtRemainder, for that use the user defined is [dirt] in UserData)
    public delegate bool IsEmptyTileDelegate(GameTile<T> tile);
    // is a tile blocked - the cube can't pass through, where empty tile also block, used for example in 'teleport' or 'mover' tiles
    public delegate bool IsBlockedTileDelegate(GameTile<T> tile);
    // create only tiles till this point
    public delegate bool CanHoldCubeInTileDelegate(GameTile<T> tile);
    // cube can pass through this tile even is blocked (example, 'teleport' tile which slides to the right)
    public delegate bool IsPassThroughTileDelegate(GameTile<T> tile);
    // check if the tile was processed/combined in CheckSwap 
    public delegate bool IsTileProcessedDelegate(GameTile<T> tile);
    // get feature for the tile (example: a bidirectional portal)
    public delegate TileFeature GetTileFeatureDelegate(GameTile<T> tile);
    // mark the tile for a shuffle animation in ShuffleBoard
    public delegate void ShuffleTileDelegate(GameTile<T> tile);
    // check if a tile is part of a merged cube, example 2X2 merged cube
    public delegate bool IsMergedCubeDelegate(GameTile<T> gameTile);
    // get the size of the merged cube
    public delegate void GetMergedCubeSize(GameTile<T> tile, out int top, out int left, out int width, out int height);
    // move the merged cube by posting it in the scene controller
    public delegate bool MoveMergedCubeDelegate(GameTile<T> tile);

    /// <summary>
    /// These delegates are used when matching cubes and a match is found
    /// </summary>
    /// 

    //gets the startTile at a position that is considered the start of a match,
    //where the totoal size of the match is matchCount
    //the directions passed determine which way the matched cubes are going...left/right/up/down
    //by calling the delegate with (1,0) in xDir and yDir it is considered a left or right match
    public delegate void ProcessMatchDelegate(GameTile<T> startTile, int matchCount, int xDir, int yDir);

    // check if the tile can be merged with another tile - usually the same cube type, not dirtRemainder and not in a cage
    public delegate bool CanMergeDelegate(GameTile<T> sourceTile, GameTile<T> mergeTile);
    // get the cube type of a tile - is used in many funcitons 
    public delegate int GetCubeTypeDelegate(GameTile<T> tile);
    // merge cubes - call the delegate with the staring tile (top left) + width and height and let the user create a visual one - could play an animation or play a sound
    public delegate void MergeCubesDelegate(GameTile<T> topLeft, int width, int height);

    GameTile<T>[][] tiles;
    // used for FillBoardWithNewCubes
    private int slideDir = 1;

    public static readonly int S_MIN_TILE_COMBINATION_COUNT = 3;

    public GameTile<T> this[int x, int y]
    {
        get
        {
            return tiles[y][x];
        }
        set
        {
            tiles[y][x] = value;
        }
    }

    public int Width
    {
        get
        {
            return tiles[0].Length;
        }
    }

    public int Height
    {
        get
        {
            return tiles.Length;
        }
    }


    public void CreateSquareBoard(uint width, uint height)
    {
        tiles = new GameTile<T>[height][];

        for (uint y = 0; y < height; y++)
        {
            tiles[y] = new GameTile<T>[width];
        }

        for (uint y = 0; y < height; y++)
        {
            for (uint x = 0; x < width; x++)
            {
                var tile = new GameTile<T>();

                tiles[y][x] = tile;

                //Set x and y for tile
                tile.SetPosition(x, y);
                tile.SetTarget(x, y);
            }
        }
    }

    public bool IsPositionValid(int x, int y)
    {
        return y >= 0 && y < tiles.Length && x >= 0 && x < tiles[y].Length;
    }

    public bool IsSquareBoard()
    {
        int w = tiles[0].Length;
        for (int y = 1; y < tiles.Length; y++)
        {
            if (tiles[y].Length != w)
            {
                return false;
            }
        }

        return true;
    }

    public void SetTilesUserData(GetTileUserDataDelegate getTileData)
    {
        int height = tiles.Length;
        int width = tiles[0].Length;

        for (uint y = 0; y < height; y++)
        {
            for (uint x = 0; x < width; x++)
            {
                tiles[y][x].UserData = getTileData(x, y);
            }
        }
    }

    public void LogBoardData(PrintTileDataDelegate printTileData)
    {
        int height = tiles.Length;
        int width = tiles[0].Length;
        System.Text.StringBuilder boardData = new System.Text.StringBuilder();
        boardData.Append("Board Data: ");
        boardData.Append("W = " + width + " H = " + height);
        boardData.AppendLine();

        for (uint y = 0; y < height; y++)
        {
            for (uint x = 0; x < width; x++)
            {
                boardData.Append("[" + printTileData(tiles[y][x]) + "] ");
            }
            boardData.AppendLine();
        }
        UnityEngine.Debug.Log(boardData.ToString());
    }

    public GameTile<T> GetLeftTile(GameTile<T> tile, int offset = 1)
    {
        int newX = (int)tile.X - offset;
        int newY = (int)tile.Y;
        return IsPositionValid(newX, newY) ? tiles[newY][newX] : null;
    }

    public GameTile<T> GetRightTile(GameTile<T> tile, int offset = 1)
    {
        int newX = (int)tile.X + offset;
        int newY = (int)tile.Y;
        return IsPositionValid(newX, newY) ? tiles[newY][newX] : null;
    }

    public GameTile<T> GetTopTile(GameTile<T> tile, int offset = 1)
    {
        int newX = (int)tile.X;
        int newY = (int)tile.Y - offset;
        return (IsPositionValid(newX, newY)) ? tiles[newY][newX] : null;
    }

    public GameTile<T> GetBottomTile(GameTile<T> tile, int offset = 1)
    {
        int newX = (int)tile.X;
        int newY = (int)tile.Y + offset;
        return (IsPositionValid(newX, newY)) ? tiles[newY][newX] : null;
    }

    public GameTile<T> GetTopLeftTile(GameTile<T> tile, int offset = 1)
    {
        int newX = (int)tile.X - offset;
        int newY = (int)tile.Y - offset;
        return IsPositionValid(newX, newY) ? tiles[newY][newX] : null;
    }

    public GameTile<T> GetTopRightTile(GameTile<T> tile, int offset = 1)
    {
        int newX = (int)tile.X + offset;
        int newY = (int)tile.Y - offset;
        return IsPositionValid(newX, newY) ? tiles[newY][newX] : null;
    }

    public GameTile<T> GetBottomLeftTile(GameTile<T> tile, int offset = 1)
    {
        int newX = (int)tile.X - offset;
        int newY = (int)tile.Y + offset;
        return IsPositionValid(newX, newY) ? tiles[newY][newX] : null;
    }

    public GameTile<T> GetBottomRightTile(GameTile<T> tile, int offset = 1)
    {
        int newX = (int)tile.X + offset;
        int newY = (int)tile.Y + offset;
        return IsPositionValid(newX, newY) ? tiles[newY][newX] : null;
    }

    public override IEnumerable<GameTile<T>> AdjacentTiles(int x, int y)
    {
        //we will return them in this order for now: Up/Right/Down/Left
        //       [U]
        // [L]        [R]
        //       [D]
        GameTile<T> tile = GetTopTile(tiles[y][x]);
        if (tile != null)
        {
            yield return tile;
        }
        tile = GetRightTile(tiles[y][x]);
        if (tile != null)
        {
            yield return tile;
        }
        tile = GetBottomTile(tiles[y][x]);
        if (tile != null)
        {
            yield return tile;
        }
        tile = GetLeftTile(tiles[y][x]);
        if (tile != null)
        {
            yield return tile;
        }
    }

    public IEnumerable CornerTiles(int x, int y)
    {
        //clockwise from top left
        // [tl][ ][tr]
        // [ ][o]][ ]
        // [bl][ ][br]

        GameTile<T> tile = GetTopLeftTile(tiles[y][x]);
        if (tile != null)
        {
            yield return tile;
        }
        tile = GetTopRightTile(tiles[y][x]);
        if (tile != null)
        {
            yield return tile;
        }
        tile = GetBottomRightTile(tiles[y][x]);
        if (tile != null)
        {
            yield return tile;
        }
        tile = GetBottomLeftTile(tiles[y][x]);
        if (tile != null)
        {
            yield return tile;
        }
    }

    public IEnumerable<GameTile<T>> SurroundingTiles(int x, int y)
    {
        GameTile<T> tile = GetTopTile(tiles[y][x]);
        if (tile != null)
        {
            yield return tile;
        }
        tile = GetTopRightTile(tiles[y][x]);
        if (tile != null)
        {
            yield return tile;
        }
        tile = GetRightTile(tiles[y][x]);
        if (tile != null)
        {
            yield return tile;
        }
        tile = GetBottomRightTile(tiles[y][x]);
        if (tile != null)
        {
            yield return tile;
        }
        tile = GetBottomTile(tiles[y][x]);
        if (tile != null)
        {
            yield return tile;
        }
        tile = GetBottomLeftTile(tiles[y][x]);
        if (tile != null)
        {
            yield return tile;
        }
        tile = GetLeftTile(tiles[y][x]);
        if (tile != null)
        {
            yield return tile;
        }
        tile = GetTopLeftTile(tiles[y][x]);
        if (tile != null)
        {
            yield return tile;
        }
    }

    public IEnumerable<GameTile<T>> AllTilesByRow()
    {
        int height = tiles.Length;
        for (int y = 0; y < height; y++)
        {
            int width = tiles[y].Length;
            for (int x = 0; x < width; x++)
            {
                yield return tiles[y][x];
            }
        }
    }

    public IEnumerable AllTilesByColumn()
    {
        int height = tiles.Length;
        int width = tiles[0].Length;
        for (int x = 0; x < width; x++)
        {
            for (int y = 0; y < height; y++)
            {
                yield return tiles[y][x];
            }
        }
    }

    public IEnumerable<GameTile<T>> AllTilesByRowFromBottom()
    {
        int height = tiles.Length;
        for (int y = height - 1; y >= 0; y--)
        {
            int width = tiles[y].Length;
            for (int x = 0; x < width; x++)
            {
                yield return tiles[y][x];
            }
        }
    }

    public IEnumerable AllTilesByColumnFromBottom()
    {
        int height = tiles.Length;
        int width = tiles[0].Length;
        for (int x = 0; x < width; x++)
        {
            for (int y = height - 1; y >= 0; y--)
            {
                yield return tiles[y][x];
            }
        }
    }

    public IEnumerable TilesInRow(int row)
    {
        int width = tiles[row].Length;
        for (int x = 0; x < width; x++)
        {
            yield return tiles[row][x];
        }
    }

    public IEnumerable TilesInColumn(int column)
    {
        int height = tiles.Length;
        for (int y = 0; y < height; y++)
        {
            yield return tiles[y][column];
        }
    }

    public IEnumerable TilesToLeft(int x, int y)
    {
        for (int i = x - 1; i >= 0; i--)
        {
            yield return tiles[y][i];
        }
    }

    public IEnumerable TilesToRight(int x, int y)
    {
        int width = tiles[y].Length;
        for (int i = x + 1; i < width; i++)
        {
            yield return tiles[y][i];
        }
    }

    public IEnumerable TilesAbove(int x, int y)
    {
        for (int i = y - 1; i >= 0; i--)
        {
            yield return tiles[i][x];
        }
    }

    public IEnumerable TilesBelow(int x, int y)
    {
        int height = tiles.Length;
        for (int i = y + 1; i < height; i++)
        {
            yield return tiles[i][x];
        }
    }

    private int slideLeft()
    {
        slideDir = -1;
        return slideDir;
    }

    private int slideRight()
    {
        slideDir = 1;
        return slideDir;
    }

    private int slideAny()
    {
        slideDir *= -1;
        return slideDir;
    }

    public void FillBoardWithNewCubes(SpawnNewCubesDelegate spawnCubes, CanHoldCubeInTileDelegate canHoldCube, IsEmptyTileDelegate isEmpty, IsBlockedTileDelegate isBlocked, IsPassThroughTileDelegate isPassThrough, GetTileFeatureDelegate getTileFeature)
    {
        int height = tiles.Length;
        int width = tiles[0].Length;

        List<GameTile<T>> emptyTiles = new List<GameTile<T>>();

        for (int x = 0; x < width; x++)
        {
            for (int y = 0; y < height; y++)
            {

                var tile = tiles[y][x];
                var blocked = isTileBlocked(tile, isBlocked, isEmpty, getTileFeature);
                // no cube for actors, walls and if you enter an empty tile and don't already in a 'falling' sequence
                if (!canHoldCube(tile) && emptyTiles.Count == 0)
                {
                    if (blocked)
                    {
                        // dont break the column build from other tiles
                        // means a 'wall' tile has no cubes above it
                        break;
                    }
                    continue;
                }

                var features = getTileFeature(tile);
                var wallTop = hasTileFeature(features, TileFeature.WallTop);

                // stop when encounter something that is not: an empty and not-blocked tile not part of a cage and don't have entrance from a portal above it
                if (!isEmpty(tile) || !canHoldCube(tile) || blocked || hasTileFeature(features, TileFeature.PortalOut) || wallTop)
                {
                    break;
                }

                emptyTiles.Add(tile);

                // create a cube above a tile with a portal entrance - and stop the pass in the column
                if (hasTileFeature(features, TileFeature.PortalIn))
                {
                    break;
                }
            }

            spawnCubes(emptyTiles);
            emptyTiles.Clear();
        }
    }

    /// <summary>
    /// Recalculate which cubes are falling, 
    /// now the program will MOVE the cube to the empty spot
    /// </summary>
    /// <returns>num of falling tiles</returns>
    public int CalculateCubesFall(IsBlockedTileDelegate isBlocked, HasDropableCubeDelegate hasDropable, IsEmptyTileDelegate isEmpty, IsPassThroughTileDelegate isPassThrough, MoveTileDelegate moveTile, GetTileFeatureDelegate getTileFeature)
    {
        resetTileMovement();

        int height = tiles.Length;
        int width = tiles[0].Length;

        int movedCount = 0;

        for (int x = 0; x < width; x++)
        {
            int emptyTileCountAbove = 0;

            // start from the most bottom tile
            for (int y = height - 1; y >= 0; y--)
            {
                var tile = tiles[y][x];
                var features = getTileFeature(tile);

                bool isEmptyTile = isEmpty(tile);


                if (features == TileFeature.None || ((hasTileFeature(features, TileFeature.WallLeft) || 
                                                    hasTileFeature(features, TileFeature.WallRight)) &&
                                                    (!hasTileFeature(features, TileFeature.WallTop) &&
                                                    !hasTileFeature(features, TileFeature.WallBottom))))
                {
                    if (isEmptyTile || (isPassThrough(tile) && emptyTileCountAbove > 0))
                    {
                        ++emptyTileCountAbove;
                        continue;
                    }
                }
                else if (isEmptyTile && (hasTileFeature(features, TileFeature.Cage) || hasTileFeature(features, TileFeature.PortalIn) || hasTileFeature(features, TileFeature.WallBottom)))
                {
                    emptyTileCountAbove = 1;
                    continue;
                }

                if (isTileBlocked(tile, isBlocked, isEmpty, getTileFeature))
                {
                    emptyTileCountAbove = 0;
                    continue;
                }

                if (!isEmptyTile && hasTileFeature(features, TileFeature.PortalIn))
                {
                    emptyTileCountAbove = 0;
                    if (moveTile(tile, true))
                    {
                        movedCount++;
                    }
                    continue;
                }

                // condition of node falling could be ('isEmpty' must be inside 'hasDropAble')
                // 1. do not fall if there are no empty tiles above it
                // 2. candidate for falling must be hasDropable and not empty
                // 3. must be exactly over an empty tile
                if (emptyTileCountAbove > 0 && hasDropable(tile))
                {
                    if (hasTileFeature(features, TileFeature.WallBottom))
                    {
                        continue;
                    }

                    // try to find where it should fall
                    int targetY = y + emptyTileCountAbove;

                    // a portal block the falling behind it
                    if (hasTileFeature(features, TileFeature.PortalOut))
                    {
                        emptyTileCountAbove = 0;
                    }

                    var targetTile = tiles[targetY][x];
                    while (targetY > y && !isEmpty(targetTile))
                    {
                        --targetY;
                        targetTile = tiles[targetY][x];
                    }

                    // no targets
                    if (targetY == y)
                    {
                        continue;
                    }

                    tile.SetTarget((uint)x, (uint)targetY);
                    if (moveTile(tile, false))
                    {
                        movedCount++;
                    }
                }
            }
        }

        return movedCount;
    }

    public int CalculateCubesSlide(IsBlockedTileDelegate isBlocked, HasSlidableCubeDelegate hasSlidable, IsEmptyTileDelegate isEmpty, IsPassThroughTileDelegate isPassThrough, MoveTileDelegate moveTile, GetTileFeatureDelegate getTileFeature)
    {
        int height = tiles.Length;
        int width = tiles[0].Length;

        int movedCounter = 0;

        for (int x = 0; x < width; x++)
        {
            // start from the most bottom tile
            for (int y = height - 1; y >= 0; y--)
            {
                var tile = tiles[y][x];

                if (isTileBlocked(tile, isBlocked, isEmpty, getTileFeature) || !hasSlidable(tile) || isEmpty(tile) || isPassThrough(tile))
                {
                    continue;
                }

                int slideDir = shouldSlide(tile, isBlocked, isEmpty, getTileFeature);
                if (slideDir == 0)
                {
                    continue;
                }

                tile.SetTarget((uint)(x + slideDir), (uint)(y + 1));

                if (moveTile(tile, false))
                {
                    movedCounter++;
                }
            }
        }

        return movedCounter;
    }

    public void CalculateVerticalMatches(GetCubeTypeDelegate getType, CanHoldCubeInTileDelegate canHoldCube, IsEmptyTileDelegate isEmpty, IsCubeCombinableDelegate isCombinable, ProcessMatchDelegate processCombination)
    {
        int height = tiles.Length;
        int width = tiles[0].Length;

        //go column by column
        for (int x = 0; x < width; x++)
        {
            // search for the first none empty tile, start from the top
            int y = 0;
            while (y < height)
            {
                var tile = tiles[y][x];

                if (!isEmpty(tile) && canHoldCube(tile) && isCombinable(tile))
                {
                    break;
                }
                ++y;
            }

            // mniss search
            if (y >= height)
            {
                continue;
            }

            //found a none empty tile
            int currentType = getType(tiles[y][x]);
            int comboCount = 1;                                 //start match 1 tile only
            ++y;

            for (; y < height; ++y)
            {
                var tile = tiles[y][x];

                // if it's empty - the match is ended
                if (isEmpty(tile) || !canHoldCube(tile) || !isCombinable(tile))
                {
                    //small check - if we have 3-4-5-n number of matched tiles
                    if (comboCount > 1)
                    {
                        //yes, we have match
                        processCombination(tiles[y - comboCount][x], comboCount, 0, 1);
                    }
                    comboCount = 0;
                }
                //it's not none empty, do the comparison between the old and this tile type
                else
                {
                    int tileType = getType(tile);
                    //type is the same, increase match count
                    if (tileType == currentType)
                    {
                        comboCount++;
                    }
                    //new type, check if we have a match with the old one
                    else
                    {
                        currentType = tileType;
                        if (comboCount == 1)
                            continue;

                        //we have a match
                        processCombination(tiles[y - comboCount][x], comboCount, 0, 1);
                        comboCount = 1;
                    }
                }
            }

            //we have match in a none empty tile followed by empty tile
            if (comboCount > 1)
            {
                processCombination(tiles[y - comboCount][x], comboCount, 0, 1);
            }
        }
    }

    public void CalculateHorizontalMatches(GetCubeTypeDelegate getType, CanHoldCubeInTileDelegate canHoldCube, IsEmptyTileDelegate isEmpty, IsCubeCombinableDelegate isCombinable, ProcessMatchDelegate processCombination)
    {
        int height = tiles.Length;
        int width = tiles[0].Length;

        //go row by row
        for (int y = 0; y < height; y++)
        {
            // search for the first none empty tile, start from the left
            int x = 0;
            while (x < width)
            {
                var tile = tiles[y][x];

                if (!isEmpty(tile) && canHoldCube(tile) && isCombinable(tile))
                {
                    break;
                }

                ++x;
            }

            // mniss search... the row is allready empty
            if (x >= width)
            {
                continue;
            }

            //found a none empty tile
            int currentType = getType(tiles[y][x]);
            int comboCount = 1;                                 //start match 1 tile only
            ++x;

            for (; x < width; ++x)
            {
                var tile = tiles[y][x];

                // if it's empty - the match is ended
                if (isEmpty(tile) || !canHoldCube(tile) || !isCombinable(tile))
                {
                    //small check - if we have 3-4-5-n number of matched tiles
                    if (comboCount > 1)
                    {
                        //yes, we have match
                        processCombination(tiles[y][x - comboCount], comboCount, 1, 0);
                    }
                    comboCount = 0;
                }
                //it's not none empty, do the comparison between the old and this tile type
                else
                {
                    int tileType = getType(tile);
                    //type is the same, increase match count
                    if (tileType == currentType)
                    {
                        comboCount++;
                    }
                    //new type, check if we have a match with the old one
                    else
                    {
                        currentType = tileType;
                        if (comboCount == 1)
                            continue;

                        //we have a match
                        processCombination(tiles[y][x - comboCount], comboCount, 1, 0);
                        comboCount = 1;
                    }
                }
            }

            //we have match in a none empty tile followed by empty tile
            if (comboCount > 1)
            {
                processCombination(tiles[y][x - comboCount], comboCount, 1, 0);
            }
        }
    }

    public void Calculate2x2Matches(GetCubeTypeDelegate getType, CanHoldCubeInTileDelegate canHoldCube, IsEmptyTileDelegate isEmpty, IsCubeCombinableDelegate isCombinable, IsTileProcessedDelegate isProcessed, ProcessMatchDelegate processCombination)
    {
        int height = tiles.Length;
        int width = tiles[0].Length;

        //go row by row
        for (int y = 0; y < height - 1; y++)
        {
            for (int x = 0; x < width - 1; x++)
            {
                // test the current tile and its right, bottom and bottom-right neighbours
                var currTile = tiles[y][x];
                var trTile = tiles[y][(x + 1)];
                var blTile = tiles[(y + 1)][x];
                var brTile = tiles[(y + 1)][(x + 1)];

                if (isEmpty(currTile) || !canHoldCube(currTile) || !isCombinable(currTile) || isProcessed(currTile) ||
                    isEmpty(trTile) || !canHoldCube(trTile) || !isCombinable(trTile) || isProcessed(trTile) ||
                    isEmpty(blTile) || !canHoldCube(blTile) || !isCombinable(blTile) || isProcessed(blTile) ||
                    isEmpty(brTile) || !canHoldCube(brTile) || !isCombinable(brTile) || isProcessed(brTile))
                {
                    continue;
                }

                if (getType(currTile) != getType(trTile) ||
                    getType(currTile) != getType(blTile) ||
                    getType(currTile) != getType(brTile))
                {
                    continue;
                }

                processCombination(currTile, 2, 1, 1);
            }
        }
    }

    public void ShuffleBoard(HasShufflableCubeDelegate hasShufflable, ShuffleTileDelegate shuffleTile)
    {
        List<GameTile<T>> shufflableCubes = new List<GameTile<T>>();

        int height = tiles.Length;
        int width = tiles[0].Length;

        //phase 1: collate all shufflable tiles
        for (int x = 0; x < width; x++)
        {
            for (int y = 0; y < height; y++)
            {
                var tile = tiles[y][x];

                if (hasShufflable(tile))
                {
                    shufflableCubes.Add(tile);
                }
            }
        }

        shuffle(shufflableCubes);

        // phase 2: move cubes to new locations on board, don't make a copy, make a shift to the right
        int shufflableCount = shufflableCubes.Count;
        for (int i = 0; i < shufflableCount; i++)
        {
            var tileToModify = shufflableCubes[i];
            var sourceTile = (i == shufflableCount - 1) ? shufflableCubes[0] : shufflableCubes[i + 1];
            tileToModify.SetTarget(sourceTile.X, sourceTile.Y);
            shuffleTile(tileToModify);
        }
    }

    public virtual uint CountCombinationForTile(int x, int y, GetCubeTypeDelegate getType, CanHoldCubeInTileDelegate canHoldCube, IsEmptyTileDelegate isEmpty, IsCubeCombinableDelegate isCombinable, out List<IGameTile> Tiles)
    {
        GameTile<T> gt = tiles[y][x];

        if (!isCombinable(gt))
        {
            Tiles = null;
            return 0;
        }

        List<IGameTile> horTiles = new List<IGameTile>();
        List<IGameTile> verTiles = new List<IGameTile>();

        int gtType = getType(gt);

        int targetX = x;
        int targetY = y;

        uint hCount = 0;
        uint vCount = 0;

        //forward :: and back ::
        foreach (GameTile<T> ct in TilesToRight(targetX, targetY))
        {
            if (!isEmpty(ct) && canHoldCube(ct) && isCombinable(ct) && getType(ct) == gtType)
            {
                hCount++;
                horTiles.Add(ct);
            }
            else
            {
                break;
            }
        }
        foreach (GameTile<T> ct in TilesToLeft(targetX, targetY))
        {
            if (!isEmpty(ct) && canHoldCube(ct) && isCombinable(ct) && getType(ct) == gtType)
            {
                hCount++;
                horTiles.Add(ct);
            }
            else
            {
                break;
            }
        }

        //find if we have enough vertical result
        foreach (GameTile<T> ct in TilesBelow(targetX, targetY))
        {
            if (!isEmpty(ct) && canHoldCube(ct) && isCombinable(ct) && getType(ct) == gtType)
            {
                vCount++;
                verTiles.Add(ct);
            }
            else
            {
                break;
            }
        }
        foreach (GameTile<T> ct in TilesAbove(targetX, targetY))
        {
            if (!isEmpty(ct) && canHoldCube(ct) && isCombinable(ct) && getType(ct) == gtType)
            {
                vCount++;
                verTiles.Add(ct);
            }
            else
            {
                break;
            }
        }

        //return result
        uint returnValue = 1;// add the swap result itself

        if (hCount >= S_MIN_TILE_COMBINATION_COUNT - 1)
        {
            returnValue += hCount;
        }
        else
        {
            horTiles.Clear();
        }
        if (vCount >= S_MIN_TILE_COMBINATION_COUNT - 1)
        {
            returnValue += vCount;
        }
        else
        {
            verTiles.Clear();
        }

        Tiles = new List<IGameTile>();
        Tiles.Add(gt);
        Tiles.AddRange(horTiles);
        Tiles.AddRange(verTiles);

        return returnValue;
    }

    public virtual uint Count2x2CombinationForTile(int x, int y, GetCubeTypeDelegate getType, CanHoldCubeInTileDelegate canHoldCube, IsEmptyTileDelegate isEmpty, IsCubeCombinableDelegate isCombinable, out List<IGameTile> Tiles)
    {
        GameTile<T> gt = tiles[y][x];
        Tiles = null;

        if (!isCombinable(gt))
        {
            return 0;
        }

        Tiles = new List<IGameTile>();

        var gtType = getType(gt);
        uint tmpX = gt.X;
        uint tmpY = gt.Y;
        List<GameTile<T>> STiles = new List<GameTile<T>>();

        gt.SetPosition((uint)x, (uint)y);

        foreach (GameTile<T> ct in SurroundingTiles(x, y))
        {
            if (!isEmpty(ct) && canHoldCube(ct) && isCombinable(ct) && getType(ct) == gtType)
            {
                STiles.Add(ct);
            }
        }

        gt.SetPosition(tmpX, tmpY);

        if (STiles.Count > 2)// if have at least 3 surrounding tiles
        {
            // first lets look for the corner, which is the only tile that is 2 tiles away from the swapped tile
            var cornerTiles = STiles.Where(t => (Mathf.Abs(x - (int)t.X) + Mathf.Abs(y - (int)t.Y)) == 2).ToList();
            cornerTiles.ForEach((ct) => { STiles.Remove(ct); });  // remove from the list, we don't need them
            foreach (var CornerTile in cornerTiles)
            {
                // now find if we have 2 tiles surrounding the [corner -> GameTile] combination, 
                // those 3 tiles form a 2x2 grid, which is what we are looking for to use boosters
                var tiles = STiles.Where(t =>
                            {
                                var xDiff = Mathf.Abs((int)(CornerTile.X - t.X));
                                var yDiff = Mathf.Abs((int)(CornerTile.Y - t.Y));
                                return (xDiff + yDiff) == 1;
                            }).ToList();

                if (tiles.Count == 2)
                {
                    Tiles.Add(CornerTile);
                    Tiles.Add(tiles[0]);
                    Tiles.Add(tiles[1]);
                    break;
                }
            }
        }

        Tiles.Add(gt);

        return (uint)Tiles.Count;
    }

    public virtual void FindAllPossibleMoves(GetCubeTypeDelegate getType, HasMovableCubeDelegate hasMovableCube, CanHoldCubeInTileDelegate canHoldCube, IsEmptyTileDelegate isEmpty, IsCubeCombinableDelegate isCombinable, GetTileFeatureDelegate getTileFeature, IGameBoard.OnNewMoveFoundDelegate newFound, bool Count2x2 = false)
    {
        int height = tiles.Length;
        int width = tiles[0].Length;

        for (int y = 0; y < height; y++)
        {
            for (int x = 0; x < width; x++)
            {
                GameTile<T> gt = tiles[y][x];

                if (isEmpty(gt) || !canHoldCube(gt) || !hasMovableCube(gt))
                {
                    continue;
                }

                if (x + 1 < width)
                {
                    GameTile<T> gtr = tiles[y][(x + 1)];

                    if (!isEmpty(gtr) && canHoldCube(gtr) && hasMovableCube(gtr) && !hasWallInBetween(gt, gtr, getTileFeature) && getType(gt) != getType(gtr))
                    {
                        tiles[y][x] = gtr;
                        tiles[y][x + 1] = gt;
                        List<IGameTile> combinationTiles;
                        IGameBoard.Move move = null;
                        uint combinatnCount = 0;
                        if (Count2x2)
                        {
                            combinatnCount = Count2x2CombinationForTile((x + 1), y, getType, canHoldCube, isEmpty, isCombinable, out combinationTiles);
                        }
                        else
                        {
                            combinatnCount = CountCombinationForTile((x + 1), y, getType, canHoldCube, isEmpty, isCombinable, out combinationTiles);
                        }

                        if (combinatnCount >= S_MIN_TILE_COMBINATION_COUNT)
                        {
                            move = new IGameBoard.Move();
                            move.From = gt;
                            move.To = gtr;
                            move.Tiles = new List<IGameTile>(combinationTiles);
                            move.uiCount = combinatnCount;
                        }
                        if (Count2x2)
                        {
                            combinatnCount = Count2x2CombinationForTile(x, y, getType, canHoldCube, isEmpty, isCombinable, out combinationTiles);
                        }
                        else
                        {
                            combinatnCount = CountCombinationForTile(x, y, getType, canHoldCube, isEmpty, isCombinable, out combinationTiles);
                        }
                        if (combinatnCount >= S_MIN_TILE_COMBINATION_COUNT)
                        {
                            if (move == null)
                            {
                                move = new IGameBoard.Move();
                                move.From = gt;
                                move.To = gtr;
                                move.Tiles = new List<IGameTile>();
                            }
                            move.Tiles.AddRange(combinationTiles);
                            move.uiCount += combinatnCount;
                        }
                        if (move != null)
                        {
                            newFound(move);
                        }
                        tiles[y][x + 1] = gtr;
                        tiles[y][x] = gt;
                    }
                }

                if (y + 1 < height)
                {
                    GameTile<T> gtd = tiles[(y + 1)][x];

                    if (!isEmpty(gtd) && canHoldCube(gtd) && hasMovableCube(gtd) && !hasWallInBetween(gt, gtd, getTileFeature) && getType(gt) != getType(gtd))
                    {
                        tiles[y][x] = gtd;
                        tiles[(y + 1)][x] = gt;
                        List<IGameTile> combinationTiles;
                        IGameBoard.Move move = null;
                        uint combinatnCount = 0;
                        if (Count2x2)
                        {
                            combinatnCount = Count2x2CombinationForTile(x, (y + 1), getType, canHoldCube, isEmpty, isCombinable, out combinationTiles);
                        }
                        else
                        {
                            combinatnCount = CountCombinationForTile(x, (y + 1), getType, canHoldCube, isEmpty, isCombinable, out combinationTiles);
                        }
                        if (combinatnCount >= S_MIN_TILE_COMBINATION_COUNT)
                        {
                            move = new IGameBoard.Move();
                            move.From = gt;
                            move.To = gtd;
                            move.Tiles = new List<IGameTile>(combinationTiles);
                            move.uiCount = combinatnCount;
                        }
                        if (Count2x2)
                        {
                            combinatnCount = Count2x2CombinationForTile(x, y, getType, canHoldCube, isEmpty, isCombinable, out combinationTiles);
                        }
                        else
                        {
                            combinatnCount = CountCombinationForTile(x, y, getType, canHoldCube, isEmpty, isCombinable, out combinationTiles);
                        }
                        if (combinatnCount >= S_MIN_TILE_COMBINATION_COUNT)
                        {
                            if (move == null)
                            {
                                move = new IGameBoard.Move();
                                move.From = gt;
                                move.To = gtd;
                                move.Tiles = new List<IGameTile>();
                            }
                            move.Tiles.AddRange(combinationTiles);
                            move.uiCount += combinatnCount;
                        }
                        if (move != null)
                        {
                            newFound(move);
                        }
                        tiles[(y + 1)][x] = gtd;
                        tiles[y][x] = gt;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Find which cuubes can have a valid swap
    /// </summary>
    /// <param name="foundMatch">the list of tiles which have a valid swap</param>
    /// <returns>true if found at least a single valid move</returns>
    public bool FindValidMoveBySwap(GetCubeTypeDelegate getType, HasMovableCubeDelegate hasMovableCube, CanHoldCubeInTileDelegate canHoldCube, IsEmptyTileDelegate isEmpty, IsCubeCombinableDelegate isCombinable, GetTileFeatureDelegate getTileFeature, List<GameTile<T>> foundMatch, List<GameTile<T>> swapTiles = null)
    {
        foundMatch.Clear();

        //iterate over all cubes
        foreach (GameTile<T> gameTile in AllTilesByRow())
        {
            ValidSwap validSwap;

            if (!CheckForValidSwap(gameTile, getType, hasMovableCube, canHoldCube, isEmpty, isCombinable, getTileFeature, out validSwap))
            {
                continue;
            }

            if (validSwap.Tiles().Any((x) => { return !isCombinable(x); })) // all cube types for match must be combinable
            {
                continue;
            }

            foreach (GameTile<T> gt in validSwap.Tiles())
            {
                foundMatch.Add(gt);
            }

            if (swapTiles != null)
            {
                swapTiles.Clear();
                swapTiles.Add(validSwap.swap1);
                swapTiles.Add(validSwap.swap2);
            }

            //game is not over :)
            return true;
        }
        // game will be over :(
        return false;
    }

    public struct ValidSwap
    {
        public GameTile<T> tile1, tile2, tile3, tile4, tile5, arm1, arm2;
        public GameTile<T> swap1, swap2;

        public IEnumerable<GameTile<T>> Tiles()
        {
            if (!IsValid)
            {
                yield break;
            }

            yield return tile1;
            yield return tile2;
            yield return tile3;
            if (tile4 != null) yield return tile4;
            if (tile5 != null) yield return tile5;
            if (arm1 != null) yield return arm1;
            if (arm2 != null) yield return arm2;
        }

        public bool IsValid
        {
            get
            {
                return tile1 != null && tile2 != null && tile3 != null;
            }
        }
        public int MatchCount
        {
            get
            {
                if (!IsValid)
                {
                    return 0;
                }
                if (tile4 == null) return 3;
                if (tile5 == null) return 4;
                return 5;
            }
        }
        public bool IsMatch4
        {
            get { return IsValid && tile4 != null; }
        }
        public bool IsMatch5
        {
            get { return IsMatch4 && tile5 != null; }
        }
    }

    private bool IsMatchedWithSourceTile(GameTile<T> source, GameTile<T> target, IsEmptyTileDelegate isEmpty, CanHoldCubeInTileDelegate canHoldCube, GetCubeTypeDelegate getType, IsCubeCombinableDelegate isCombinable)
    {
        return isCombinable(source) && (target != null) && !isEmpty(target) && canHoldCube(target) && (getType(source) == getType(target)) && isCombinable(target);
    }

    // valid swap

    //arm1 & arm2: L,R for swap1 (up/down swap)

    // swap3 on top of swap1
    //    [tile3]
    // [arm1][swap1][arm2]

    // swap3 on bottom of swap1
    // [arm1][swap1][arm2]
    //    [tile3]

    //arm1 & arm2: U,D for swap1 (left/right swap)

    // swap3 at right of swap1
    // arm1     [tile3]     arm2
    // [arm1][swap1][tile4][arm2]

    // swap3 at left of swap1
    // arm1    [tile3]      arm2
    // [arm1][tile4][swap1][arm2]

    // tiles 4 and 5 have the same rules but 4 is symmetric to the center and 5 is symmetric to the grid borders

    //    tile5 does not exist       tile5 at right        tile5 at left

    // arm1     [tile3]     arm2 | arm1     [tile3]     arm2 |  arm1      [tile3]    arm2
    // [arm1][swap1][tile4][arm2]| [arm1][tile4][swap1][arm2]| [arm1][tile5][tile4][swap1][arm2]    [tile5] is missing

    //    [tile4]                |    [tile4]                |     [tile4]
    // arm1[tile3]arm2           | arm1[tile3]arm2           | arm1[tile3]arm2    
    // [arm1][swap1][tile5][arm2]| [arm1][tile5][swap1][arm2]| [arm1][tile5][tile4][swap1][arm2]    [tile5] is used


    // arm1 could also be in the center
    // arm2 could even be the same as tile3
    // tile3 could also be swap2
    private bool CheckForValidSwap(GameTile<T> gameTile, GetCubeTypeDelegate getType, HasMovableCubeDelegate hasMovableCube, CanHoldCubeInTileDelegate canHoldCube, IsEmptyTileDelegate isEmpty, IsCubeCombinableDelegate isCombinable, GetTileFeatureDelegate getTileFeature, out ValidSwap validSwap)
    {
        validSwap = new ValidSwap();

        if (isEmpty(gameTile) || !canHoldCube(gameTile))
        {
            return false;
        }

        //iterate over all of its possible swap tiles, make those the 'swap1' candidates for the match
        foreach (GameTile<T> gt in AdjacentTiles((int)gameTile.X, (int)gameTile.Y))
        {
            if (isEmpty(gt) || !canHoldCube(gt) || !isCombinable(gt) || (getType(gt) != getType(gameTile)))
            {
                continue;
            }

            GameTile<T> other, temp, nextTemp;

            //find the other two tiles that we will use for matching
            if (gt.X > gameTile.X) // it's at our right
            {
                other = GetLeftTile(gameTile, 1);
                temp = GetLeftTile(gameTile, 2);
                nextTemp = GetLeftTile(gameTile, 3);
            }
            else if (gt.X < gameTile.X) //it's at our left
            {
                other = GetRightTile(gameTile, 1);
                temp = GetRightTile(gameTile, 2);
                nextTemp = GetRightTile(gameTile, 3);
            }
            else if (gt.Y > gameTile.Y) // it's below us
            {
                other = GetTopTile(gameTile, 1);
                temp = GetTopTile(gameTile, 2);
                nextTemp = GetTopTile(gameTile, 3);
            }
            else                        //it's above us
            {
                other = GetBottomTile(gameTile, 1);
                temp = GetBottomTile(gameTile, 2);
                nextTemp = GetBottomTile(gameTile, 3);
            }

            //e.g. if we are at the left edge of the board, the other tile we need to match is not there
            if (other == null || !hasMovableCube(other) || !canHoldCube(other))
            {
                continue;
            }

            //find the 3rd tile, it can be one of 4 tiles
            foreach (GameTile<T> ct in AdjacentTiles((int)other.X, (int)other.Y))
            {
                if (ct.IsSameTile(gameTile) || hasWallInBetween(other, ct, getTileFeature) || !hasMovableCube(ct) || !isCombinable(ct) || getType(ct) != getType(gt))
                {
                    continue;
                }

                //we found a pair for match that does't necessarily contain...the swap1 tile
                validSwap.tile1 = gameTile;
                validSwap.tile2 = gt;
                validSwap.tile3 = ct;

                //we can check and see if we can match with tile 4 on either side of our source tile
                if (IsMatchedWithSourceTile(gameTile, temp, isEmpty, canHoldCube, getType, isCombinable) && !ct.IsSameTile(temp))
                {
                    validSwap.tile4 = temp;
                    //we can check and see if we can match with tile 5 on either side of our source tile
                    if (IsMatchedWithSourceTile(gameTile, nextTemp, isEmpty, canHoldCube, getType, isCombinable))
                    {
                        validSwap.tile5 = nextTemp;
                    }
                }
                // also could be that the third tile is swap1
                else if ((temp != null) && ct.IsSameTile(temp))
                {
                    GameTile<T> arm1 = null, arm2 = null;

                    //ohh so we can match with arm1 and arm2 but swap1 and tile4 are not matching together with it
                    if (ct.X == other.X) // horiz move
                    {
                        arm1 = GetLeftTile(other, 1);
                        arm2 = GetRightTile(other, 1);
                    }
                    else if (ct.Y == other.Y) // vert move
                    {
                        arm1 = GetTopTile(other, 1);
                        arm2 = GetBottomTile(other, 1);
                    }

                    // try the arm tiles as match types for source and select one that gets a match
                    if (IsMatchedWithSourceTile(gameTile, arm1, isEmpty, canHoldCube, getType, isCombinable) && !hasWallInBetween(other, arm1, getTileFeature))
                    {
                        validSwap.tile4 = arm1;
                    }
                    else if (IsMatchedWithSourceTile(gameTile, arm2, isEmpty, canHoldCube, getType, isCombinable) && !hasWallInBetween(other, arm2, getTileFeature))
                    {
                        validSwap.tile4 = arm2;
                    }

                    if (validSwap.tile4 != null && IsMatchedWithSourceTile(gameTile, nextTemp, isEmpty, canHoldCube, getType, isCombinable))
                    {
                        validSwap.tile5 = nextTemp;
                    }
                }

                //now try to check the arms
                GameTile<T> arm1a = null, arm1b = null, arm2a = null, arm2b = null;
                if (ct.X != gameTile.X && ct.Y != gameTile.Y)
                {
                    //search the 2 swapable tiles for arm1 further out, on the side opposite to tile3
                    if (ct.IsLeftOf(other))
                    {
                        arm1a = GetRightTile(other, 1);
                        arm1b = GetRightTile(other, 2);
                    }
                    else if (ct.IsRightOf(other))
                    {
                        arm1a = GetLeftTile(other, 1);
                        arm1b = GetLeftTile(other, 2);
                    }
                    else if (ct.IsTopOf(other))
                    {
                        arm1a = GetBottomTile(other, 1);
                        arm1b = GetBottomTile(other, 2);
                    }
                    else //below
                    {
                        arm1a = GetTopTile(other, 1);
                        arm1b = GetTopTile(other, 2);
                    }
                }
                else if (temp != null && ct.IsSameTile(temp)) //tile3 and temp are the same tile, we only need 2 tiles for the match
                {
                    //we already check the temp tile matching above...look at the spcificed locations given where tile3 actually is...

                    if (validSwap.tile4 != null)
                    {
                        if (validSwap.tile4.IsLeftOf(other))
                        {
                            arm1a = GetRightTile(other, 1);
                            arm1b = GetRightTile(other, 2);
                        }
                        else if (validSwap.tile4.IsRightOf(other))
                        {
                            arm1a = GetLeftTile(other, 1);
                            arm1b = GetLeftTile(other, 2);
                        }
                        else if (validSwap.tile4.IsTopOf(other))
                        {
                            arm1a = GetBottomTile(other, 1);
                            arm1b = GetBottomTile(other, 2);
                        }
                        else //below
                        {
                            arm1a = GetTopTile(other, 1);
                            arm1b = GetTopTile(other, 2);
                        }
                    }
                    else //lets look at possible arm positions
                    {
                        if (ct.X == other.X) // horiz move
                        {
                            arm1a = GetLeftTile(other, 1);
                            arm1b = GetLeftTile(other, 2);
                            arm2a = GetRightTile(other, 1);
                            arm2b = GetRightTile(other, 2);
                        }
                        else if (ct.Y == other.Y) // vert move
                        {
                            arm1a = GetTopTile(other, 1);
                            arm1b = GetTopTile(other, 2);
                            arm2a = GetBottomTile(other, 1);
                            arm2b = GetBottomTile(other, 2);
                        }
                    }
                }

                //now that we have the tiles determined for possible 4 tiles match
                if (IsMatchedWithSourceTile(gameTile, arm1a, isEmpty, canHoldCube, getType, isCombinable))
                {
                    validSwap.arm1 = arm1a;
                    if (IsMatchedWithSourceTile(gameTile, arm1b, isEmpty, canHoldCube, getType, isCombinable))
                    {
                        validSwap.arm2 = arm1b;
                    }
                    else if (IsMatchedWithSourceTile(gameTile, arm2a, isEmpty, canHoldCube, getType, isCombinable))
                    {
                        validSwap.arm2 = arm2a;
                    }
                }
                else if (IsMatchedWithSourceTile(gameTile, arm2a, isEmpty, canHoldCube, getType, isCombinable))
                {
                    validSwap.arm1 = arm2a;
                    if (IsMatchedWithSourceTile(gameTile, arm2b, isEmpty, canHoldCube, getType, isCombinable))
                    {
                        validSwap.arm2 = arm2b;
                    }
                }

                // this is a valid swap1
                validSwap.swap1 = ct;       //the swap pair will be swap1 and swap2

                validSwap.swap2 = other;

                return true;
            }
        }

        // no swap found with a neighbour of the same type,
        // maybe a neighbour can move into our place between two other neighbours of its type

        if (!hasMovableCube(gameTile))
        {
            return false;
        }


        GameTile<T> leftGameTile = GetLeftTile(gameTile, 1);
        GameTile<T> rightGameTile = GetRightTile(gameTile, 1);
        GameTile<T> upGameTile = GetTopTile(gameTile, 1);
        GameTile<T> downGameTile = GetBottomTile(gameTile, 1);

        // neighbours holding a combinable cube
        bool haveLR = leftGameTile != null && !isEmpty(leftGameTile) && isCombinable(leftGameTile);
        bool haveRR = rightGameTile != null && !isEmpty(rightGameTile) && isCombinable(rightGameTile);
        bool haveUR = upGameTile != null && !isEmpty(upGameTile) && isCombinable(upGameTile);
        bool haveDR = downGameTile != null && !isEmpty(downGameTile) && isCombinable(downGameTile);
        // left and right neighbours are of the same type
        bool haveLRR = haveLR && haveRR && getType(leftGameTile) == getType(rightGameTile);
        // top and bottom neighbours are of the same type
        bool haveULD = haveUR && haveDR && getType(upGameTile) == getType(downGameTile);
        // walls between this tile and its neighbours
        bool haveLBLR = haveLR && hasWallInBetween(gameTile, leftGameTile, getTileFeature);
        bool haveRBRR = haveRR && hasWallInBetween(gameTile, rightGameTile, getTileFeature);
        bool haveUBLD = haveUR && hasWallInBetween(gameTile, upGameTile, getTileFeature);
        bool haveDBRD = haveDR && hasWallInBetween(gameTile, downGameTile, getTileFeature);

        // the left cube moves in between the top and bottom cubes
        bool haveLUDR = haveULD && haveLR && !haveLBLR
                  && getType(leftGameTile) == getType(upGameTile)
                  && hasMovableCube(leftGameTile);

        // the right cube moves in between the top and bottom cubes
        bool haveLDRU = haveULD && haveRR && !haveRBRR
                  && getType(rightGameTile) == getType(upGameTile)
                  && hasMovableCube(rightGameTile);

        // the top cube moves in between the left and right cubes
        bool haveLLDR = haveLRR && haveUR && !haveUBLD && getType(upGameTile) == getType(leftGameTile) &&
                        hasMovableCube(upGameTile);

        // the bottom cube moves in between the left and right cubes
        bool haveRDRU = haveLRR && haveDR && !haveDBRD && getType(downGameTile) == getType(leftGameTile) &&
                        hasMovableCube(downGameTile);

        //these conditions must happen for a valid swap
        if (!haveLUDR && !haveLDRU && !haveLLDR && !haveRDRU)
        {
            return false;
        }

        GameTile<T> end1, end2;
        GameTile<T> special1 = null;
        GameTile<T> special2 = null;
        GameTile<T> swapTile;

        if (haveLUDR)
        {
            validSwap.tile1 = leftGameTile;
            validSwap.tile2 = upGameTile;
            validSwap.tile3 = downGameTile;

            end1 = GetTopTile(upGameTile, 1);
            end2 = GetBottomTile(downGameTile, 1);
            swapTile = leftGameTile;
            if (haveLRR)
            {
                special1 = rightGameTile;
                special2 = GetRightTile(rightGameTile, 1);
            }
        }
        else if (haveLDRU)
        {
            validSwap.tile1 = rightGameTile;
            validSwap.tile2 = upGameTile;
            validSwap.tile3 = downGameTile;

            end1 = GetTopTile(upGameTile, 1);
            end2 = GetBottomTile(downGameTile, 1);
            swapTile = rightGameTile;
            if (haveLRR)
            {
                special1 = leftGameTile;
                special2 = GetLeftTile(leftGameTile, 1);
            }
        }
        else if (haveLLDR)
        {
            validSwap.tile1 = upGameTile;
            validSwap.tile2 = leftGameTile;
            validSwap.tile3 = rightGameTile;

            end1 = GetLeftTile(leftGameTile, 1);
            end2 = GetRightTile(rightGameTile, 1);
            swapTile = upGameTile;
            if (haveULD)
            {
                special1 = downGameTile;
                special2 = GetBottomTile(downGameTile, 1);
            }
        }
        else
        {
            validSwap.tile1 = downGameTile;
            validSwap.tile2 = leftGameTile;
            validSwap.tile3 = rightGameTile;

            end1 = GetLeftTile(leftGameTile, 1);
            end2 = GetRightTile(rightGameTile, 1);
            swapTile = downGameTile;
            if (haveULD)
            {
                special1 = upGameTile;
                special2 = GetTopTile(upGameTile, 1);
            }
        }

        if (IsMatchedWithSourceTile(swapTile, end1, isEmpty, canHoldCube, getType, isCombinable))
        {
            validSwap.tile4 = end1;
        }
        if (IsMatchedWithSourceTile(swapTile, end2, isEmpty, canHoldCube, getType, isCombinable))
        {
            if (validSwap.tile4 == null)
            {
                validSwap.tile4 = end2;
            }
            else
            {
                validSwap.tile5 = end2;
            }
        }


        if (IsMatchedWithSourceTile(swapTile, special1, isEmpty, canHoldCube, getType, isCombinable))
        {
            validSwap.arm1 = special1;
            if (IsMatchedWithSourceTile(swapTile, special2, isEmpty, canHoldCube, getType, isCombinable))
            {
                validSwap.arm2 = special2;
            }
        }

        //here we are still using the original logic
        //so the original cube is always the first tile

        validSwap.swap1 = gameTile;     // the first tile is the one that moved
        validSwap.swap2 = validSwap.tile1;
        return true;
    }



    public void GetCubeCountsAndRatios(GetCubeTypeDelegate getType, CanHoldCubeInTileDelegate canHoldCube, IsEmptyTileDelegate isEmpty, IsCubeCombinableDelegate isCubeCombinable, int numOfTypes, ref int[] counts, ref float[] ratios)
    {
        for (int i = 0; i < ratios.Length; ++i)
            counts[i] = 0;

        int totalCubes = 0;
        foreach (GameTile<T> gameTile in AllTilesByRow())
        {
            if (!canHoldCube(gameTile))
            {
                continue;   //we still don't count dirtRemainders as part of the total number of locations to fill with cubes
            }
            ++totalCubes;
            if (isEmpty(gameTile) || !isCubeCombinable(gameTile))
            {
                continue;
            }

            int type = getType(gameTile);

            ++counts[type];
        }

        float totalRatio = (float)totalCubes / numOfTypes;

        for (int i = 0; i < counts.Length; ++i)
        {
            ratios[i] = counts[i] / totalRatio;
        }
    }

    public void GetCubesCombineChances(GetCubeTypeDelegate getType, CanHoldCubeInTileDelegate canHoldCube, IsEmptyTileDelegate isEmpty, IsCubeCombinableDelegate isCubeCombinable, ref float[] combineChances)
    {
        for (int i = 0; i < combineChances.Length; ++i)
            combineChances[i] = 0.0f;

        foreach (GameTile<T> gameTile in AllTilesByRow())
        {
            if (!canHoldCube(gameTile) || isEmpty(gameTile) || !isCubeCombinable(gameTile))
            {
                continue;
            }
            int type = getType(gameTile);

            combineChances[type] += GetCubeCombineChance(gameTile, getType, canHoldCube, isEmpty, isCubeCombinable);
        }
    }

    ///<Summary>
    ///Get a value for the strength of this tile as a launcher of combinations
    ///checks for any continuous tiles of the same value next to this one that can
    ///be combined with this one to get a more accurate value than just checking immediate
    ///neighbours
    ///note this returns a value between 0->2.0f
    ///</Summary>
    private float GetCubeCombineChance(GameTile<T> gameTile, GetCubeTypeDelegate getType, CanHoldCubeInTileDelegate canHoldCube, IsEmptyTileDelegate isEmpty, IsCubeCombinableDelegate isCubeCombinable)
    {
        int height = tiles.Length;
        int width = tiles[0].Length;

        int myType = getType(gameTile);
        int hScore = 0;
        for (int x = (int)gameTile.X + 1, y = (int)gameTile.Y; x < width; ++x)
        {
            GameTile<T> checkTile = tiles[y][x];
            if (canHoldCube(checkTile) && !isEmpty(checkTile) && isCubeCombinable(checkTile) && getType(checkTile) == myType)
            {
                hScore = width - (x - (int)gameTile.X);
                break;
            }
        }

        int vScore = 0;
        for (int x = (int)gameTile.X, y = (int)gameTile.Y + 1; y < height; ++y)
        {
            GameTile<T> checkTile = tiles[y][x];
            if (canHoldCube(checkTile) && !isEmpty(checkTile) && isCubeCombinable(checkTile) && getType(checkTile) == myType)
            {
                vScore = height - (y - (int)gameTile.Y);
                break;
            }
        }

        return ((float)hScore / width) + ((float)vScore / height);
    }


    /// <summary>
    /// used for ShuffleBoard
    /// </summary>
    private static void shuffle<E>(IList<E> list)
    {
        System.Random rng = new System.Random();
        int n = list.Count;
        while (n > 1)
        {
            n--;
            int k = rng.Next(n + 1);
            E value = list[k];
            list[k] = list[n];
            list[n] = value;
        }
    }

    private bool hasWallInBetween(GameTile<T> tileA, GameTile<T> tileB, GetTileFeatureDelegate getTileFeature)
    {
        var features = getTileFeature(tileA);

        if (tileA.X == tileB.X)
        {
            var isLowerPos = tileA.Y > tileB.Y;
            return hasTileFeature(features, isLowerPos ? TileFeature.WallTop : TileFeature.WallBottom);
        }

        if (tileA.Y == tileB.Y)
        {
            var isLowerPos = tileA.X > tileB.X;
            return hasTileFeature(features, isLowerPos ? TileFeature.WallLeft : TileFeature.WallRight);
        }

        return false;
    }

    private void resetTileMovement()
    {
        foreach (var row in tiles)
        {
            foreach (GameTile<T> tile in row)
            {
                tile.ClearTarget();
            }
        }
    }

    private int shouldSlide(GameTile<T> tile, IsBlockedTileDelegate isBlocked, IsEmptyTileDelegate isEmpty, GetTileFeatureDelegate getTileFeature)
    {
        var bl = GetBottomLeftTile(tile);
        var br = GetBottomRightTile(tile);

        var cornerSlideRight = false;
        var cornerSlideLeft = false;

        if(bl != null)
        {
            var f = getTileFeature(bl);
            cornerSlideRight = hasTileFeature(f, TileFeature.WallTop) && hasTileFeature(f, TileFeature.WallRight);
        }

        if(br != null)
        {
            var f = getTileFeature(br);
            cornerSlideLeft = hasTileFeature(f, TileFeature.WallTop) && hasTileFeature(f, TileFeature.WallLeft);
        }

        var lTile = GetLeftTile(tile);
        var rTile = GetRightTile(tile);
        var tlTile = GetTopLeftTile(tile);
        var trTile = GetTopRightTile(tile);

        var currTileFeature = getTileFeature(tile);

        var wallBottomLeft = false;
        var wallTopLeft = false;
        var wallUnderLeft = false;
        var wallOnLeftBottom = false;
        var wallUnderRight = false;
        var wallUnderRightBoth = false;
        var wallOnRightBottom = false;
        var wallOnRightTop = false;
        var leftTileFeature = TileFeature.None;
        var rightTileFeature = TileFeature.None;

        if(lTile != null)
        {
            leftTileFeature = getTileFeature(lTile);
            wallBottomLeft = hasTileFeature(leftTileFeature, TileFeature.WallBottom) && (hasTileFeature(currTileFeature, TileFeature.WallBottom) == false);
            wallTopLeft = hasTileFeature(leftTileFeature, TileFeature.WallTop);
            wallOnLeftBottom = hasTileFeature(leftTileFeature, TileFeature.WallTop) && hasTileFeature(currTileFeature, TileFeature.WallTop);
            wallUnderLeft = hasTileFeature(leftTileFeature, TileFeature.WallBottom) && hasTileFeature(currTileFeature, TileFeature.WallBottom);
        }
        
        if(rTile != null)
        {
            rightTileFeature = getTileFeature(rTile);
            wallUnderRight = hasTileFeature(rightTileFeature, TileFeature.WallBottom) && (hasTileFeature(currTileFeature, TileFeature.WallBottom) == false);
            wallOnRightBottom = hasTileFeature(rightTileFeature, TileFeature.WallTop);
            wallOnRightTop = hasTileFeature(rightTileFeature, TileFeature.WallTop) && hasTileFeature(currTileFeature, TileFeature.WallTop);
            wallUnderRightBoth = hasTileFeature(rightTileFeature, TileFeature.WallBottom) && hasTileFeature(currTileFeature, TileFeature.WallBottom);
        }

        var cornerSlideLeftAvailable = 
                    (bl != null && isEmpty(bl) && canTileDropFromAbove(bl, getTileFeature, isBlocked) == false && cornerSlideRight == false && wallUnderLeft == false);

        var cornerSlideRightAvailable = 
                    (br != null && isEmpty(br) && canTileDropFromAbove(br, getTileFeature, isBlocked) == false && cornerSlideLeft == false && wallUnderRightBoth == false);

        // no free corner below on either side
        if( cornerSlideLeftAvailable == false && cornerSlideRightAvailable == false )
        {
            return 0;
        }

        var wallOnLeft = hasTileFeature(currTileFeature, TileFeature.WallLeft);
        var wallOnRight = hasTileFeature(currTileFeature, TileFeature.WallRight);

        var isLeftTileBlocked = lTile != null && (isTileBlocked(lTile, isBlocked, isEmpty, getTileFeature) || hasTileFeature(leftTileFeature, TileFeature.PortalIn));
        var isRightTileBlocked = rTile != null && (isTileBlocked(rTile, isBlocked, isEmpty, getTileFeature) || hasTileFeature(rightTileFeature, TileFeature.PortalIn));
        var isTopLeftTileBlocked = tlTile != null && isTileBlocked(tlTile, isBlocked, isEmpty, getTileFeature);
        var isTopRightTileBlocked = trTile != null && isTileBlocked(trTile, isBlocked, isEmpty, getTileFeature);

        var cornerSlideLeftChoked = 
                (isLeftTileBlocked ||
                isTopLeftTileBlocked ||
                wallTopLeft ||
                wallOnLeftBottom ||
                wallBottomLeft);

        var cornerSlideRightChoked = 
                (isRightTileBlocked || 
                isTopRightTileBlocked ||
                wallOnRightTop ||
                wallOnRightBottom ||
                wallUnderRight);

        if( cornerSlideLeftChoked && cornerSlideRightChoked == false && cornerSlideLeftAvailable && wallOnLeft == false )
        {
            return slideLeft();
        }

        if( cornerSlideRightChoked && cornerSlideLeftChoked == false && cornerSlideRightAvailable && wallOnRight == false )
        {
            return slideRight();
        }

        // both sides are choked
        if( cornerSlideLeftChoked && cornerSlideRightChoked )
        {
            // any corner can move to the other side
            if( cornerSlideLeftAvailable && cornerSlideRightAvailable )
            {
                return slideAny();
            }

            if( cornerSlideLeftAvailable && wallOnLeft == false )
            {
                return slideLeft();
            }

            if( cornerSlideRightAvailable && wallOnRight == false )
            {
                return slideRight();
            }
        }

        var shouldCheckFall = false;
        int x = (int)tile.X;
        for (int y = (int)tile.Y - 1; y >= 0; --y)
        {
            GameTile<T> fallTestTile = tiles[y][x];

            var features = getTileFeature(fallTestTile);

            if (hasTileFeature(features, TileFeature.PortalOut))
            {
                break;
            }

            // only fall inside a cage if one of the tiles above is empty
            bool insideCage = !isEmpty(tile) && hasTileFeature(features, TileFeature.Cage);
            bool hasWall = hasTileFeature(features, TileFeature.WallTop) || hasTileFeature(features, TileFeature.WallBottom);

            if (!isTileBlocked(fallTestTile, isBlocked, isEmpty, getTileFeature) && !insideCage && !hasTileFeature(features, TileFeature.PortalIn) && !hasWall)
            {
                continue;
            }

            shouldCheckFall = true;
            break;
        }
       
        if (shouldCheckFall && hasTileFeature(getTileFeature(tile), TileFeature.PortalOut))
        {
            shouldCheckFall = false;
        }

        if (!shouldCheckFall)
        {
            return 0;
        }

        if ((lTile == null && wallOnRight) || (rTile == null && wallOnLeft))
        {
            return 0;
        }

        //left
        if (cornerSlideLeftAvailable == true && cornerSlideRightAvailable == false && wallOnLeft == false)
        {
            return slideLeft();
        }
        //right
        if (cornerSlideRightAvailable == true && cornerSlideLeftAvailable == false && wallOnRight == false)
        {
            return slideRight();
        }

        // none
        if( (lTile != null && wallOnRight) ||
            (cornerSlideLeftChoked && wallOnRight) ||
            (rTile != null && wallOnLeft) ||
            (cornerSlideRightChoked && wallOnLeft))
        {
            return 0;
        }

        return slideAny();
    }

    private bool isTileBlocked(GameTile<T> tile, IsBlockedTileDelegate isBlocked, IsEmptyTileDelegate isEmpty, GetTileFeatureDelegate getTileFeature)
    {
        var features = getTileFeature(tile);
        return isBlocked(tile) || (!isEmpty(tile) && (hasTileFeature(features, TileFeature.WallBottom) || hasTileFeature(features, TileFeature.Cage)));
    }

    private bool canTileDropFromAbove(GameTile<T> tileToCheck, GetTileFeatureDelegate getTileFeature, IsBlockedTileDelegate isBlocked)
    {
        // contains a possible falling tile, so we are settling a hit

        //fix tile position when falling down a portal
        if (canPortalDropTileFromAbove(tileToCheck, getTileFeature, isBlocked))
        {
            return true;
        }

        foreach (var tileRow in tiles)
        {
            foreach (GameTile<T> fallingTile in tileRow)
            {
                if (!fallingTile.IsDropping())
                {
                    continue;
                }

                //if the target is the same as the falling tile then that means the tile will fall into us
                if (fallingTile.TargetX == tileToCheck.X && fallingTile.TargetY == tileToCheck.Y)
                {
                    return true;
                }

                // the cube originally was above me, and it's going to fall exactly to the column i am in
                if (fallingTile.TargetX == fallingTile.PrevX && fallingTile.TargetX == tileToCheck.X && tileToCheck.Y >= fallingTile.PrevY && tileToCheck.Y <= fallingTile.TargetY)
                {
                    return true;
                }
            }
        }

        return false;
    }

    private bool canPortalDropTileFromAbove(GameTile<T> tileToCheck, GetTileFeatureDelegate getTileFeature, IsBlockedTileDelegate isBlocked)
    {
        //go up the column if we are an exit and once we hit our entrance
        for (int y = (int)tileToCheck.Y; y >= 0; --y)
        {
            GameTile<T> fallingPath = tiles[y][(int)tileToCheck.X];
            var features = getTileFeature(fallingPath);

            //a blocked tile, a cage or a bottom wall on the path --> impossible to drop down portal
            if (isBlocked(fallingPath) || hasTileFeature(features, TileFeature.Cage) || hasTileFeature(features, TileFeature.WallBottom))
            {
                return false;
            }

            if (hasTileFeature(features, TileFeature.PortalOut) && !hasTileFeature(features, TileFeature.PortalIn))
            {
                //we are an exit and we don't have a path up this portal because we are a portalOut not a portalInOut, so we can't fall up ourselfs
                return true;
            }
        }
        return false;
    }

    private static bool hasTileFeature(TileFeature toCheck, TileFeature checkFor)
    {
        return (toCheck & checkFor) == checkFor;
    }

    public int CalculateMergedCubesFall(IsBlockedTileDelegate isBlocked, IsMergedCubeDelegate isMerged, GetMergedCubeSize getMergedCubeSize, IsEmptyTileDelegate isEmpty, IsPassThroughTileDelegate isPassThrough, MoveMergedCubeDelegate moveMergedCube, GetTileFeatureDelegate getTileFeature)
    {
        resetTileMovement();

        int height = tiles.Length;
        int width = tiles[0].Length;

        int movedCount = 0;

        for (int x = 0; x < width; x++)
        {
            // start from the most bottom tile
            for (int y = height - 1; y >= 0; y--)
            { 
                var tile = tiles[y][x];

                if (tile.IsMoving() || !isMerged(tile))
                {
                    continue;
                }

                int top, left, width2, height2;

                getMergedCubeSize(tile, out top, out left, out width2, out height2);

                var dropHeight = findDropHeightForMergedCube(top, left, width2, height2, isBlocked, isEmpty, isPassThrough, getTileFeature);

                if (dropHeight == 0)
                {
                    continue;
                }

                setMergedCubeTarget(top, left, width2, height2, dropHeight);

                if (moveMergedCube(tile))
                {
                    movedCount++;
                }
            }
        }

        return movedCount;
    }

    private void setMergedCubeTarget(int top, int left, int width, int height, int dropHeight)
    {
        int bottom = top + height - 1;
        int right = left + width - 1;

        for (int x = left; x <= right; x++)
        {
            for (int y = top; y <= bottom; y++)
            {
                var tile = tiles[y][x];

                // this condition is critical when checking for a combination
                tile.SetTarget((uint)x, (uint)(y + dropHeight));
            }
        }
    }

    private int findDropHeightForMergedCube(int top, int left, int width, int height, IsBlockedTileDelegate isBlocked, IsEmptyTileDelegate isEmpty, IsPassThroughTileDelegate isPassThrough, GetTileFeatureDelegate getTileFeature)
    {
        int height2 = tiles.Length;
        int bottomTile = top + height - 1;
        int rightTile = left + width - 1;

        int min = height2;

        for (int x = left; x <= rightTile; x++)
        {
            int emptyTileCountAbove = 0;

            // start from the most bottom tile
            for (int y = height2 - 1; y > bottomTile; y--)
            {
                var tile = tiles[y][x];
                var features = getTileFeature(tile);

                bool isEmptyTile = isEmpty(tile);

                // the tile has only a bottom wall
                bool onlyWallBottom = !hasTileFeature(features, TileFeature.WallLeft) && !hasTileFeature(features, TileFeature.WallRight) &&
                                      !hasTileFeature(features, TileFeature.WallTop) && hasTileFeature(features, TileFeature.WallBottom);

                if (features == TileFeature.None)
                {
                    if (isEmptyTile || (isPassThrough(tile) && emptyTileCountAbove > 0))
                    {
                        ++emptyTileCountAbove;
                        continue;
                    }
                }
                else if (isEmptyTile && (hasTileFeature(features, TileFeature.Cage) || hasTileFeature(features, TileFeature.PortalIn) || onlyWallBottom))
                {
                    emptyTileCountAbove = 1;
                    continue;
                }

                //blocked means that we cant drop anything behind this tile, so we can ignore anything above it for now
                emptyTileCountAbove = 0;
            }

            if (emptyTileCountAbove < min)
            {
                min = emptyTileCountAbove;
            }
        }

        return min;
    }

    public void MergeCubes(CanMergeDelegate canMerge, IsMergedCubeDelegate isMerged, MergeCubesDelegate mergeCubes, int maxMergeWidth, int maxMergeHeight)
    {
        int height = tiles.Length;
        int width = tiles[0].Length;

        for (int y = 0; y < height; y++)
        {
            for (int x = 0; x < width; x++)
            {
                if (isMerged(tiles[y][x]))
                {
                    continue;
                }

                int mergeWidthByWidth, mergeHeightByWidth;

                findMergeSizeByWidth(x, y, canMerge, out mergeWidthByWidth, out mergeHeightByWidth);

                mergeWidthByWidth = Mathf.Clamp(mergeWidthByWidth, 1, maxMergeWidth);
                mergeHeightByWidth = Mathf.Clamp(mergeHeightByWidth, 1, maxMergeHeight);

                int mergeWidthByHeight, mergeHeightByHeight;

                findMergeSizeByHeight(x, y, canMerge, out mergeWidthByHeight, out mergeHeightByHeight);

                mergeWidthByHeight = Mathf.Clamp(mergeWidthByHeight, 1, maxMergeWidth);
                mergeHeightByHeight = Mathf.Clamp(mergeHeightByHeight, 1, maxMergeHeight);

                var mergedCubesCount1 = mergeWidthByWidth * mergeHeightByWidth;
                var mergedCubesCount2 = mergeWidthByHeight * mergeHeightByHeight;

                if (mergedCubesCount1 >= mergedCubesCount2)
                {
                    mergeCubes(tiles[y][x], mergeWidthByWidth, mergeHeightByWidth);
                }
                else
                {
                    mergeCubes(tiles[y][x], mergeWidthByHeight, mergeHeightByHeight);
                }
            }
        }
    }

    private void findMergeSizeByWidth(int x, int y, CanMergeDelegate canMerge, out int mergeWidth, out int mergeHeight)
    {
        mergeHeight = 1;

        mergeWidth = findConnectedWidth(x, y, canMerge);

        if (mergeWidth == 1)
        {
            return;
        }

        int height = tiles.Length;

        for (int height2 = y + 1; height2 < height; height2++)
        {
            if (!canMerge(tiles[y][x], tiles[height2][x]))
            {
                break;
            }

            int min = findConnectedWidth(x, height2, canMerge);

            if (min == 1)
            {
                break;
            }

            mergeHeight = mergeHeight + 1;

            if (min < mergeWidth)
            {
                mergeWidth = min;
            }
        }
    }

    private void findMergeSizeByHeight(int x, int y, CanMergeDelegate canMerge, out int mergeWidth, out int mergeHeight)
    {
        mergeWidth = 1;

        mergeHeight = findConnectedHeight(x, y, canMerge);

        if (mergeHeight == 1)
        {
            return;
        }

        int width = tiles[0].Length;

        for (int width2 = x + 1; width2 < width; width2++)
        {
            if (!canMerge(tiles[y][x], tiles[y][width2]))
            {
                break;
            }

            int min = findConnectedHeight(width2, y, canMerge);

            if (min == 1)
            {
                break;
            }

            mergeWidth = mergeWidth + 1;

            if (min < mergeHeight)
            {
                mergeHeight = min;
            }
        }
    }

    private int findConnectedWidth(int x, int y, CanMergeDelegate canMerge)
    {
        int width = tiles[0].Length;

        int connectedTiles = 1;

        for (int x2 = x + 1; x2 < width; x2++)
        {
            if (!IsPositionValid(x2, y))
            {
                break;
            }

            if (canMerge(tiles[y][x], tiles[y][x2]))
            {
                connectedTiles++;
            }
            else
            {
                break;
            }
        }
        
        return connectedTiles;
    }

    private int findConnectedHeight(int x, int y, CanMergeDelegate canMerge)
    {
        int height = tiles.Length;

        int connectedTiles = 1;

        for (int y2 = y + 1; y2 < height; y2++)
        {
            if (!IsPositionValid(x, y2))
            {
                break;
            }

            if (canMerge(tiles[y][x], tiles[y2][x]))
            {
                connectedTiles++;
            }
            else
            {
                break;
            }
        }

        return connectedTiles;
    }

    private void printDebugValidSwap(ValidSwap validSwap)
    {
        UnityEngine.Debug.Log("Swap1:" + validSwap.swap1.X + "," + validSwap.swap1.Y);
        UnityEngine.Debug.Log("Swap2:" + validSwap.swap2.X + "," + validSwap.swap2.Y);

        if (validSwap.arm1 != null)
        {
            UnityEngine.Debug.Log("Arm1:" + validSwap.arm1.X + "," + validSwap.arm1.Y);
        }

        if (validSwap.arm2 != null)
        {
            UnityEngine.Debug.Log("Arm2:" + validSwap.arm2.X + "," + validSwap.arm2.Y);
        }
    }
}
