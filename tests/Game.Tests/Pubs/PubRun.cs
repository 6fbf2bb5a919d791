using System;
using System.Linq;
using UnityEngine;

namespace Game.Tests
{
    // Starts for the PUB tests: a returning player who owns PUBs, on the map or in a level; and what a player does
    // with a PUB (drag it, click its screens).
    static class PubRun
    {
        public static PlayerProfile Profile { get { return PlayerProfile.GetInstance(); } }

        // A player past level 4 (map tutorials done) back on the map in a new run of the game, who owns the given
        // PUBs at level 1, equipped; returns the save folder. (The PUBs are given on the map: the server stand-in,
        // shared by the whole test run, may hand the new run another test's saved profile.)
        public static string OnMap(params string[] pubs)
        {
            string folder = GameRun.Returning(4, () =>
            {
                TutorialPool.Instance.ForEachMapTutorial(t => Profile.SetTutorialComplete(t.id));
                Profile.SetTutorialComplete("IntroduceBubblePediaScene");
            });
            if (EngineHost.CurrentScene != "AdventureMap_BC2")
                throw new InvalidOperationException("the returning player is not on the map but in " + EngineHost.CurrentScene);
            Profile.ResetStructures();
            foreach (string pub in pubs) Profile.AddPUBToInventory(pub, 1);
            Profile.SetEquippedGachapon(pubs);
            Profile.SetMaxMana(4);
            Profile.GetPlayerSavedData().Data.extraPUBSlot = 0;
            Profile.Save();
            return folder;
        }

        // From the map into level 2 (a level with PUBs) with the PUBs the profile has equipped. The random is seeded
        // before the board is made (left to the earlier tests, the board may hold no move and be shuffled first).
        public static void IntoLevel2()
        {
            Profile.SelectedLevel = 2;
            UnityEngine.Random.InitState(1);
            SceneTransitionManager.ChangeScene("IngameLoader", false);
            Host.Scenes.RunUntil(() => EngineHost.CurrentScene == "IngameLoader", 600);
            RunUntilState(DiggyCubesFlow.GameState.WaitForUserInput);
        }

        public static DiggyCubesGameScene Scene { get { return DiggyCubesGameScene.Instance; } }

        public static DiggyCubesFlow.GameState State
        {
            get { return (DiggyCubesFlow.GameState)Scene.GetCurrentDiggyCubesFlowState(); }
        }

        public static bool RunUntilState(DiggyCubesFlow.GameState state, int maxFrames = 1200)
        {
            return Host.Scenes.RunUntil(() => EngineHost.CurrentScene == "GameScene" && Scene != null && Scene.DiggyGameFlow != null
                && Scene.DiggyGameFlow.CurrentState != null && State == state, maxFrames);
        }

        public static uGachaponView View(int slot) { return Scene.UGuiHUD.GetGachaponView(slot); }

        public static void SetMana(int mana)
        {
            Scene.Mana = mana;
            Scene.UGuiHUD.UpdateAllGachaponViewChargeFills();
        }

        public static GameTile<Transform> Tile(int x, int y) { return Scene.DCGameBoardProperty[x, y]; }

        // The screen point over board cell (x, y): the cell sits at (x, BoardYOffset - y) in the world.
        public static Vector2 ScreenOf(int x, int y)
        {
            var p = Camera.main.WorldToScreenPoint(new Vector3(x, Scene.BoardYOffset - y, 0f));
            return new Vector2(p.x, p.y);
        }

        // Drags the PUB in the slot from its place on the HUD to the screen point, and lets the board settle into
        // the player's turn again.
        public static void DragPub(int slot, Vector2 to)
        {
            var from = Scene.UGuiHUD.UGuiCamera.WorldToScreenPoint(View(slot).transform.position);
            Host.Commands.Drag(from.x, from.y, to.x, to.y, 6);
            Host.Scenes.RunUntil(() => State != DiggyCubesFlow.GameState.WaitForUserInput, 120);
            RunUntilState(DiggyCubesFlow.GameState.WaitForUserInput);
        }



        public static bool Shows(string text)
        {
            return GameRun.ScreenTexts().Any(t => t.Contains(text));
        }
    }
}
