using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using State = DiggyCubesFlow.GameState;

namespace Game.Tests
{
    // The rules the board rests on, played in level 1 (5 x 5, every bomb enabled): the bomb each shape earns and its
    // score, the tiles each bomb clears, gravity and refill.
    public class BoardRuleTests
    {
        // Lays the cubes out row by row (row 0 at the top): each digit is the index of one of the level's cube prefabs.
        static void Lay(params string[] rows)
        {
            for (int y = 0; y < rows.Length; y++)
                for (int x = 0; x < rows[y].Length; x++)
                    BoardPlay.CubeAt((uint)x, (uint)y).Type = BoardPlay.Scene.GetCubePrefab(rows[y][x] - '0').Type;
        }

        static GameTile<Transform> Tile(int x, int y)
        {
            return BoardPlay.Scene.DCGameBoardProperty[x, y];
        }

        // Drags (x1, y1) onto (x2, y2) and runs until the matched cubes are cleared and the board starts to refill.
        static DCDetermineRemovables SwapUntilCleared(int x1, int y1, int x2, int y2)
        {
            UnityEngine.Random.InitState(3);
            BoardPlay.Swap(Tile(x1, y1), Tile(x2, y2));
            Assert.True(BoardPlay.RunUntilState(State.SpawnCubes, 600));
            return (DCDetermineRemovables)BoardPlay.Scene.DiggyGameFlow.GetBaseState((int)State.DetermineRemovables);
        }

        static List<CubeStatus> BombsOnBoard()
        {
            var found = new List<CubeStatus>();
            foreach (var tile in BoardPlay.Scene.DCGameBoardProperty.AllTilesByRow())
            {
                var cube = GameScene.GetCubeFromGameTile(tile) as DCCube;
                if (cube != null && cube.CubeStatusProperty != CubeStatus.Normal) found.Add(cube.CubeStatusProperty);
            }
            return found;
        }

        // Each row moves a cube into (2, 2). Score: 150 for 3, 300 for 4, 500 for 5, plus the bomb's making score
        // (line 100, area 150, colour 250).
        [Theory]
        [InlineData("straight 3: no bomb", new[] { "12340", "23041", "00123", "12340", "34012" }, 2, 1, null, 150)]
        [InlineData("4 in a row by a vertical swap: vertical line bomb", new[] { "12340", "23041", "00103", "12340", "34012" }, 2, 1, CubeStatus.BombLineVertical, 400)]
        [InlineData("4 in a column by a horizontal swap: horizontal line bomb", new[] { "12040", "23041", "40103", "12040", "34212" }, 3, 2, CubeStatus.BombLineHorizontal, 400)]
        [InlineData("straight 5: colour bomb", new[] { "12340", "23041", "00100", "12340", "34012" }, 2, 1, CubeStatus.BombColor, 750)]
        [InlineData("L of 5: area bomb", new[] { "12340", "23041", "00123", "12040", "34012" }, 2, 1, CubeStatus.BombArea, 650)]
        public void EachShapeEarnsItsBombAndScore(string shape, string[] rows, int fromX, int fromY, CubeStatus? bomb, int score)
        {
            BoardPlay.StartLevel(1);
            Lay(rows);

            SwapUntilCleared(fromX, fromY, 2, 2);

            if (bomb == null) Assert.Empty(BombsOnBoard());
            else
            {
                Assert.Equal(new[] { bomb.Value }, BombsOnBoard());
                Assert.Equal(bomb.Value, ((DCCube)GameScene.GetCubeFromGameTile(Tile(2, 2))).CubeStatusProperty);
            }
            Assert.True(score == BoardPlay.Scene.DCGameStats.Score, shape + ": score " + BoardPlay.Scene.DCGameStats.Score);
        }
    }
}
