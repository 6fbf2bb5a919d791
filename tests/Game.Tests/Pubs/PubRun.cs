using System;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;
using UnityEngine;

namespace Game.Tests
{
    // Starts for the PUB tests: a returning player who owns PUBs, on the map or in a level, in a process whose game
    // singletons are as a new process has them; and what a player does with a PUB (drag it, click its screens).
    static class PubRun
    {
        // The game's static fields (singletons, caches, flags) back at their first values, as in a new process.
        public static void ForgetStatics()
        {
            foreach (Type t in typeof(PlayerProfile).Assembly.GetTypes())
            {
                if (t.ContainsGenericParameters) continue;
                foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsLiteral || f.IsInitOnly) continue;
                    f.SetValue(null, f.FieldType.IsValueType ? Activator.CreateInstance(f.FieldType) : null);
                }
                if (t.TypeInitializer != null) RunTypeInitializerAgain(t);
            }
        }

        // Reflection runs a type initializer only once per process; a call from emitted code runs it again.
        static void RunTypeInitializerAgain(Type t)
        {
            var method = new DynamicMethod("again_" + t.Name, typeof(void), Type.EmptyTypes, t.Module, true);
            ILGenerator il = method.GetILGenerator();
            il.Emit(OpCodes.Call, t.TypeInitializer);
            il.Emit(OpCodes.Ret);
            method.Invoke(null, null);
        }

        public static PlayerProfile Profile { get { return PlayerProfile.GetInstance(); } }

        // A player past level 4 (map tutorials done) back on the map in a new run of the game, who owns the given
        // PUBs at level 1, equipped; returns the save folder. (The PUBs are given on the map: the server stand-in,
        // shared by the whole test run, may hand the new run another test's saved profile.)
        public static string OnMap(params string[] pubs)
        {
            ForgetStatics();
            string folder = GameRun.Boot();
            for (int level = 2; level <= 4; level++) Profile.UnlockLevel(level);
            TutorialPool.Instance.ForEachMapTutorial(t => Profile.SetTutorialComplete(t.id));
            Profile.SetTutorialComplete("IntroduceBubblePediaScene");
            Profile.Save();
            Host.Scenes.Run(30);
            ForgetStatics();
            GameRun.Boot(folder);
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

        // From the map into level 2 (a level with PUBs) with the PUBs the profile has equipped.
        public static void IntoLevel2()
        {
            Profile.SelectedLevel = 2;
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
            Host.Scenes.RunUntil(() => State != DiggyCubesFlow.GameState.WaitForUserInput, 10);
            RunUntilState(DiggyCubesFlow.GameState.WaitForUserInput);
        }

        // Clicks as the host does (the method the inspector would have wired) and lets the frames after it run.
        public static void Click(string name, string method, int frames = 30)
        {
            string said = Host.Commands.Click(name, method);
            if (!said.StartsWith("called") && !said.StartsWith("clicked")) throw new InvalidOperationException(said);
            Host.Scenes.Run(frames);
        }

        public static bool IsActive(string path)
        {
            return EngineHost.ActiveObjects().Any(g => EngineHost.PathOf(g).EndsWith(path));
        }

        public static bool Shows(string text)
        {
            return EngineHost.ScreenTexts().Any(t => t.Contains(text));
        }
    }
}
