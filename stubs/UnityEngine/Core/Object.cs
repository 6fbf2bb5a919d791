// Stand-in for the Unity engine: Object, the base of everything the engine keeps (name, life, Instantiate, Destroy, Find).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        static int nextInstanceId = 1;
        int instanceId = nextInstanceId++;
        string objectName;
        internal bool isDestroyed;
        internal bool isPlaceholder;

        public string name
        {
            get { return GetObjectName(); }
            set { SetObjectName(value); }
        }

        internal virtual string GetObjectName() { return objectName ?? ""; }

        internal virtual void SetObjectName(string value) { objectName = value; }

        public int GetInstanceID() { return instanceId; }

        public override string ToString() { return name + " (" + GetType().FullName + ")"; }

        internal void NewInstanceId() { instanceId = nextInstanceId++; }

        public static implicit operator bool(Object o) { return !ReferenceEquals(o, null) && !o.isDestroyed; }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = ReferenceEquals(a, null) || a.isDestroyed;
            bool bNull = ReferenceEquals(b, null) || b.isDestroyed;
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }

        public override bool Equals(object other)
        {
            if (other == null) return isDestroyed;
            var o = other as Object;
            return !ReferenceEquals(o, null) && this == o;
        }

        public override int GetHashCode() { return instanceId; }

        // Instantiate ------------------------------------------------------------------------
        public static Object Instantiate(Object original)
        {
            return Cloner.Clone(original, null, null, null);
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            return Cloner.Clone(original, position, rotation, null);
        }

        public static Object Instantiate(Object original, Transform parent)
        {
            return Cloner.Clone(original, null, null, parent);
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Cloner.Clone(original, null, null, null);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return (T)Cloner.Clone(original, position, rotation, null);
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return (T)Cloner.Clone(original, null, null, parent);
        }

        // Destroy ----------------------------------------------------------------------------
        public static void Destroy(Object obj) { Destroy(obj, 0f); }

        public static void Destroy(Object obj, float t)
        {
            if (ReferenceEquals(obj, null) || obj.isDestroyed) return;
            if (Engine.IsAsset(obj))
            {
                Debug.LogError("Destroying assets is not permitted to avoid data loss.");
                return;
            }
            Engine.ScheduleDestroy(obj, t);
        }

        public static void DestroyImmediate(Object obj) { DestroyImmediate(obj, false); }

        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets)
        {
            if (ReferenceEquals(obj, null) || obj.isDestroyed) return;
            if (!allowDestroyingAssets && Engine.IsAsset(obj))
            {
                Debug.LogError("Destroying assets is not permitted to avoid data loss.");
                return;
            }
            Engine.DestroyNow(obj);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            if (ReferenceEquals(target, null)) return;
            GameObject go = target as GameObject;
            if (go == null && target is Component) go = ((Component)target).gameObject;
            if (go == null) return;
            Transform root = go.transform.root;
            root.gameObject.dontDestroyOnLoad = true;
        }

        // Find -------------------------------------------------------------------------------
        public static Object FindObjectOfType(Type type)
        {
            return Engine.FindObjectsOfType(type, false).FirstOrDefault();
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            return (T)Engine.FindObjectsOfType(typeof(T), false).FirstOrDefault();
        }

        public static Object[] FindObjectsOfType(Type type)
        {
            return Engine.FindObjectsOfType(type, false).ToArray();
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return Engine.FindObjectsOfType(typeof(T), false).Cast<T>().ToArray();
        }
    }
}
