// Stand-in for the Unity engine: Instantiate's copying — a hierarchy with its components and field values, inner references pointing at the copy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class Cloner
    {
        static readonly MethodInfo memberwiseClone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);

        internal static Object Clone(Object original, Vector3? position, Quaternion? rotation, Transform parent)
        {
            if (ReferenceEquals(original, null) || original.isDestroyed)
                throw new ArgumentException("The Object you want to instantiate is null.");
            var go = original as GameObject;
            if (ReferenceEquals(go, null) && original is Component) go = ((Component)original).owner;
            if (ReferenceEquals(go, null))
            {
                var copy = (Object)memberwiseClone.Invoke(original, null);
                copy.NewInstanceId();
                copy.isDestroyed = false;
                copy.name = original.name + "(Clone)";
                return copy;
            }

            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            bool wasAsset = Engine.CreatingAsset;
            Engine.CreatingAsset = false;
            Engine.BeginDeferred();
            GameObject root;
            try
            {
                root = CloneTree(go, map);
                root.name = go.name + "(Clone)";
                foreach (var pair in new List<KeyValuePair<object, object>>(map))
                    if (pair.Key is Component && !(pair.Key is Transform))
                        CopyFields(pair.Key, pair.Value, map);
                if (parent != null) root.transform.SetParent(parent, false);
                else if (!ReferenceEquals(go.transform.parentTransform, null))
                {
                    root.transform.position = go.transform.position;
                    root.transform.rotation = go.transform.rotation;
                }
                if (position.HasValue) root.transform.position = position.Value;
                if (rotation.HasValue) root.transform.rotation = rotation.Value;
            }
            finally
            {
                Engine.CreatingAsset = wasAsset;
                Engine.EndDeferred(true);
            }
            return (Object)map[original];
        }

        static GameObject CloneTree(GameObject src, Dictionary<object, object> map)
        {
            var dst = new GameObject(src.name, src.transform is RectTransform);
            map[src] = dst;
            map[src.transform] = dst.transform;
            dst.activeSelfFlag = src.activeSelfFlag;
            dst.tag = src.tag;
            dst.layer = src.layer;
            dst.isPlaceholder = src.isPlaceholder;
            dst.fromPrefab = src.isAsset || src.fromPrefab;
            dst.placeholderDepth = src.placeholderDepth;
            dst.transform.localPosition = src.transform.localPosition;
            dst.transform.localRotation = src.transform.localRotation;
            dst.transform.localScale = src.transform.localScale;
            var srcRect = src.transform as RectTransform;
            if (!ReferenceEquals(srcRect, null)) ((RectTransform)dst.transform).CopyLayout(srcRect);
            foreach (var c in src.components)
            {
                if (c is Transform || c.isDestroyed) continue;
                Component copy;
                try
                {
                    copy = (Component)Activator.CreateInstance(c.GetType(), true);
                }
                catch (TargetInvocationException e)
                {
                    Debug.LogException(e.InnerException ?? e);
                    continue;
                }
                dst.AttachComponent(copy);
                copy.isPlaceholder = c.isPlaceholder;
                var b = c as Behaviour;
                if (!ReferenceEquals(b, null)) ((Behaviour)copy).enabledFlag = b.enabledFlag;
                map[c] = copy;
            }
            foreach (var child in src.transform.children)
            {
                if (child.isDestroyed) continue;
                var childCopy = CloneTree(child.owner, map);
                childCopy.transform.parentTransform = dst.transform;
                dst.transform.children.Add(childCopy.transform);
            }
            return dst;
        }

        // Copies what the engine would copy: the serialized fields of a game script; all the state of a stand-in.
        static void CopyFields(object src, object dst, Dictionary<object, object> map)
        {
            bool all = Wiring.IsStandInType(src.GetType());
            foreach (var f in Wiring.InstanceFields(src.GetType()))
            {
                if (f.IsStatic || f.IsLiteral || f.IsInitOnly) continue;
                if (typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
                if (!all && !Wiring.IsSerialized(f)) continue;
                f.SetValue(dst, CopyValue(f.GetValue(src), map, 0));
            }
        }

        static object CopyValue(object value, Dictionary<object, object> map, int depth)
        {
            if (value == null) return null;
            var type = value.GetType();
            if (type.IsValueType || value is string || value is Type || value is Delegate) return value;
            object mapped;
            if (map.TryGetValue(value, out mapped)) return mapped;
            if (value is Object) return value;
            if (depth > 6) return value;
            var array = value as Array;
            if (array != null)
            {
                var copy = (Array)array.Clone();
                map[value] = copy;
                if (!type.GetElementType().IsValueType)
                    for (int i = 0; i < copy.Length; i++) copy.SetValue(CopyValue(array.GetValue(i), map, depth + 1), i);
                return copy;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(type);
                map[value] = list;
                foreach (var item in (IList)value) list.Add(CopyValue(item, map, depth + 1));
                return list;
            }
            if (value is IDictionary && type.GetConstructor(Type.EmptyTypes) != null)
            {
                var dict = (IDictionary)Activator.CreateInstance(type);
                map[value] = dict;
                foreach (DictionaryEntry e in (IDictionary)value) dict[e.Key] = CopyValue(e.Value, map, depth + 1);
                return dict;
            }
            if (type.Namespace != null && type.Namespace.StartsWith("System")) return value;
            if (!type.IsDefined(typeof(SerializableAttribute), false) && !Wiring.IsStandInType(type)) return value;
            object obj = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(type, true)
                : RuntimeHelpers.GetUninitializedObject(type);
            map[value] = obj;
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (typeof(Delegate).IsAssignableFrom(f.FieldType) && !Wiring.IsStandInType(type)) continue;
                    f.SetValue(obj, CopyValue(f.GetValue(value), map, depth + 1));
                }
            return obj;
        }
    }
}
