using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using State = DiggyCubesFlow.GameState;

namespace Game.Tests
{
    // The rules the board rests on, played in a level as the player plays it (mostly level 1: 5 x 5, every bomb
    // enabled): the bomb each shape earns and its score, bombs the level turns off, a cascade's bomb, the tiles each
    // bomb clears and their score, gravity and refill, the valid-move search, the PUB shuffle kept to its target
    // area, and the moves left at a win turned into bombs or spent collecting cubes.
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
        static string Cells(IEnumerable<GameTile<Transform>> tiles)
        {
            return string.Join(" ", tiles.Distinct().OrderBy(t => t.Y).ThenBy(t => t.X).Select(t => t.X + "," + t.Y));
        }

        // Bombs set on the three-in-a-row board of the first row above, then (2, 1) dragged onto (2, 2): a bomb in
        // the match goes off with it; a colour bomb swapped with a cube takes every cube of that cube's colour; two
        // swapped bombs combine. Score: the match, the bomb's blast score (line 200, area 250, colour 500, cross 400)
        // and 50 for each other tile it hits outside the match.
        [Theory]
        [InlineData("vertical line bomb in the match: its column", 0, 2, CubeStatus.BombLineVertical, -1, -1, CubeStatus.Normal, "0,0 0,1 0,2 0,3 0,4", 550)]
        [InlineData("area bomb in the match: the 3 x 3 around it", 1, 2, CubeStatus.BombArea, -1, -1, CubeStatus.Normal, "0,1 1,1 2,1 0,2 1,2 2,2 0,3 1,3 2,3", 700)]
        [InlineData("colour bomb swapped with a cube of colour 1", 2, 1, CubeStatus.BombColor, -1, -1, CubeStatus.Normal, "0,0 2,1 4,1 2,2 0,3 3,4", 750)]
        [InlineData("two line bombs swapped: a cross, row and column", 2, 1, CubeStatus.BombLineVertical, 2, 2, CubeStatus.BombLineHorizontal, "2,0 2,1 0,2 1,2 2,2 3,2 4,2 2,3 2,4", 800)]
        public void EachBombClearsItsTiles(string bomb, int x1, int y1, CubeStatus s1, int x2, int y2, CubeStatus s2, string cleared, int score)
        {
            BoardPlay.StartLevel(1);
            Lay("12340", "23041", "00123", "12340", "34012");
            ((DCCube)GameScene.GetCubeFromGameTile(Tile(x1, y1))).SetCubeStatus(s1, false);
            if (x2 >= 0) ((DCCube)GameScene.GetCubeFromGameTile(Tile(x2, y2))).SetCubeStatus(s2, false);

            var determiner = SwapUntilCleared(2, 1, 2, 2);

            var targets = new List<GameTile<Transform>>();
            foreach (var b in determiner.bombs) b.DoBehavior(targets.Add);
            Assert.True(cleared == Cells(targets), bomb + ": " + Cells(targets));
            Assert.Equal(score, BoardPlay.Scene.DCGameStats.Score);
        }
        static string Bombs(DCDetermineRemovables determiner)
        {
            return string.Join(" ", determiner.bombs.OrderBy(b => b.Focus.Y).ThenBy(b => b.Focus.X).Select(b => b.GetType().Name + "@" + b.Focus.X + "," + b.Focus.Y));
        }
        // A colour bomb dragged onto a line bomb (they swap places): the colour bomb goes off where it lands, the
        // line bomb clears its row, and the cubes of the line bomb's colour turn into line bombs that go off too.
        [Fact]
        public void AColourBombSwappedWithALineBombFiresTheColourAndTheLine()
        {
            BoardPlay.StartLevel(1);
            Lay("12340", "23041", "00123", "12340", "34012");
            BoardPlay.CubeAt(2, 1).SetCubeStatus(CubeStatus.BombColor, false);
            BoardPlay.CubeAt(2, 2).SetCubeStatus(CubeStatus.BombLineHorizontal, false);

            var determiner = SwapUntilCleared(2, 1, 2, 2);

            var bombs = Bombs(determiner).Split(' ');
            Assert.True(bombs.Contains("ColorBombBehaviour@2,2") && bombs.Contains("HorizontalBombBehaviour@2,1"), string.Join(" ", bombs));
        }
        // Two line bombs in the match each set off another line bomb: every bomb of the chain goes off once.
        [Fact]
        public void EachBombOfAChainGoesOffOnce()
        {
            BoardPlay.StartLevel(1);
            Lay("12340", "23041", "00123", "12340", "34012");
            BoardPlay.CubeAt(0, 2).SetCubeStatus(CubeStatus.BombLineVertical, false);
            BoardPlay.CubeAt(1, 2).SetCubeStatus(CubeStatus.BombLineVertical, false);
            BoardPlay.CubeAt(0, 4).SetCubeStatus(CubeStatus.BombLineHorizontal, false);
            BoardPlay.CubeAt(1, 0).SetCubeStatus(CubeStatus.BombLineHorizontal, false);

            var determiner = SwapUntilCleared(2, 1, 2, 2);

            Assert.Equal("HorizontalBombBehaviour@1,0 VerticalBombBehaviour@0,2 VerticalBombBehaviour@1,2 HorizontalBombBehaviour@0,4", Bombs(determiner));
        }
        [Fact]
        public void ClearedCellsTakeTheCubesAboveAndNewCubesFillFromTheTop()
        {
            BoardPlay.StartLevel(1);
            Lay("12340", "23041", "00123", "12340", "34012");
            var old = new HashSet<DCCube>();
            for (uint y = 0; y < 5; y++) for (uint x = 0; x < 5; x++) old.Add(BoardPlay.CubeAt(x, y));
            // After the swap, (x, 0) and (x, 1) sit above the cleared cells (x, 2) for x 0..2; (2, 2)'s cube moves up.
            var top = new[] { BoardPlay.CubeAt(0, 0), BoardPlay.CubeAt(1, 0), BoardPlay.CubeAt(2, 0) };
            var middle = new[] { BoardPlay.CubeAt(0, 1), BoardPlay.CubeAt(1, 1), BoardPlay.CubeAt(2, 2) };
            var untouched = new[] { BoardPlay.CubeAt(3, 0), BoardPlay.CubeAt(4, 2), BoardPlay.CubeAt(0, 3), BoardPlay.CubeAt(2, 4) };
            UnityEngine.Random.InitState(3);

            BoardPlay.SwapAndSettle(2, 1, 2, 2);

            for (uint x = 0; x < 3; x++)
            {
                Assert.Same(middle[x], BoardPlay.CubeAt(x, 2));
                Assert.Same(top[x], BoardPlay.CubeAt(x, 1));
                Assert.NotNull(BoardPlay.CubeAt(x, 0));
                Assert.DoesNotContain(BoardPlay.CubeAt(x, 0), old);
            }
            Assert.Equal(untouched, new[] { BoardPlay.CubeAt(3, 0), BoardPlay.CubeAt(4, 2), BoardPlay.CubeAt(0, 3), BoardPlay.CubeAt(2, 4) });
        }
        [Fact]
        public void TheTurnFindsTheOneValidMoveAndHintsItsCubes()
        {
            // One move on the board: (2, 1) down to (2, 2) lines up kind 0 at x 0..2 of row 2.
            BoardPlay.StartLevel(1);
            Lay("12340", "23041", "00123", "12304", "34012");

            // A swap that matches nothing swaps back; the next turn searches the board again.
            BoardPlay.SwapAndSettle(4, 4, 3, 4);

            Assert.Equal(State.WaitForUserInput, BoardPlay.State);
            Assert.True(BoardPlay.Scene.HasValidMoves);
            Assert.Equal("2,1 0,2 1,2", Cells(BoardPlay.Scene.HintTiles));
        }
        // A PUB whose action is the forced shuffle (PUFFER_FISH's 3 x 3 reach, its action set to ForceShuffle) shuffles
        // only the cubes of its target area: the cubes outside stay put.
        [Fact]
        public void APubShuffleMovesOnlyTheCubesOfItsTargetArea()
        {
            PubRun.OnMap("PUFFER_FISH");
            PubRun.IntoLevel2();
            var gachapon = PubRun.View(0).Gachapon;
            typeof(DCGachapon).GetField("gachaponAction", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                .SetValue(gachapon, GachaponAction.ForceShuffle);
            PubRun.SetMana(4);
            var before = new Dictionary<GameTile<Transform>, Cube>();
            foreach (var tile in PubRun.Scene.DCGameBoardProperty.AllTilesByRow()) before[tile] = GameScene.GetCubeFromGameTile(tile);
            UnityEngine.Random.InitState(3);

            var from = PubRun.Scene.UGuiHUD.UGuiCamera.WorldToScreenPoint(PubRun.View(0).transform.position);
            var to = PubRun.ScreenOf(2, 2);
            Host.Commands.Drag(from.x, from.y, to.x, to.y, 6);
            Assert.True(PubRun.RunUntilState(State.Shuffle, 300));
            Assert.True(Host.Scenes.RunUntil(() => PubRun.State != State.Shuffle, 600));

            var area = new HashSet<GameTile<Transform>>();
            for (int x = 1; x <= 3; x++) for (int y = 1; y <= 3; y++) area.Add(PubRun.Tile(x, y));
            int moved = 0;
            foreach (var pair in before)
            {
                var now = GameScene.GetCubeFromGameTile(pair.Key);
                if (area.Contains(pair.Key)) { if (now != pair.Value) moved++; }
                else Assert.Same(pair.Value, now);
            }
            Assert.True(moved > 0);
            Assert.Equal(area.Select(t => before[t]).OrderBy(c => c.GetInstanceID()), area.Select(t => GameScene.GetCubeFromGameTile(t)).OrderBy(c => c.GetInstanceID()));
        }
        // A shape whose bomb the level turns off earns a line bomb instead; with line bombs off too, none.
        [Fact]
        public void ABombTheLevelTurnsOffGivesALineBombOrNone()
        {
            BoardPlay.StartLevel(1);
            BoardPlay.Scene.DCLevelDataProperty.isColorBombEnabled = false;
            Lay("12340", "23041", "00100", "12340", "34012");
            SwapUntilCleared(2, 1, 2, 2);
            Assert.Equal(new[] { CubeStatus.BombLineVertical }, BombsOnBoard());
            Assert.Equal(600, BoardPlay.Scene.DCGameStats.Score);

            BoardPlay.StartLevel(1);
            BoardPlay.Scene.DCLevelDataProperty.isAreaBombEnabled = false;
            BoardPlay.Scene.DCLevelDataProperty.isLineBombEnabled = false;
            Lay("12340", "23041", "00123", "12040", "34012");
            SwapUntilCleared(2, 1, 2, 2);
            Assert.Empty(BombsOnBoard());
            Assert.Equal(500, BoardPlay.Scene.DCGameStats.Score);
        }
        // Level 2 (past its tutorial tap), with area bombs on or off, played with colour bombs until its objectives are
        // met, which leaves moves to spare.
        static void WinLevel2WithMovesToSpare(bool areaBombs)
        {
            BoardPlay.StartLevel(2);
            Host.Commands.Tap(400, 300);
            Host.Scenes.Run(30);
            BoardPlay.Scene.DCLevelDataProperty.isAreaBombEnabled = areaBombs;
            UnityEngine.Random.InitState(3);
            for (int i = 0; i < 8 && BoardPlay.State == State.WaitForUserInput; i++)
            {
                BoardPlay.Arrange(new[] { 1, 2, i % 2 });
                BoardPlay.CubeAt(2, 2).SetCubeStatus(CubeStatus.BombColor, false);
                BoardPlay.SwapAndSettle(2, 2, 1, 2);
            }
        }

        // Level 2 won with moves to spare: each move left becomes an area bomb on a cube for CONVERT_MOVE_PTS and is
        // used up, and the bombs go off before the level ends.
        [Fact]
        public void MovesLeftAtAWinBecomeAreaBombsForPoints()
        {
            WinLevel2WithMovesToSpare(true);
            Assert.True(BoardPlay.Scene.HasAchievedAllObjectives());
            int movesLeft = BoardPlay.Scene.GetRemainingMoves();
            int score = BoardPlay.Scene.DCGameStats.Score;
            Assert.True(movesLeft > 0);
            // The points scored in the frames that start in the conversion state.
            State last = BoardPlay.State;
            int converted = 0;
            Assert.True(Host.Scenes.RunUntil(() =>
            {
                if (last == State.ConvertMoves) converted += BoardPlay.Scene.DCGameStats.Score - score;
                score = BoardPlay.Scene.DCGameStats.Score;
                last = BoardPlay.State;
                return last == State.EndGame;
            }, 3600));

            Assert.Equal(movesLeft * GameConstants.CONVERT_MOVE_PTS, converted);
            Assert.Equal(0, BoardPlay.Scene.GetRemainingMoves());
            Assert.Empty(BombsOnBoard());
        }

        // With area bombs off, the moves left at a win collect cubes instead, five to a batch: a board holding fewer
        // cubes than that ends the batch with the ones it has, and the moves go on until the level ends.
        [Fact]
        public void MovesLeftAtAWinCollectCubesFromABoardWithFewerCubesThanABatch()
        {
            WinLevel2WithMovesToSpare(false);
            Assert.True(BoardPlay.RunUntilState(State.CubeCollectCompensation, 3600));
            int movesLeft = BoardPlay.Scene.GetRemainingMoves();
            Assert.True(movesLeft > 2);
            // All but two cubes leave the board.
            foreach (var tile in BoardPlay.Scene.DCGameBoardProperty.AllTilesByRow().Where(t => GameScene.GetCubeFromGameTile(t) != null).Skip(2))
                GameScene.GetTileFromObject(tile.UserData).SetObject(null, GameTileLayer.Cube);

            Assert.True(BoardPlay.RunUntilState(State.SpawnCubes, 600));
            Assert.Equal(movesLeft - 2, BoardPlay.Scene.GetRemainingMoves());
            Assert.True(BoardPlay.RunUntilState(State.EndGame, 3600));
            Assert.Equal(0, BoardPlay.Scene.GetRemainingMoves());
        }
    }
}
