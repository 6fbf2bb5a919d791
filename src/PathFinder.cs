/*
 * Builds A* search over the board. The constructor mirrors every game tile into a PathTile grid
 * indexed [x, y], and Search runs SpatialAStar on it with the board as context. Cubes on each tile
 * decide walkability, and steps go only between orthogonal neighbours.
 */
using UnityEngine;
using System.Collections.Generic;
using SettlersEngine;

public class PathFinder
{
    public class PathSolver<TPathNode, TUserContext> : SpatialAStar<TPathNode, TUserContext> where TPathNode : IPathNode<TUserContext>
    {
        public PathSolver(TPathNode[,] inGrid) : base(inGrid) { }

        protected override double Heuristic(PathNode inStart, PathNode inEnd)
        {
            // Manhattan distance, e.g. (1,2) to (4,6) gives 3 + 4 = 7.
            return System.Math.Abs(inStart.X - inEnd.X) + System.Math.Abs(inStart.Y - inEnd.Y);
        }

        protected override double NeighborDistance(PathNode inStart, PathNode inEnd)
        {
            int xOffset = System.Math.Abs(inStart.X - inEnd.X);
            int yOffset = System.Math.Abs(inStart.Y - inEnd.Y);
            // A diagonal pair such as (2,3) and (3,4) sums to 2 and gets -1; orthogonal neighbours
            // cost exactly 1.
            if (xOffset + yOffset > 1)
                return -1d;
            return Heuristic(inStart, inEnd);
        }
    }

    public class PathTile : IPathNode<GameBoard<Transform>>
    {
        public GameTile<Transform> gameTile;

        public bool IsWalkable(GameBoard<Transform> inContext)
        {
            Tile fogTile;
            Cube fogCube = GameScene.GetCubeFromGameTile(gameTile, 1, out fogTile);

            // Walkable only when the layer-1 tile is normal, a layer-1 cube exists and is not a
            // Blocker, and nothing is found on layer 0.
            if (!fogTile.IsNormal)
                return false;

            Cube normalCube = GameScene.GetCubeFromGameTile(gameTile, 0);

            return fogCube != null && !(fogCube is Blocker) && normalCube == null;
        }
    }

    public PathSolver<PathTile, GameBoard<Transform>> Solver;

    public PathTile[,] PathTileGrid;

    protected GameBoard<Transform> gameBoard;

    public PathFinder(GameBoard<Transform> board)
    {
        gameBoard = board;

        PathTileGrid = new PathTile[gameBoard.Width, gameBoard.Height];

        foreach (GameTile<Transform> gameTile in gameBoard.AllTilesByRow())
        {
            // Tile X must be below Width and Y below Height for the grid store to succeed.
            int x = (int)gameTile.X;
            int y = (int)gameTile.Y;

            PathTile pathTile = new PathTile();
            pathTile.gameTile = gameTile;

            PathTileGrid[x, y] = pathTile;
        }

        Solver = new PathSolver<PathTile, GameBoard<Transform>>(PathTileGrid);
    }

    public LinkedList<PathTile> Search(int startX, int startY, int endX, int endY)
    {
        return Solver.Search(startX, startY, endX, endY, gameBoard);
    }
}
