// Stand-in for the Unity engine: the engine's inside — the scene's objects, the life-cycle messages and the frame loop.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    internal static partial class Engine
    {
        // Every live scene GameObject, in creation order (assets are not here).
        static readonly List<GameObject> objects = new List<GameObject>();

        internal static bool CreatingAsset;
        internal static bool quitRequested;

        // While a scene, a prefab clone or a set of placeholders is being made, Awake/OnEnable wait
        // until the whole set exists and is wired.
        static int deferDepth;
        static List<GameObject> deferred = new List<GameObject>();

        // A scene, prefab or copy is being built (its scripts wake when it is done).
        internal static bool Building { get { return deferDepth > 0; } }

        internal static void Register(GameObject go)
        {
            if (go.isAsset) return;
            objects.Add(go);
            if (deferDepth > 0) deferred.Add(go);
        }

        internal static IEnumerable<GameObject> SceneObjects()
        {
            return objects.Where(g => !g.isDestroyed).ToList();
        }

        internal static IEnumerable<GameObject> SceneRoots()
        {
            return objects.Where(g => !g.isDestroyed && ReferenceEquals(g.transform.parentTransform, null)).ToList();
        }

        internal static IEnumerable<Object> FindObjectsOfType(Type type, bool includeInactive)
        {
            var found = new List<Object>();
            foreach (var go in objects.ToList())
            {
                if (go.isDestroyed || (!includeInactive && !go.activeInHierarchy)) continue;
                if (type.IsAssignableFrom(typeof(GameObject))) { found.Add(go); continue; }
                foreach (var c in go.components)
                    if (!c.isDestroyed && type.IsInstanceOfType(c)) found.Add(c);
            }
            return found;
        }

        // Components ---------------------------------------------------------------------------
        internal static Component AddComponent(GameObject go, Type type)
        {
            if (type == null || !typeof(Component).IsAssignableFrom(type) || type.IsAbstract)
            {
                Debug.LogError("AddComponent: cannot add " + (type == null ? "null" : type.FullName) + " to " + go.name);
                return null;
            }
            if (type == typeof(Transform)) return go.transform;
            if (type == typeof(RectTransform))
            {
                if (go.transform is RectTransform) return go.transform;
                var old = go.transform;
                var rt = new RectTransform();
                rt.localPosition = old.localPosition;
                rt.localRotation = old.localRotation;
                rt.localScale = old.localScale;
                rt.parentTransform = old.parentTransform;
                if (!ReferenceEquals(old.parentTransform, null))
                {
                    int i = old.parentTransform.children.IndexOf(old);
                    old.parentTransform.children[i] = rt;
                }
                rt.children.AddRange(old.children);
                foreach (var c in old.children) c.parentTransform = rt;
                old.children.Clear();
                go.ReplaceTransform(rt);
                old.isDestroyed = true;
                return rt;
            }
            foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (req.m_Type0 != null && go.GetComponent(req.m_Type0) == null && !req.m_Type0.IsAbstract)
                    AddComponent(go, req.m_Type0);
            Component comp;
            try
            {
                comp = (Component)Activator.CreateInstance(type, true);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
                return null;
            }
            go.AttachComponent(comp);
            if (go.isPlaceholder) comp.isPlaceholder = true;
            if (!go.isAsset && deferDepth == 0) Refresh(go, false);
            return comp;
        }

        // Life cycle ---------------------------------------------------------------------------
        internal static void ActiveChanged(GameObject go)
        {
            if (go == null || go.isAsset || deferDepth > 0) return;
            Refresh(go, true);
        }

        internal static void EnabledChanged(Behaviour b)
        {
            var mb = b as MonoBehaviour;
            if (ReferenceEquals(mb, null)) { if (!b.isActiveAndEnabled) DropClipEvents(b); return; }
            if (b.owner == null || b.owner.isAsset || deferDepth > 0) return;
            UpdateState(mb);
        }

        // Brings every script in go's hierarchy in line with its active and enabled state.
        static void Refresh(GameObject go, bool subtree)
        {
            var list = subtree ? go.transform.Descendants(true).Select(t => t.owner).ToList() : new List<GameObject> { go };
            foreach (var g in list)
                foreach (var c in g.components.ToList())
                {
                    var mb = c as MonoBehaviour;
                    if (!ReferenceEquals(mb, null)) UpdateState(mb);
                    else if ((c is Animator || c is Animation) && !((Behaviour)c).isActiveAndEnabled) DropClipEvents((Behaviour)c);
                }
        }

        static void UpdateState(MonoBehaviour mb)
        {
            if (mb.isDestroyed || mb.owner == null || mb.owner.isAsset) return;
            // A blank placeholder for a game script that a prefab left unset (Unity leaves the reference null): its messages do not run.
            if (mb.isPlaceholder && mb.owner.fromPrefab && !Wiring.IsStandInType(mb.GetType())) return;
            bool active = mb.owner.activeInHierarchy;
            if (active && !mb.awoken)
            {
                mb.awoken = true;
                CallMessage(mb, "Awake");
                if (mb.isDestroyed) return;
            }
            bool on = active && mb.enabledFlag && !mb.isDestroyed;
            if (on && !mb.enableNotified)
            {
                mb.enableNotified = true;
                CallMessage(mb, "OnEnable");
            }
            else if (!on && mb.enableNotified)
            {
                mb.enableNotified = false;
                CallMessage(mb, "OnDisable");
            }
            if (!mb.owner.activeInHierarchy) StopAllCoroutines(mb);
        }

        internal static void CallAwakeLike(ScriptableObject so)
        {
            CallMessage(so, "Awake");
            CallMessage(so, "OnEnable");
        }

        internal static void BeginDeferred()
        {
            deferDepth++;
        }

        // Ends a deferred set: wires what a scene or prefab would have wired, then wakes what is active.
        internal static void EndDeferred(bool wire)
        {
            deferDepth--;
            if (deferDepth > 0) return;
            var made = new List<GameObject>();
            while (deferred.Count > 0)
            {
                var batch = deferred;
                deferred = new List<GameObject>();
                made.AddRange(batch);
                if (!wire) continue;
                deferDepth++;
                foreach (var go in batch)
                    foreach (var c in go.components.ToList())
                        if (!c.isDestroyed && !(c is Transform)) Wiring.FillSerialized(c, go, true);
                deferDepth--;
            }
            foreach (var go in made)
                if (!go.isDestroyed) Refresh(go, false);
        }

        // Messages by reflection ---------------------------------------------------------------
        static readonly Dictionary<Type, Dictionary<string, MethodInfo>> methodCache = new Dictionary<Type, Dictionary<string, MethodInfo>>();

        internal static MethodInfo FindMethod(Type type, string name)
        {
            Dictionary<string, MethodInfo> byName;
            if (!methodCache.TryGetValue(type, out byName)) methodCache[type] = byName = new Dictionary<string, MethodInfo>();
            MethodInfo found;
            if (byName.TryGetValue(name, out found)) return found;
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                var ms = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(m => m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length <= 1)
                    .OrderBy(m => m.GetParameters().Length).ToList();
                if (ms.Count > 0) { found = ms[0]; break; }
            }
            byName[name] = found;
            return found;
        }

        // Calls a message with no argument; a Start or a message that returns IEnumerator runs as a coroutine.
        internal static bool CallMessage(object target, string name)
        {
            var m = FindMethod(target.GetType(), name);
            if (m == null) return false;
            var ps = m.GetParameters();
            object[] args = ps.Length == 0 ? null : new object[] { ps[0].ParameterType.IsValueType ? Activator.CreateInstance(ps[0].ParameterType) : null };
            Invoke(target, m, args);
            return true;
        }

        internal static object Invoke(object target, MethodInfo m, object[] args)
        {
            try
            {
                object result = m.Invoke(target, args);
                var routine = result as System.Collections.IEnumerator;
                var mb = target as MonoBehaviour;
                if (routine != null && !ReferenceEquals(mb, null)) StartCoroutine(mb, routine, m.Name);
                return result;
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
            }
            catch (ArgumentException e)
            {
                Debug.LogException(e);
            }
            return null;
        }

        internal static bool SendMessageTo(GameObject go, string methodName, object value)
        {
            bool any = false;
            foreach (var c in go.components.ToList())
            {
                var mb = c as MonoBehaviour;
                if (ReferenceEquals(mb, null) || mb.isDestroyed) continue;
                var m = FindMethod(mb.GetType(), methodName);
                if (m == null) continue;
                any = true;
                var ps = m.GetParameters();
                Invoke(mb, m, ps.Length == 0 ? null : new object[] { value });
            }
            return any;
        }

        // Calls a message on every live script of the scene (application events).
        internal static void Broadcast(string name, object arg)
        {
            foreach (var go in SceneObjects())
                if (go.activeInHierarchy) SendMessageTo(go, name, arg);
        }

        // Destroy ------------------------------------------------------------------------------
        struct TimedDestroy
        {
            public Object target;
            public float due;
        }

        static readonly List<TimedDestroy> destroyQueue = new List<TimedDestroy>();

        // A loaded prefab or a part of one (not a scene object).
        internal static bool IsAsset(Object obj)
        {
            var go = obj as GameObject;
            if (ReferenceEquals(go, null) && obj is Component) go = ((Component)obj).owner;
            return !ReferenceEquals(go, null) && go.isAsset && !go.isPlaceholder;
        }

        internal static void ScheduleDestroy(Object obj, float delay)
        {
            destroyQueue.Add(new TimedDestroy { target = obj, due = delay > 0f ? Time.time + delay : float.MinValue });
        }

        static void RunDestroyQueue()
        {
            var due = destroyQueue.Where(d => d.due <= Time.time).ToList();
            destroyQueue.RemoveAll(d => d.due <= Time.time);
            foreach (var d in due) DestroyNow(d.target);
        }

        internal static void DestroyNow(Object obj)
        {
            if (ReferenceEquals(obj, null) || obj.isDestroyed) return;
            var go = obj as GameObject;
            if (!ReferenceEquals(go, null)) { DestroyGameObject(go); return; }
            var comp = obj as Component;
            if (!ReferenceEquals(comp, null))
            {
                if (comp is Transform)
                {
                    Debug.LogError("Can't destroy Transform component of '" + comp.name + "'. If you want to destroy the game object, please call 'Destroy' on the game object instead.");
                    return;
                }
                var mb = comp as MonoBehaviour;
                if (!ReferenceEquals(mb, null)) Retire(mb);
                comp.isDestroyed = true;
                if (comp.owner != null) comp.owner.components.Remove(comp);
                return;
            }
            obj.isDestroyed = true;
        }

        static void DestroyGameObject(GameObject go)
        {
            var all = go.transform.Descendants(true).Select(t => t.owner).ToList();
            foreach (var g in all)
                foreach (var c in g.components.ToList())
                {
                    var mb = c as MonoBehaviour;
                    if (!ReferenceEquals(mb, null) && mb.enableNotified)
                    {
                        mb.enableNotified = false;
                        CallMessage(mb, "OnDisable");
                    }
                }
            foreach (var g in all)
                foreach (var c in g.components.ToList())
                {
                    var mb = c as MonoBehaviour;
                    if (!ReferenceEquals(mb, null)) Retire(mb);
                }
            var parent = go.transform.parentTransform;
            if (!ReferenceEquals(parent, null)) parent.children.Remove(go.transform);
            go.transform.parentTransform = null;
            foreach (var g in all)
            {
                foreach (var c in g.components) c.isDestroyed = true;
                g.isDestroyed = true;
                objects.Remove(g);
            }
        }

        // OnDisable (if still enabled) and OnDestroy (if it woke), then its coroutines and invokes end.
        static void Retire(MonoBehaviour mb)
        {
            if (mb.isDestroyed) return;
            if (mb.enableNotified)
            {
                mb.enableNotified = false;
                CallMessage(mb, "OnDisable");
            }
            if (mb.awoken) CallMessage(mb, "OnDestroy");
            StopAllCoroutines(mb);
            CancelInvoke(mb, null);
        }

        // The frame ----------------------------------------------------------------------------
        static List<MonoBehaviour> LiveScripts()
        {
            var list = new List<MonoBehaviour>();
            foreach (var go in objects.ToList())
            {
                if (go.isDestroyed || !go.activeInHierarchy) continue;
                foreach (var c in go.components)
                {
                    var mb = c as MonoBehaviour;
                    if (!ReferenceEquals(mb, null) && mb.enableNotified && !mb.isDestroyed) list.Add(mb);
                }
            }
            return list;
        }

        internal static void RunFrame()
        {
            WWW.Land();
            // While a web request is out, a frame takes its real time, so that the game's waits and time-outs hold.
            if (WWW.InFlight > 0) System.Threading.Thread.Sleep((int)(Time.step * 1000f));
            Time.Advance();
            foreach (var mb in LiveScripts())
            {
                if (mb.started || !mb.enableNotified || mb.isDestroyed) continue;
                mb.started = true;
                CallMessage(mb, "Start");
            }
            var live = LiveScripts();
            foreach (var mb in live)
                if (mb.started && mb.enableNotified && !mb.isDestroyed) CallIfDefined(mb, "FixedUpdate");
            foreach (var mb in live)
                if (mb.started && mb.enableNotified && !mb.isDestroyed) CallIfDefined(mb, "Update");
            RunInvokes();
            RunCoroutines(false);
            foreach (var mb in LiveScripts())
                if (mb.started && mb.enableNotified && !mb.isDestroyed) CallIfDefined(mb, "LateUpdate");
            RunCoroutines(true);
            RunDestroyQueue();
            RunSceneLoads();
            Input.EndFrame();
        }

        static void CallIfDefined(MonoBehaviour mb, string name)
        {
            var m = FindMethod(mb.GetType(), name);
            if (m != null && m.GetParameters().Length == 0) Invoke(mb, m, null);
        }

        // Invoke -------------------------------------------------------------------------------
        sealed class PendingInvoke
        {
            public MonoBehaviour target;
            public string method;
            public float due;
            public float repeat;
            public Behaviour raisedBy;   // the Animator or Animation whose clip raises this event
        }

        static readonly List<PendingInvoke> invokes = new List<PendingInvoke>();

        internal static void AddInvoke(MonoBehaviour mb, string method, float delay, float repeat)
        {
            invokes.Add(new PendingInvoke { target = mb, method = method, due = Time.time + Math.Max(0f, delay), repeat = repeat });
        }

        // A clip's event: it comes only while its Animator or Animation plays, on an active object; deactivated or
        // destroyed, it raises none of the events still to come.
        internal static void AddClipEvent(MonoBehaviour mb, string method, float time, Behaviour raisedBy)
        {
            invokes.Add(new PendingInvoke { target = mb, method = method, due = Time.time + Math.Max(0f, time), repeat = -1f, raisedBy = raisedBy });
        }

        static void DropClipEvents(Behaviour raisedBy)
        {
            invokes.RemoveAll(i => ReferenceEquals(i.raisedBy, raisedBy));
        }

        internal static void CancelInvoke(MonoBehaviour mb, string method)
        {
            invokes.RemoveAll(i => ReferenceEquals(i.target, mb) && (method == null || i.method == method));
        }

        static void RunInvokes()
        {
            foreach (var inv in invokes.Where(i => i.due <= Time.time).ToList())
            {
                if (!invokes.Contains(inv)) continue;
                if (inv.target.isDestroyed || (inv.raisedBy != null && (inv.raisedBy.isDestroyed || !inv.raisedBy.isActiveAndEnabled))) { invokes.Remove(inv); continue; }
                if (inv.repeat > 0f) inv.due += inv.repeat;
                else invokes.Remove(inv);
                var m = FindMethod(inv.target.GetType(), inv.method);
                if (m == null || m.GetParameters().Length != 0)
                    Debug.LogError("Trying to Invoke method: " + inv.target.GetType().Name + "." + inv.method + " couldn't be called.");
                else Invoke(inv.target, m, null);
            }
        }

        // Reset everything (the host's fresh start).
        internal static void ResetAll()
        {
            foreach (var go in SceneRoots()) DestroyNow(go);
            objects.Clear();
            invokes.Clear();
            coroutines.Clear();
            destroyQueue.Clear();
            pendingLoads.Clear();
            deferred.Clear();
            deferDepth = 0;
            loadedSceneName = "";
            quitRequested = false;
            Time.scaledTime = 0f;
            Time.unscaledTime = 0f;
            Time.lastDelta = 0f;
            Time.frames = 0;
            Time.timeScale = 1f;
            Resources.ClearCache();
        }
    }
}
