// Stand-in for the Unity engine: Resources, assets read from the Resources folder beside the program
// (text → TextAsset, <path>.json → ScriptableObject, <path>.prefab.json → prefab; art → blank placeholder).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();
        static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
        static readonly Dictionary<string, Type> typesByName = new Dictionary<string, Type>();
        static readonly string[] textExtensions = { ".txt", ".json", ".xml", ".bytes", ".csv", ".html", ".htm", ".yaml", ".fnt" };

        internal static string Root { get { return Path.Combine(AppContext.BaseDirectory, "Resources"); } }

        public static Object Load(string path)
        {
            return Load(path, typeof(Object));
        }

        public static T Load<T>(string path) where T : Object
        {
            return Load(path, typeof(T)) as T;
        }

        public static Object Load(string path, Type systemTypeInstance)
        {
            if (path == null) return null;
            Type type = systemTypeInstance ?? typeof(Object);
            string key = type.FullName + ":" + path;
            Object found;
            if (cache.TryGetValue(key, out found) && found != null) return found;
            found = LoadUncached(path.Replace('\\', '/').Trim('/'), type);
            if (found != null) cache[key] = found;
            return found;
        }

        // The editor-only load by project path ("Assets/.../Resources/x.prefab"): the part after Resources/.
        public static Object LoadAssetAtPath(string assetPath, Type type)
        {
            if (assetPath == null) return null;
            string p = assetPath.Replace('\\', '/');
            int i = p.LastIndexOf("Resources/", StringComparison.Ordinal);
            if (i < 0) return null;
            p = p.Substring(i + "Resources/".Length);
            string ext = Path.GetExtension(p);
            if (ext.Length > 0) p = p.Substring(0, p.Length - ext.Length);
            return Load(p, type);
        }

        public static AsyncOperation UnloadUnusedAssets()
        {
            return new AsyncOperation { done = true };
        }

        internal static void ClearCache()
        {
            cache.Clear();
            prefabs.Clear();
        }

        static string LastSegment(string path)
        {
            int i = path.LastIndexOf('/');
            return i < 0 ? path : path.Substring(i + 1);
        }

        static Object LoadUncached(string path, Type type)
        {
            string full = Path.Combine(Root, path);
            string name = LastSegment(path);
            bool any = type == typeof(Object);

            if (any || type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
            {
                string prefabFile = full + ".prefab.json";
                if (File.Exists(prefabFile))
                {
                    GameObject go;
                    if (!prefabs.TryGetValue(path, out go) || go == null) prefabs[path] = go = LoadPrefab(prefabFile, name);
                    if (go == null || any || type == typeof(GameObject)) return go;
                    return go.GetComponent(type);
                }
                if (!any)
                {
                    Debug.LogWarning("Resources.Load: nothing at " + path);
                    return null;
                }
            }

            string jsonFile = full + ".json";
            Type soType = type;
            if (any && File.Exists(jsonFile)) soType = FindType(name, typeof(ScriptableObject)) ?? type;
            if (typeof(ScriptableObject).IsAssignableFrom(soType) && !soType.IsAbstract)
            {
                if (!File.Exists(jsonFile)) return null;
                var so = (ScriptableObject)Activator.CreateInstance(soType, true);
                so.name = name;
                try
                {
                    ApplyFields(so, JObject.Parse(File.ReadAllText(jsonFile)), null);
                }
                catch (Exception e)
                {
                    Debug.LogError("Resources.Load: cannot read " + jsonFile + ": " + e.Message);
                }
                Wiring.FillSerialized(so, null, false);
                Engine.CallAwakeLike(so);
                return so;
            }

            if (any || type == typeof(TextAsset))
            {
                string file = FindTextFile(full);
                if (file != null) return new TextAsset { name = name, data = File.ReadAllBytes(file) };
                Debug.LogWarning("Resources.Load: nothing at " + path);
                return null;
            }

            return Placeholder(type, name);
        }

        static string FindTextFile(string full)
        {
            foreach (var ext in textExtensions)
                if (File.Exists(full + ext) && !(full + ext).EndsWith(".prefab.json")) return full + ext;
            return null;
        }

        // A blank stand-in for an asset that is not shipped (art, sound, a missing prefab).
        internal static Object Placeholder(Type type, string name)
        {
            if (type == typeof(Object) || type.IsAbstract || type.IsInterface) return null;
            if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
            {
                bool was = Engine.CreatingAsset;
                Engine.CreatingAsset = true;
                try
                {
                    var go = new GameObject(name);
                    go.isPlaceholder = true;
                    if (type == typeof(GameObject)) return go;
                    return go.GetComponent(type);
                }
                finally { Engine.CreatingAsset = was; }
            }
            if (typeof(ScriptableObject).IsAssignableFrom(type))
            {
                var so = ScriptableObject.CreateInstance(type);
                so.name = name;
                so.isPlaceholder = true;
                return so;
            }
            Object made;
            if (type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
                made = (Object)Activator.CreateInstance(type, true);
            else if (type.GetConstructor(new[] { typeof(int), typeof(int) }) != null)
                made = (Object)Activator.CreateInstance(type, 2, 2);
            else
            {
                made = (Object)RuntimeHelpers.GetUninitializedObject(type);
                made.NewInstanceId();
            }
            made.name = name;
            made.isPlaceholder = true;
            return made;
        }

        // Type lookup by (full) name across the loaded assemblies.
        internal static Type FindType(string name, Type baseType)
        {
            string key = baseType.FullName + ":" + name;
            Type found;
            if (typesByName.TryGetValue(key, out found)) return found;
            foreach (var asm in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type[] types;
                try { types = asm.GetTypes(); }
                catch (ReflectionTypeLoadException e) { types = e.Types.Where(t => t != null).ToArray(); }
                found = types.FirstOrDefault(t => (t.FullName == name || t.Name == name) && baseType.IsAssignableFrom(t));
                if (found != null) break;
            }
            typesByName[key] = found;
            return found;
        }

        // Prefabs ------------------------------------------------------------------------------
        static GameObject LoadPrefab(string file, string name)
        {
            bool was = Engine.CreatingAsset;
            Engine.CreatingAsset = true;
            try
            {
                var json = JObject.Parse(File.ReadAllText(file));
                var pending = new List<KeyValuePair<object, JObject>>();
                var root = BuildNode(json, name, pending);
                foreach (var p in pending) ApplyFields(p.Key, p.Value, root);
                return root;
            }
            catch (Exception e)
            {
                Debug.LogError("Resources.Load: cannot read " + file + ": " + e.Message);
                return null;
            }
            finally
            {
                Engine.CreatingAsset = was;
            }
        }

        static GameObject BuildNode(JObject node, string defaultName, List<KeyValuePair<object, JObject>> pending)
        {
            string name = (string)node["name"] ?? defaultName;
            var go = new GameObject(name, node["rect"] != null && (bool)node["rect"]);
            if (node["active"] != null) go.activeSelfFlag = (bool)node["active"];
            if (node["tag"] != null) go.tag = (string)node["tag"];
            if (node["layer"] != null) go.layer = (int)node["layer"];
            var t = go.transform;
            if (node["localPosition"] != null) t.localPosition = (Vector3)Convert(node["localPosition"], typeof(Vector3), null, null);
            if (node["localScale"] != null) t.localScale = (Vector3)Convert(node["localScale"], typeof(Vector3), null, null);
            if (node["localEulerAngles"] != null) t.localEulerAngles = (Vector3)Convert(node["localEulerAngles"], typeof(Vector3), null, null);
            var rt = t as RectTransform;
            if (!ReferenceEquals(rt, null))
            {
                if (node["anchorMin"] != null) rt.anchorMin = (Vector2)Convert(node["anchorMin"], typeof(Vector2), null, null);
                if (node["anchorMax"] != null) rt.anchorMax = (Vector2)Convert(node["anchorMax"], typeof(Vector2), null, null);
                if (node["pivot"] != null) rt.pivot = (Vector2)Convert(node["pivot"], typeof(Vector2), null, null);
                if (node["sizeDelta"] != null) rt.sizeDelta = (Vector2)Convert(node["sizeDelta"], typeof(Vector2), null, null);
                if (node["anchoredPosition"] != null) rt.anchoredPosition = (Vector2)Convert(node["anchoredPosition"], typeof(Vector2), null, null);
            }
            var comps = node["components"] as JArray;
            if (comps != null)
            {
                foreach (var entry in comps)
                {
                    string typeName = entry.Type == JTokenType.String ? (string)entry : (string)entry["type"];
                    var type = FindType(typeName, typeof(Component));
                    if (type == null)
                    {
                        Debug.LogWarning("Prefab " + name + ": no component type " + typeName);
                        continue;
                    }
                    var c = go.AddComponent(type);
                    if (c == null) continue;
                    var obj = entry as JObject;
                    if (obj != null)
                    {
                        if (obj["enabled"] != null && c is Behaviour) ((Behaviour)c).enabledFlag = (bool)obj["enabled"];
                        if (obj["fields"] is JObject) pending.Add(new KeyValuePair<object, JObject>(c, (JObject)obj["fields"]));
                    }
                }
            }
            if (node["fields"] is JObject) pending.Add(new KeyValuePair<object, JObject>(go, (JObject)node["fields"]));
            var children = node["children"] as JArray;
            if (children != null)
                foreach (var child in children.OfType<JObject>())
                {
                    var c = BuildNode(child, "GameObject", pending);
                    c.transform.SetParent(t, false);
                }
            return go;
        }

        // Sets fields (or settable properties) named in json on target; on a GameObject, each name goes to
        // the first component that has it (or, when the name is a component's type name, to that component).
        static void ApplyFields(object target, JObject fields, GameObject root)
        {
            foreach (var prop in fields.Properties())
            {
                var go = target as GameObject;
                if (!ReferenceEquals(go, null))
                {
                    var byType = go.components.FirstOrDefault(c => c.GetType().Name == prop.Name);
                    if (byType != null && prop.Value is JObject) { ApplyFields(byType, (JObject)prop.Value, root); continue; }
                    var comp = go.components.FirstOrDefault(c => FindMember(c.GetType(), prop.Name) != null);
                    if (comp == null) { Debug.LogWarning("Prefab " + go.name + ": no component has " + prop.Name); continue; }
                    SetMember(comp, prop.Name, prop.Value, root);
                    continue;
                }
                if (FindMember(target.GetType(), prop.Name) == null)
                {
                    Debug.LogWarning(target.GetType().Name + " has no field " + prop.Name);
                    continue;
                }
                SetMember(target, prop.Name, prop.Value, root);
            }
        }

        static MemberInfo FindMember(Type type, string name)
        {
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                var f = t.GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
                if (f != null && !f.IsInitOnly) return f;
                var p = t.GetProperty(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
                if (p != null && p.CanWrite && p.GetIndexParameters().Length == 0) return p;
            }
            return null;
        }

        static void SetMember(object target, string name, JToken value, GameObject root)
        {
            var m = FindMember(target.GetType(), name);
            var f = m as FieldInfo;
            var p = m as PropertyInfo;
            Type type = f != null ? f.FieldType : p.PropertyType;
            object converted = Convert(value, type, root, target as Component);
            if (f != null) f.SetValue(target, converted);
            else p.SetValue(target, converted);
        }

        // A JSON value as the given type; an engine object is named by a Resources path, or by "#a/b" for a
        // part of the prefab ("#" alone is the prefab itself).
        static object Convert(JToken value, Type type, GameObject root, Component self)
        {
            if (value == null || value.Type == JTokenType.Null) return null;
            if (typeof(Object).IsAssignableFrom(type))
            {
                string refText = (string)value;
                if (refText.StartsWith("#"))
                {
                    if (root == null) return null;
                    string rel = refText.Substring(1).Trim('/');
                    var t = rel.Length == 0 ? root.transform : root.transform.Find(rel);
                    if (ReferenceEquals(t, null)) return null;
                    if (type == typeof(GameObject)) return t.owner;
                    return t.owner.GetComponent(type);
                }
                return Load(refText, type);
            }
            if (type.IsArray && value is JArray)
            {
                var elem = type.GetElementType();
                var items = ((JArray)value).Select(v => Convert(v, elem, root, self)).ToArray();
                var arr = Array.CreateInstance(elem, items.Length);
                for (int i = 0; i < items.Length; i++) arr.SetValue(items[i], i);
                return arr;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>) && value is JArray)
            {
                var elem = type.GetGenericArguments()[0];
                var list = (IList)Activator.CreateInstance(type);
                foreach (var v in (JArray)value) list.Add(Convert(v, elem, root, self));
                return list;
            }
            if (value is JArray && (type == typeof(Vector2) || type == typeof(Vector3) || type == typeof(Vector4) || type == typeof(Color)))
            {
                var n = ((JArray)value).Select(v => (float)v).ToArray();
                float Get(int i, float d) { return i < n.Length ? n[i] : d; }
                if (type == typeof(Vector2)) return new Vector2(Get(0, 0f), Get(1, 0f));
                if (type == typeof(Vector3)) return new Vector3(Get(0, 0f), Get(1, 0f), Get(2, 0f));
                if (type == typeof(Vector4)) return new Vector4(Get(0, 0f), Get(1, 0f), Get(2, 0f), Get(3, 0f));
                return new Color(Get(0, 0f), Get(1, 0f), Get(2, 0f), Get(3, 1f));
            }
            return value.ToObject(type);
        }
    }
}
