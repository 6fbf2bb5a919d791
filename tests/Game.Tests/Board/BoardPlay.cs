using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Game.Tests
{
    // Plays a level on screen as a player would: starts the game, finds the game's scene and flow state, and drags
    // one cube onto a neighbour.
    static class BoardPlay
    {
        public static DiggyCubesGameScene Scene { get { return DiggyCubesGameScene.Instance; } }

        public static DiggyCubesFlow.GameState State
        {
            get { return (DiggyCubesFlow.GameState)Scene.GetCurrentDiggyCubesFlowState(); }
        }

        // A new player boots into level 1; for a later level, the levels up to it are unlocked and it is started as
        // the map starts it (the in-game loader). The random is seeded before the board is made. Returns the save folder.
        public static string StartLevel(int level = 1)
        {
            UnityEngine.Random.InitState(1);
            string folder = GameRun.Boot();
            if (level > 1)
            {
                for (int i = 2; i <= level; i++) PlayerProfile.GetInstance().UnlockLevel(i);
                PlayerProfile.GetInstance().SelectedLevel = level;
                UnityEngine.Random.InitState(1);
                SceneTransitionManager.ChangeScene("IngameLoader", false);
                Host.Scenes.RunUntil(() => EngineHost.CurrentScene != "GameScene", 600);
            }
            RunUntilState(DiggyCubesFlow.GameState.WaitForUserInput);
            return folder;
        }

        public static bool RunUntilState(DiggyCubesFlow.GameState state, int maxFrames = 1800)
        {
            return Host.Scenes.RunUntil(() => EngineHost.CurrentScene == "GameScene" && Scene != null && Scene.DiggyGameFlow != null
                && Scene.DiggyGameFlow.CurrentState != null && State == state, maxFrames);
        }

        public static bool RunUntilShown(string screen, int maxFrames = 1800)
        {
            return Host.Scenes.RunUntil(() => IsShown(screen), maxFrames);
        }

        public static bool IsShown(string name)
        {
            return EngineHost.ActiveObjects().Any(g => g.name == name);
        }

        // The moves the game itself finds (the virtual player's search).
        public static List<IGameBoard.Move> Moves()
        {
            var moves = new List<IGameBoard.Move>();
            Scene.FindAllPossibleMoves(m => moves.Add(m));
            return moves;
        }

        public static DCCube CubeAt(uint x, uint y)
        {
            return GameScene.GetCubeFromGameTile(Scene.DCGameBoardProperty[(int)x, (int)y]) as DCCube;
        }

        // The screen point over board cell (x, y): the cell sits at (x, BoardYOffset - y) in the world.
        public static Vector2 ScreenOf(uint x, uint y)
        {
            var p = Camera.main.WorldToScreenPoint(new Vector3(x, Scene.BoardYOffset - y, 0f));
            return new Vector2(p.x, p.y);
        }

        public static void Swap(IGameTile from, IGameTile to)
        {
            var a = ScreenOf(from.X, from.Y);
            var b = ScreenOf(to.X, to.Y);
            Host.Commands.Drag(a.x, a.y, b.x, b.y, 6);
        }

        // Lays the cubes out in colours that hold no match and no move: cell (x, y) gets cube kind (x + 2y) mod 5,
        // then each override (x, y, kind). Cube kinds are the indexes of the level's cube prefabs; items keep their place.
        public static void Arrange(params int[][] overrides)
        {
            for (uint y = 0; y < (uint)Scene.BoardHeight; y++)
                for (uint x = 0; x < (uint)Scene.BoardWidth; x++)
                {
                    var cube = CubeAt(x, y);
                    if (cube != null && !cube.IsAnItem) cube.Type = Scene.GetCubePrefab((int)((x + 2 * y) % 5)).Type;
                }
            foreach (var o in overrides) CubeAt((uint)o[0], (uint)o[1]).Type = Scene.GetCubePrefab(o[2]).Type;
        }

        // Level 6 with one move left: its last move (a match of kind 0 in column 0) ends in the out-of-moves offer.
        public static void RunOutOfMoves()
        {
            StartLevel(6);
            Scene.CheatTakeMeDownToOne();
            Arrange(new[] { 0, 1, 0 });
            UnityEngine.Random.InitState(3);
            SwapAndSettle(1, 2, 0, 2);
            Xunit.Assert.Equal(DiggyCubesFlow.GameState.Roulette, State);
            Xunit.Assert.True(RunUntilShown("Pre-Roulette Screen"));
            Host.Scenes.Run(90);
        }

        public static void SwapAndSettle(int x1, int y1, int x2, int y2)
        {
            var board = Scene.DCGameBoardProperty;
            PlayOneMove(new IGameBoard.Move { From = board[x1, y1], To = board[x2, y2] });
        }

        // Plays a move (the first the game finds, unless given) and waits for the board to settle: the player's
        // turn again, or the level's end.
        public static void PlayOneMove(IGameBoard.Move move = null)
        {
            move = move ?? Moves().First();
            Swap(move.From, move.To);
            Host.Scenes.RunUntil(() => State != DiggyCubesFlow.GameState.WaitForUserInput, 60);
            Host.Scenes.RunUntil(() => State == DiggyCubesFlow.GameState.WaitForUserInput || State == DiggyCubesFlow.GameState.Roulette
                || State == DiggyCubesFlow.GameState.EndGame || State == DiggyCubesFlow.GameState.TriggerBombs, 1800);
        }
    }
}
