// The start: the scene table. For each scene name the game loads, the root objects and scripts that scene
// holds (only those the code looks up or that drive the scene) and the few serialized values the code
// cannot run without. Scripts are named by type name, so a scene still builds (with a note) while one of
// its scripts is out of the build.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace Host
{
    static class Scenes
    {
        public static void Register()
        {
            // The game's scripts are named by type name: load their assemblies before the first lookup.
            foreach (var name in new[] { "Game", "Plugins" })
                try { Assembly.Load(name); }
                catch (System.IO.IOException) { Console.Error.WriteLine("[scene] assembly " + name + " not found"); }
            EngineHost.RegisterScene("StartLoadingScreen", Start);
            EngineHost.RegisterScene("SplashScene", Start);
            EngineHost.RegisterScene("ResourceDestroyer", () => { MainCamera(); Obj("ResourceDestroyer", "ResourceDestroyer"); });
            EngineHost.RegisterScene("IngameLoader", () => { MainCamera(); Obj("IngameLoader", "IngameLoaderScreen"); });
            EngineHost.RegisterScene("AdventureMap_BC2", Map);
            EngineHost.RegisterScene("GameScene", Game);
            EngineHost.RegisterScene("Bubblepedia", Bubblepedia);
            EngineHost.RegisterScene("EvolutionScreen", Evolution);
            EngineHost.RegisterScene("VirtualPlayer", VirtualPlayer);
        }

        public static void Run(int frames)
        {
            EngineHost.RunFrames(frames);
        }

        public static bool RunUntil(Func<bool> condition, int maxFrames)
        {
            return EngineHost.RunUntil(condition, maxFrames);
        }

        // The first scene: crash reporting (switched on in the editor, with the game's version), the loading script,
        // and the transition handler that stays across scenes.
        static void Start()
        {
            MainCamera();
            var raygun = Comp(Obj("RaygunExceptionHandler", "RaygunExceptionHandler"), "RaygunExceptionHandler");
            if (raygun != null)
            {
                Set(raygun, "WorkInEditor", true);
                Set(raygun, "ApplicationVersion", BundleVerNum.GetVer());
            }
            Obj("StartLoadingScreen", "StartLoadingScreen");
            Obj("TransitionHandler", "BCTransitionHandler");
        }

        static void Map()
        {
            // The map's camera under the name the map's code finds it by (a mystery box's focus, the map tutorials).
            var cam = Camera("cam_mapCam", "MapCamera", "DCPinchZoom", "DCMapCameraPan", "ParallaxCamera");
            cam.tag = "MainCamera";
            var zoom = Comp(cam, "DCPinchZoom");
            if (zoom != null) Set(zoom, "affectedCameras", new List<Camera> { cam.GetComponent<Camera>() });
            Camera("uGuiCamera");
            var canvas = Canvas("MapHUD");
            Add(canvas, "DCMapCanvas");
            StatusLayer(canvas);
            Obj("Map Markers Canvas", "Canvas");
            Obj("AdventureMapController", "AdventureMapController");
            var resources = Comp(Obj("MapResourcesController", "DCMapResourcesController"), "DCMapResourcesController");
            var button = Resources.Load("Prefabs/Maps/StructureCollectionButton") as GameObject;
            if (resources != null && button != null) Set(resources, "structureCollectionButtonPrefab", Comp(button, "DCMapStructureButton"));
            Obj("PlayerIndicator", "PlayerIndicator");
            Obj("PUBDialogHandler", "PUBDialogHandler");
            Obj("LocalNotifications", "DCLocalNotifications");
            Obj("GameCenter", "IxrarexGameCenter");
            Obj("AchievementMapReporter", "AchievementMapReporter");
            Obj("MapGachaData", "MapGachaData");
            Obj("DebugUIView", "DebugUIView");
            Tutorials();
            Particles();
        }

        // The map's status layer on the HUD canvas: the gold and pearl texts, each with the label that UIDataManager
        // sends its value to ("gold", "PEARLS").
        static void StatusLayer(GameObject canvas)
        {
            var go = Part(canvas, "statusLayer");
            var layer = Comp(Obj(go, "DCStatusLayer"), "DCStatusLayer");
            if (layer == null) return;
            Set(layer, "rectTransform", go.transform);
            Set(layer, "goldText", NumberLabel(go, "goldText", "gold"));
            Set(layer, "pearlText", NumberLabel(go, "pearlText", "PEARLS"));
        }

        static UnityEngine.UI.Text NumberLabel(GameObject parent, string name, string data)
        {
            var go = Part(parent, name, true);
            var text = go.GetComponent<UnityEngine.UI.Text>();
            var label = Comp(Obj(go, "uGUIUINumberLabelData"), "uGUIUINumberLabelData");
            if (label != null)
            {
                Set(label, "numLabel", text);
                Set(label, "dataName", data);
            }
            return text;
        }

        static void Game()
        {
            MainCamera();
            Camera("uGuiCamera");
            var canvas = Canvas("InGameHUD");
            var scene = Obj("GameScene", "DiggyCubesGameScene");
            Tutorials(true);
            Particles();
            Obj("PrefabsHolder", "DCPrefabsHolder");
            var game = Comp(scene, "DiggyCubesGameScene");
            if (game == null) return;
            None(game, "usedGachaponView");
            None(game, "uRoulette");
            Commendations(scene);
            Pools(scene, "advancedBoardAnimation", "DCAdvancedBoardAnimation");
            // The pieces the board data names (cube, tile and cage prefabs, matched by name).
            Set(game, "cubePrefabs", Prefabs("Cube1", "Cube2", "Cube3", "Cube4", "Cube5", "Cube6", "Boots"));
            Set(game, "tilePrefabs", Prefabs("Tile", "Blank", "Sand_Dollar"));
            Set(game, "obstaclePrefabs", Prefabs("Net"));
            Set(game, "fxPrefabs", new Transform[0]);
            // The HUD is the screen manager's "InGameHUD" screen, made before the scene wakes.
            var manager = Comp(canvas, "uGUIScreenManager");
            if (manager != null)
            {
                Call(manager, "PreInstantiateScreen", "InGameHUD");
                Set(game, "uGuiHUD", Call(manager, "GetLoadedScreenInstance", "InGameHUD"));
            }
        }

        // The praise banners the game scene holds, one per kind: each clip's events call the banner back as its animation would.
        static void Commendations(GameObject scene)
        {
            var go = Part(scene, "commendationMngr");
            var manager = Comp(Obj(go, "CommendationManager"), "CommendationManager");
            var kinds = manager.GetType().GetNestedType("CommendationType");
            var list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(FindType("Commendation")));
            foreach (var kind in Enum.GetValues(kinds))
            {
                var banner = Part(go, kind.ToString());
                banner.SetActive(false);
                var animation = banner.AddComponent<Animation>();
                animation.clip = new AnimationClip { name = kind.ToString(), length = 0.5f, events = new[] {
                    new AnimationEvent { functionName = "StartAnimCallback", time = 0f },
                    new AnimationEvent { functionName = "EndAnimCallback", time = 0.5f },
                    new AnimationEvent { functionName = "DisableSelf", time = 0.5f } } };
                var commendation = Comp(Obj(banner, kind.ToString() == "BoardStart" ? "BoardDepthCommendation" : "Commendation"), "Commendation");
                Set(commendation, "parentContainer", banner);
                Set(commendation, "animationObj", animation);
                Set(commendation, "commType", kind);
                list.Add(commendation);
            }
            Set(manager, "commendationList", list);
        }

        // A script whose pools of effects the scene made beforehand: each pool a few blank objects under it.
        static void Pools(GameObject scene, string name, string script)
        {
            var go = Part(scene, name);
            var c = Comp(Obj(go, script), script);
            if (c == null) return;
            foreach (var f in c.GetType().GetFields(Fields))
            {
                var list = f.FieldType.GetField("gameObjectList", Fields);
                if (list == null) continue;
                var pool = Activator.CreateInstance(f.FieldType, true);
                var objects = new List<GameObject>();
                for (int i = 0; i < 8; i++)
                {
                    objects.Add(Part(go, f.Name + i));
                }
                list.SetValue(pool, objects);
                f.SetValue(c, pool);
            }
        }

        // The play-testing scene (no code loads it; the editor opens it): the game scene in stand-alone mode with the
        // virtual player and its director, one rule per level the game ships (its level list), saving into the project
        // folder (what the editor's "." is). The director's inspector starts it: `click VPlayerDirector Play`.
        static void VirtualPlayer()
        {
            Game();
            var game = UnityEngine.Object.FindObjectOfType(FindType("DiggyCubesGameScene"));
            if (game == null) return;
            Set(game, "standAlone", true);
            Set(game, "LevelName", "1");
            var player = Comp(Obj("VPlayer", "VPlayer"), "VPlayer");
            var director = Comp(Obj("VPlayerDirector", "VPlayerDirector"), "VPlayerDirector");
            if (player == null || director == null) return;
            Set(director, "m_Player", player);
            Set(director, "m_SaveFolder", System.IO.Path.GetDirectoryName(Application.dataPath));
            var ruleType = director.GetType().GetNestedType("PlayerRule");
            var filtersType = typeof(List<>).MakeGenericType(director.GetType().GetNestedType("FilterRules"));
            var rules = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(ruleType));
            var loader = FindType("AdventureMapLoader");
            foreach (var level in (IList)Call(loader.GetMethod("GetInstance").Invoke(null, null), "get_RawDcLevelDataList"))
            {
                var rule = Activator.CreateInstance(ruleType);
                Set(rule, "m_BoardName", level.GetType().GetField("numericalID").GetValue(level).ToString());
                Set(rule, "m_Attempts", 2);
                Set(rule, "m_CollectForWins", true);
                Set(rule, "m_CollectForLoses", true);
                Set(rule, "m_Filters", Activator.CreateInstance(filtersType));
                rules.Add(rule);
            }
            Set(director, "m_PlayerRules", rules);
        }

        static void Bubblepedia()
        {
            MainCamera();
            Camera("uGuiCamera");
            var canvas = Canvas("");
            Add(canvas, "uInventoryScreen", "DCBubblepediaPUBInformation");
            // The warning's label inside the panel that the screen shows and hides.
            Part(Part(canvas, "warningPanel"), "warningLabel", true);
            // One collection button per PUB of the catalogue, named by its id (the inspector sets each button's id).
            var screen = Comp(canvas, "uInventoryScreen");
            var itemType = FindType("uGachaInventoryItem");
            var data = FindType("DCGachaponDataManager");
            if (screen != null && itemType != null && data != null)
            {
                var items = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(itemType));
                foreach (string id in (string[])Call(data.GetMethod("GetInstance").Invoke(null, null), "GetGachaponIds"))
                {
                    var item = Part(canvas, id);
                    // The upgrade's timer inside the view the item shows while it upgrades.
                    Part(Part(item, "viewUpgrading"), "pubUpgradeTimer", true);
                    var c = item.AddComponent(itemType);
                    Set(c, "gachaponId", id);
                    items.Add(c);
                }
                Set(screen, "pubButtonList", items);
            }
            Tutorials();
        }

        static void Evolution()
        {
            MainCamera();
            Camera("uGuiCamera");
            Canvas("");
            Obj("EvolutionScreen", "DCEvolutionScreen");
        }

        // Parts several scenes hold ------------------------------------------------------------------
        static GameObject MainCamera(params string[] scripts)
        {
            var go = Camera("Main Camera", scripts);
            go.tag = "MainCamera";
            return go;
        }

        static GameObject Camera(string name, params string[] scripts)
        {
            var go = new GameObject(name);
            go.AddComponent<Camera>().orthographicSize = 5f;
            go.transform.position = new Vector3(0f, 0f, -10f);
            Add(go, scripts);
            return go;
        }

        // The uGUI root: a canvas holding the screen manager (and the view handler) that put screens under it.
        static GameObject Canvas(string firstScreen)
        {
            var go = new GameObject("Canvas", typeof(RectTransform));
            Add(go, "Canvas", "uGUIScreenManager", "ViewHandler");
            var manager = Comp(go, "uGUIScreenManager");
            if (manager != null)
            {
                Set(manager, "uiRoot", go);
                Set(manager, "firstScreen", firstScreen);
            }
            var views = Comp(go, "ViewHandler");
            if (views != null) Set(views, "uiRoot", go.transform);
            return go;
        }

        // The tutorial system with its parts (the dim, the speaker's and the text's bubbles, the hand tap, the drag's
        // object and arrow), hidden until a step shows them, as TutorialSystem hides them again at a step's end.
        static void Tutorials(bool inGame = false)
        {
            var go = Obj("TutorialSystem", "TutorialSystem");
            var tutorials = Comp(go, "TutorialSystem");
            if (!inGame && tutorials != null) None(tutorials, "gameScene");
            var dim = Part(go, "dim");
            var speakerBubble = Part(go, "speakerBubble");
            var textBubble = Part(go, "textBubble");
            var handTapAnimation = Part(go, "handTapAnimation");
            var dragGO = Part(go, "dragGO");
            var dragArrow = Part(go, "dragArrow");
            Part(speakerBubble, "speakerName", true);
            Part(textBubble, "text", true);
            Add(dragArrow, "TutorialDragAnimation");
            foreach (var part in new[] { dim, speakerBubble, textBubble, handTapAnimation, dragGO, dragArrow }) part.SetActive(false);
        }

        // The particle manager with one pool per particle type, in the type's order, and its cameras and trails.
        static void Particles()
        {
            var go = Obj("ParticleManager", "ParticleManager");
            var pm = Comp(go, "ParticleManager");
            if (pm == null) return;
            var particlesCamera = Camera("ParticlesCamera");
            particlesCamera.transform.SetParent(go.transform, false);
            Set(pm, "particlesCameras", new List<Camera> { particlesCamera.GetComponent<Camera>() });
            var dataField = pm.GetType().GetField("particleData", Fields);
            var dataType = dataField == null ? null : dataField.FieldType.GetElementType();
            var kinds = dataType == null ? null : dataType.GetNestedType("ParticleType") ?? FindType("ParticleType");
            if (kinds != null && kinds.IsEnum)
            {
                var values = Enum.GetValues(kinds);
                var array = Array.CreateInstance(dataType, values.Length);
                for (int i = 0; i < values.Length; i++)
                {
                    var data = Activator.CreateInstance(dataType);
                    foreach (var f in dataType.GetFields(Fields))
                    {
                        if (f.FieldType == kinds) f.SetValue(data, values.GetValue(i));
                        else if (f.FieldType == typeof(int) && f.Name.ToLowerInvariant().Contains("count")) f.SetValue(data, 2);
                        else if (f.FieldType == typeof(ParticleSystem))
                        {
                            f.SetValue(data, Part(go, values.GetValue(i).ToString()).AddComponent<ParticleSystem>());
                        }
                    }
                    array.SetValue(data, i);
                }
                dataField.SetValue(pm, array);
            }
            foreach (var field in new[] { "cube1TrailRenderers", "cube2TrailRenderers", "cube3TrailRenderers", "cube4TrailRenderers", "cube5TrailRenderers", "cubeKeyTrailRenderers" })
            {
                var trails = new List<TrailRenderer>();
                for (int i = 0; i < 2; i++)
                {
                    trails.Add(Part(go, field + i).AddComponent<TrailRenderer>());
                }
                Set(pm, field, trails);
            }
        }

        static Transform[] Prefabs(params string[] names)
        {
            return names.Select(n => (Resources.Load("Board/" + n) as GameObject)).Where(g => g != null).Select(g => g.transform).ToArray();
        }

        // Helpers: objects and scripts by type name, fields and methods by name ----------------------------
        const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        // A part of the scene under parent (a RectTransform under a RectTransform); with text, a label holding a Text.
        static GameObject Part(GameObject parent, string name, bool text = false)
        {
            var go = text || parent.transform is RectTransform ? new GameObject(name, typeof(RectTransform)) : new GameObject(name);
            go.transform.SetParent(parent.transform, false);
            if (text) go.AddComponent<UnityEngine.UI.Text>();
            return go;
        }

        static GameObject Obj(string name, params string[] scripts)
        {
            return Obj(new GameObject(name), scripts);
        }

        static GameObject Obj(GameObject go, params string[] scripts)
        {
            Add(go, scripts);
            return go;
        }

        static void Add(GameObject go, params string[] scripts)
        {
            foreach (var s in scripts)
            {
                var t = FindType(s);
                if (t == null) Console.Error.WriteLine("[scene] " + Application.loadedLevelName + ": no script " + s + " in the build; " + go.name + " goes without it");
                else if (go.GetComponent(t) == null) go.AddComponent(t);
            }
        }

        // A reference the scene leaves as None (set by the code at run time, or never): an object of the field's
        // type that is already gone, so that the engine's wiring leaves the field and the game's null checks see none.
        static void None(object target, string field)
        {
            var f = target.GetType().GetField(field, Fields);
            if (f == null) { Console.Error.WriteLine("[scene] " + target.GetType().Name + " has no field " + field); return; }
            var holder = new GameObject(field);
            holder.SetActive(false);
            var gone = holder.AddComponent(f.FieldType);
            UnityEngine.Object.DestroyImmediate(holder);
            f.SetValue(target, gone);
        }

        static Component Comp(GameObject go, string type)
        {
            var t = FindType(type);
            return t == null ? null : go.GetComponent(t);
        }

        static void Set(object target, string field, object value)
        {
            for (Type t = target.GetType(); t != null; t = t.BaseType)
            {
                var f = t.GetField(field, Fields | BindingFlags.DeclaredOnly);
                if (f == null) continue;
                if (value == null || f.FieldType.IsInstanceOfType(value)) f.SetValue(target, value);
                else Console.Error.WriteLine("[scene] " + t.Name + "." + field + " cannot hold a " + value.GetType().Name);
                return;
            }
            Console.Error.WriteLine("[scene] " + target.GetType().Name + " has no field " + field);
        }

        static object Call(object target, string method, params object[] args)
        {
            var m = target.GetType().GetMethod(method, Fields, null, args.Select(a => a.GetType()).ToArray(), null);
            return m == null ? null : m.Invoke(target, args);
        }

        static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();

        static Type FindType(string name)
        {
            Type found;
            if (types.TryGetValue(name, out found)) return found;
            foreach (var asm in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type[] all;
                try { all = asm.GetTypes(); }
                catch (ReflectionTypeLoadException e) { all = e.Types.Where(x => x != null).ToArray(); }
                found = all.FirstOrDefault(x => x.Name == name && typeof(Component).IsAssignableFrom(x))
                    ?? all.FirstOrDefault(x => x.Name == name);
                if (found != null) break;
            }
            types[name] = found;
            return found;
        }
    }
}
