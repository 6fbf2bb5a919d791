using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.Loader;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace Game.Tests
{
    // Starts for the map tests: a returning player, the next run of the game, and what is on screen.
    static class MapRun
    {
        // The game's static fields as a new process has them: read once from a second, untouched load of the game.
        static Dictionary<FieldInfo, object> firstValues;

        public static void ForgetProcess()
        {
            Assembly game = typeof(PlayerProfile).Assembly;
            if (firstValues == null) firstValues = FirstValues(game);
            foreach (Type t in game.GetTypes())
            {
                if (t.ContainsGenericParameters) continue;
                foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsLiteral || f.IsInitOnly) continue;
                    object first;
                    if (firstValues.TryGetValue(f, out first)) f.SetValue(null, first);
                    else if (!f.FieldType.IsValueType && (f.FieldType.Assembly == game || typeof(Delegate).IsAssignableFrom(f.FieldType))) f.SetValue(null, null);
                    else if (typeof(ICollection).IsAssignableFrom(f.FieldType) && f.GetValue(null) != null && !f.FieldType.IsArray) f.SetValue(null, Activator.CreateInstance(f.FieldType));
                }
            }
        }

        static Dictionary<FieldInfo, object> FirstValues(Assembly game)
        {
            var values = new Dictionary<FieldInfo, object>();
            Assembly fresh = new AssemblyLoadContext("first-values", true).LoadFromAssemblyPath(game.Location);
            foreach (Type t in game.GetTypes())
            {
                Type freshType = fresh.GetType(t.FullName);
                if (t.ContainsGenericParameters || freshType == null) continue;
                foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsLiteral || f.IsInitOnly || !(f.FieldType.IsPrimitive || f.FieldType.IsEnum || f.FieldType == typeof(string))) continue;
                    try
                    {
                        object v = freshType.GetField(f.Name, BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic).GetValue(null);
                        values[f] = f.FieldType.IsEnum ? Enum.ToObject(f.FieldType, Convert.ToInt64(v)) : v;
                    }
                    catch (TargetInvocationException) { }
                }
            }
            return values;
        }

        // A new run of the game on the save folder (a new one when null), booted to the map or a level.
        public static string NextRun(string folder = null)
        {
            ForgetProcess();
            return GameRun.Boot(folder);
        }

        // A player who has unlocked levels up to lastLevel (and whatever more does), back on the map in a new run.
        public static string ReturningPlayer(int lastLevel, Action more = null)
        {
            string folder = NextRun();
            for (int level = 2; level <= lastLevel; level++) PlayerProfile.GetInstance().UnlockLevel(level);
            if (more != null) more();
            PlayerProfile.GetInstance().Save();
            return NextRun(folder);
        }

        // The map's tutorials as done, for a player past them (a tutorial takes every tap for itself).
        public static void SkipMapTutorials()
        {
            TutorialPool.Instance.ForEachMapTutorial(t => PlayerProfile.GetInstance().SetTutorialComplete(t.id));
        }

        public static void ReloadMap()
        {
            EngineHost.LoadScene("AdventureMap_BC2");
            EngineHost.RunFrames(240);
        }

        public static bool IsActive(string path)
        {
            return EngineHost.ActiveObjects().Any(g => EngineHost.PathOf(g).EndsWith(path));
        }

        public static T Screen<T>(string id) where T : class
        {
            return uGUIScreenManager.GetInstance().GetLoadedScreenInstance(id) as T;
        }

        public static bool Unlocked(int nodeId)
        {
            return UserProgressHandler.GetInstance().Controller.IsNodeUnlocked(nodeId);
        }

        // Clicks as the host does and lets the frames after it run.
        public static void Click(string name, string method, int frames = 60)
        {
            string said = Host.Commands.Click(name, method);
            if (!said.StartsWith("called") && !said.StartsWith("clicked")) throw new InvalidOperationException(said);
            EngineHost.RunFrames(frames);
        }
    }
}
