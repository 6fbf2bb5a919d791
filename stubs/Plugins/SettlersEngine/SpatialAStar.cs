// Stand-in for SettlersEngine's SpatialAStar: A* path finding over a 2D grid of nodes (the rest of that library, IPathNode and PriorityQueue, sits in src/SettlersEngine).
using System;
using System.Collections.Generic;
using System.Reflection;

namespace SettlersEngine
{
    /// <summary>
    /// A* over grid[x, y]. Steps go to the 8 neighbours; NeighborDistance gives a step's cost, and a
    /// negative cost means the two cells are not connected. Every cell but the start must be walkable:
    /// each node's IsWalkable(TUserContext) method decides (the IPathNode&lt;TUserContext&gt; contract of
    /// src/SettlersEngine, found by name because this assembly cannot see src). A null cell is a wall.
    /// </summary>
    public class SpatialAStar<TPathNode, TUserContext>
    {
        public class PathNode
        {
            public int X { get; internal set; }
            public int Y { get; internal set; }
            public TPathNode UserContext { get; internal set; }

            internal double G;
            internal double F;
            internal PathNode Parent;
            internal int SearchId;
            internal bool Closed;
        }

        private static readonly int[] StepX = { -1, 0, 1, -1, 1, -1, 0, 1 };
        private static readonly int[] StepY = { -1, -1, -1, 0, 0, 1, 1, 1 };

        private readonly PathNode[,] nodes;
        private int searchId;

        public TPathNode[,] SearchSpace { get; private set; }
        public int Width { get; private set; }
        public int Height { get; private set; }

        public SpatialAStar(TPathNode[,] inGrid)
        {
            SearchSpace = inGrid;
            Width = inGrid.GetLength(0);
            Height = inGrid.GetLength(1);
            nodes = new PathNode[Width, Height];
            for (int x = 0; x < Width; x++)
            {
                for (int y = 0; y < Height; y++)
                    nodes[x, y] = new PathNode { X = x, Y = y, UserContext = inGrid[x, y] };
            }
        }

        /// <summary>Straight-line distance.</summary>
        protected virtual double Heuristic(PathNode inStart, PathNode inEnd)
        {
            double dx = inStart.X - inEnd.X;
            double dy = inStart.Y - inEnd.Y;
            return Math.Sqrt(dx * dx + dy * dy);
        }

        /// <summary>1 for a side step, the square root of 2 for a diagonal one.</summary>
        protected virtual double NeighborDistance(PathNode inStart, PathNode inEnd)
        {
            int dx = Math.Abs(inStart.X - inEnd.X);
            int dy = Math.Abs(inStart.Y - inEnd.Y);
            return dx + dy > 1 ? Math.Sqrt(2d) : 1d;
        }

        /// <summary>
        /// The cells from start to end, both included; null when either lies outside the grid or no path
        /// joins them.
        /// </summary>
        public LinkedList<TPathNode> Search(int startX, int startY, int endX, int endY, TUserContext inUserContext)
        {
            if (!Inside(startX, startY) || !Inside(endX, endY))
                return null;

            PathNode start = nodes[startX, startY];
            PathNode end = nodes[endX, endY];
            if (start == end)
                return Trace(start);
            if (!IsWalkable(end, inUserContext))
                return null;

            searchId++;
            var open = new System.Collections.Generic.PriorityQueue<PathNode, double>();
            Reset(start);
            start.F = Heuristic(start, end);
            open.Enqueue(start, start.F);

            while (open.Count > 0)
            {
                PathNode current = open.Dequeue();
                if (current.Closed)
                    continue;
                if (current == end)
                    return Trace(end);
                current.Closed = true;

                for (int i = 0; i < StepX.Length; i++)
                {
                    int nx = current.X + StepX[i];
                    int ny = current.Y + StepY[i];
                    if (!Inside(nx, ny))
                        continue;
                    PathNode neighbor = nodes[nx, ny];
                    if (neighbor.SearchId != searchId)
                        Reset(neighbor);
                    if (neighbor.Closed)
                        continue;

                    double step = NeighborDistance(current, neighbor);
                    if (step < 0 || !IsWalkable(neighbor, inUserContext))
                        continue;

                    double g = current.G + step;
                    if (neighbor.Parent != null && g >= neighbor.G)
                        continue;
                    neighbor.Parent = current;
                    neighbor.G = g;
                    neighbor.F = g + Heuristic(neighbor, end);
                    open.Enqueue(neighbor, neighbor.F);
                }
            }
            return null;
        }

        private bool Inside(int x, int y)
        {
            return x >= 0 && y >= 0 && x < Width && y < Height;
        }

        private void Reset(PathNode node)
        {
            node.SearchId = searchId;
            node.G = 0;
            node.F = 0;
            node.Parent = null;
            node.Closed = false;
        }

        private static LinkedList<TPathNode> Trace(PathNode end)
        {
            var path = new LinkedList<TPathNode>();
            for (PathNode node = end; node != null; node = node.Parent)
                path.AddFirst(node.UserContext);
            return path;
        }

        // ---- walkability: the node's IsWalkable(TUserContext) ----

        private static readonly Dictionary<Type, MethodInfo> walkableMethods = new Dictionary<Type, MethodInfo>();

        private static bool IsWalkable(PathNode node, TUserContext context)
        {
            object cell = node.UserContext;
            if (cell == null)
                return false;
            MethodInfo method = FindIsWalkable(cell.GetType());
            return method != null && (bool)method.Invoke(cell, new object[] { context });
        }

        private static MethodInfo FindIsWalkable(Type type)
        {
            lock (walkableMethods)
            {
                MethodInfo method;
                if (walkableMethods.TryGetValue(type, out method))
                    return method;

                Type[] parameters = { typeof(TUserContext) };
                foreach (Type contract in type.GetInterfaces())
                {
                    method = contract.GetMethod("IsWalkable", parameters);
                    if (method != null && method.ReturnType == typeof(bool))
                        break;
                    method = null;
                }
                if (method == null)
                {
                    method = type.GetMethod("IsWalkable", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, parameters, null);
                    if (method != null && method.ReturnType != typeof(bool))
                        method = null;
                }
                walkableMethods[type] = method;
                return method;
            }
        }
    }
}
