// Stand-in for the Unity engine: what a scene or prefab would have wired into a script's serialized fields.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    internal static class Wiring
    {
        const int MaxPlaceholderDepth = 3;

        internal static bool IsCoreType(Type t)
        {
            return t == typeof(object) || t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour)
                || t == typeof(MonoBehaviour) || t == typeof(ScriptableObject) || t == typeof(Transform) || t == typeof(RectTransform);
        }

        // Types of the stand-ins (this engine and the plugins) rather than the game's own scripts.
        internal static bool IsStandInType(Type t)
        {
            string asm = t.Assembly.GetName().Name;
            return asm == "UnityEngine" || asm == "Plugins";
        }

        internal static bool IsSerialized(FieldInfo f)
        {
            if (f.IsStatic || f.IsLiteral || f.IsInitOnly || f.Name.Contains("<")) return false;
            if (typeof(Delegate).IsAssignableFrom(f.FieldType)) return false;
            if (f.IsPublic) return !f.IsDefined(typeof(NonSerializedAttribute), false);
            return f.IsDefined(typeof(SerializeField), true);
        }

        internal static IEnumerable<FieldInfo> InstanceFields(Type type)
        {
            for (Type t = type; t != null && !IsCoreType(t); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    yield return f;
        }

        static string Norm(string name)
        {
            if (name.StartsWith("m_")) name = name.Substring(2);
            return new string(name.Where(char.IsLetterOrDigit).Select(char.ToLowerInvariant).ToArray());
        }

        // Fills target's unassigned serialized fields: references from the scene or blank placeholders,
        // arrays and lists empty, strings "".
        internal static void FillSerialized(object target, GameObject owner, bool makePlaceholders)
        {
            bool full = makePlaceholders && owner != null && !IsStandInType(target.GetType());
            foreach (var f in InstanceFields(target.GetType()))
            {
                if (!IsSerialized(f)) continue;
                object value = f.GetValue(target);
                if (value != null) continue;
                object filled = null;
                try
                {
                    filled = Fill(f.FieldType, f.Name, owner, full, makePlaceholders, 0);
                }
                catch (Exception e)
                {
                    Debug.LogWarning("Could not fill " + target.GetType().Name + "." + f.Name + ": " + e.Message);
                }
                if (filled != null) f.SetValue(target, filled);
            }
        }

        static object Fill(Type type, string fieldName, GameObject owner, bool full, bool assets, int depth)
        {
            if (type == typeof(string)) return "";
            if (type.IsArray) return Array.CreateInstance(type.GetElementType(), 0);
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) return Activator.CreateInstance(type);
            if (typeof(Object).IsAssignableFrom(type))
            {
                if (typeof(GameObject) == type || typeof(Component).IsAssignableFrom(type))
                    return full ? SceneReference(type, fieldName, owner) : null;
                if (!assets || type.IsAbstract) return null;
                if (typeof(ScriptableObject).IsAssignableFrom(type))
                {
                    var loaded = Resources.Load(type.Name, type);
                    return loaded != null ? loaded : ScriptableObject.CreateInstance(type);
                }
                return Resources.Placeholder(type, fieldName);
            }
            // An engine value class (an event, a curve, a style): the engine makes one.
            if (type.IsClass && !type.IsAbstract && type.Namespace != null && type.Namespace.StartsWith("UnityEngine")
                && !typeof(Delegate).IsAssignableFrom(type) && type.GetConstructor(Type.EmptyTypes) != null)
                return Activator.CreateInstance(type);
            if (depth < 3 && type.IsClass && !type.IsAbstract && type.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(type)
                && (type.Namespace == null || !type.Namespace.StartsWith("System")) && type.GetConstructor(Type.EmptyTypes) != null)
            {
                var inner = Activator.CreateInstance(type);
                foreach (var f in InstanceFields(type))
                    if (IsSerialized(f) && f.GetValue(inner) == null && !typeof(Object).IsAssignableFrom(f.FieldType))
                    {
                        var v = Fill(f.FieldType, f.Name, owner, false, false, depth + 1);
                        if (v != null) f.SetValue(inner, v);
                    }
                return inner;
            }
            return null;
        }

        static Component FindOn(GameObject go, Type type)
        {
            foreach (var c in go.components)
                if (!c.isDestroyed && type.IsInstanceOfType(c)) return c;
            return null;
        }

        static object AsType(GameObject go, Type type)
        {
            if (type == typeof(GameObject)) return go;
            return FindOn(go, type);
        }

        static object SceneReference(Type type, string fieldName, GameObject owner)
        {
            string key = Norm(fieldName);
            // An object below the owner named like the field.
            foreach (var t in owner.transform.Descendants(false))
                if (Norm(t.owner.name) == key)
                {
                    var r = AsType(t.owner, type);
                    if (r != null) return r;
                }
            // A prefab's copy names its own parts, no object of the scene (Unity leaves the rest as the prefab holds it).
            IEnumerable<GameObject> near = Engine.SceneObjects();
            if (owner.fromPrefab)
            {
                var root = owner.transform;
                while (!ReferenceEquals(root.parentTransform, null) && root.parentTransform.owner.fromPrefab) root = root.parentTransform;
                near = root.Descendants(true).Select(t => t.owner).ToList();
            }
            // An object named like the field.
            foreach (var go in near)
                if (!go.isPlaceholder && Norm(go.name) == key)
                {
                    var r = AsType(go, type);
                    if (r != null) return r;
                }
            // The one object of a game script type (or the scene's camera).
            if (!IsStandInType(type) || (!owner.fromPrefab && typeof(Camera).IsAssignableFrom(type)))
            {
                foreach (var go in near)
                {
                    var r = owner.fromPrefab && go.isPlaceholder ? null : FindOn(go, type);
                    if (r != null) return r;
                }
                // A script that the scene holds stays unset in a prefab's copy.
                if (owner.fromPrefab && Engine.SceneObjects().Any(go => !go.isPlaceholder && !go.fromPrefab && FindOn(go, type) != null)) return null;
            }
            if (type.IsAbstract || owner.placeholderDepth >= MaxPlaceholderDepth) return null;
            // A blank placeholder below the owner.
            bool rect = owner.transform is RectTransform || type == typeof(RectTransform)
                || typeof(UnityEngine.EventSystems.UIBehaviour).IsAssignableFrom(type);
            var ph = new GameObject(fieldName, rect);
            ph.isPlaceholder = true;
            ph.placeholderDepth = owner.placeholderDepth + 1;
            ph.fromPrefab = owner.fromPrefab;
            ph.transform.SetParent(owner.transform, false);
            if (type == typeof(GameObject)) return ph;
            if (typeof(Transform).IsAssignableFrom(type)) return ph.transform;
            return ph.AddComponent(type);
        }
    }
}
