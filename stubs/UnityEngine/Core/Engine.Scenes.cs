// Stand-in for the Unity engine: scene loading through the host's scene table.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    internal static partial class Engine
    {
        internal static string loadedSceneName = "";
        internal static readonly List<string> sceneOrder = new List<string>();
        internal static readonly Dictionary<string, Action> sceneBuilders = new Dictionary<string, Action>();

        sealed class PendingLoad
        {
            public string name;
            public bool additive;
            public AsyncOperation operation;
        }

        static readonly List<PendingLoad> pendingLoads = new List<PendingLoad>();

        // A load happens at the end of the frame in which it was asked for, as the engine does.
        internal static AsyncOperation RequestSceneLoad(string name, bool additive)
        {
            var op = new AsyncOperation();
            if (name == null || !sceneBuilders.ContainsKey(name))
            {
                Debug.LogError("Level '" + name + "' (-1) couldn't be loaded because it has not been added to the build settings.");
                op.done = true;
                return op;
            }
            pendingLoads.Add(new PendingLoad { name = name, additive = additive, operation = op });
            return op;
        }

        static void RunSceneLoads()
        {
            while (pendingLoads.Count > 0)
            {
                var load = pendingLoads[0];
                pendingLoads.RemoveAt(0);
                LoadSceneNow(load.name, load.additive);
                load.operation.done = true;
            }
        }

        internal static void LoadSceneNow(string name, bool additive)
        {
            Action build;
            if (!sceneBuilders.TryGetValue(name, out build))
            {
                Debug.LogError("Level '" + name + "' (-1) couldn't be loaded because it has not been added to the build settings.");
                return;
            }
            if (!additive)
            {
                foreach (var root in SceneRoots())
                    if (!root.dontDestroyOnLoad) DestroyNow(root);
                loadedSceneName = name;
            }
            BeginDeferred();
            try
            {
                build();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            finally
            {
                EndDeferred(true);
            }
            Broadcast("OnLevelWasLoaded", sceneOrder.IndexOf(name));
        }
    }
}
