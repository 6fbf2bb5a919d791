// Stand-in for HOTween (Holoville.HOTween.Core): one tweened field or property, found by reflection on the target's runtime type.
using System;
using System.Reflection;
using Holoville.HOTween.Plugins;
using UnityEngine;

namespace Holoville.HOTween.Core
{
    internal class PropertyTween
    {
        enum Kind { Number, Integer, Vector2, Vector3, Color, Quaternion }

        const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        readonly string name;
        readonly object value;
        readonly bool relative;
        PropertyInfo property;
        FieldInfo field;
        Type valueType;
        Kind kind;
        bool usable;
        float[] start, end;
        Vector3[] pathPoints;
        float[] pathLengths;

        internal PropertyTween(string name, object value, bool relative)
        {
            this.name = name;
            this.value = value;
            this.relative = relative;
        }

        internal void Bind(object target)
        {
            if (target == null) return;
            for (Type t = target.GetType(); t != null && property == null && field == null; t = t.BaseType)
            {
                PropertyInfo p = t.GetProperty(name, Flags);
                if (p != null && p.CanRead && p.CanWrite && p.GetIndexParameters().Length == 0) { property = p; break; }
                FieldInfo f = t.GetField(name, Flags);
                if (f != null && !f.IsInitOnly) { field = f; break; }
            }
            if (property == null && field == null)
            {
                UnityEngine.Debug.LogWarning("HOTween: " + target.GetType().Name + " has no field or property \"" + name + "\" to tween");
                return;
            }
            valueType = property != null ? property.PropertyType : field.FieldType;
            if (valueType == typeof(Vector2)) kind = Kind.Vector2;
            else if (valueType == typeof(Vector3)) kind = Kind.Vector3;
            else if (valueType == typeof(Color)) kind = Kind.Color;
            else if (valueType == typeof(Quaternion)) kind = Kind.Quaternion;
            else if (valueType == typeof(float) || valueType == typeof(double) || valueType == typeof(decimal)) kind = Kind.Number;
            else if (valueType.IsPrimitive && valueType != typeof(bool) && valueType != typeof(char)) kind = Kind.Integer;
            else
            {
                UnityEngine.Debug.LogWarning("HOTween: cannot tween \"" + name + "\" of type " + valueType.Name);
                return;
            }
            if (value is PlugVector3Path && kind != Kind.Vector3)
            {
                UnityEngine.Debug.LogWarning("HOTween: a Vector3 path cannot drive \"" + name + "\" of type " + valueType.Name);
                return;
            }
            usable = true;
        }

        // Reads the current value and fixes where the tween goes from and to.
        internal void Startup(object target, bool isFrom)
        {
            if (!usable) return;
            float[] current = ToComponents(Get(target));
            var path = value as PlugVector3Path;
            if (path != null)
            {
                BuildPath(new Vector3(current[0], current[1], current[2]), path.path);
                return;
            }
            float[] given = ToComponents(value);
            float[] other = relative ? Add(current, given) : given;
            if (isFrom)
            {
                start = other;
                end = current;
                Set(target, FromComponents(start));
            }
            else
            {
                start = current;
                end = other;
            }
        }

        internal void Apply(object target, float factor)
        {
            if (!usable) return;
            if (pathPoints != null)
            {
                Set(target, EvaluatePath(Math.Max(0f, Math.Min(1f, factor))));
                return;
            }
            if (start == null) return;
            float[] result = new float[start.Length];
            if (kind == Kind.Quaternion)
                Slerp(start, end, factor, result);
            else
                for (int i = 0; i < result.Length; i++) result[i] = start[i] + (end[i] - start[i]) * factor;
            Set(target, FromComponents(result));
        }

        object Get(object target)
        {
            return property != null ? property.GetValue(target, null) : field.GetValue(target);
        }

        void Set(object target, object v)
        {
            if (property != null) property.SetValue(target, v, null);
            else field.SetValue(target, v);
        }

        float[] ToComponents(object v)
        {
            switch (kind)
            {
                case Kind.Number:
                case Kind.Integer:
                    return new[] { Convert.ToSingle(v) };
                case Kind.Color:
                {
                    Color c = (Color)v;
                    return new[] { c.r, c.g, c.b, c.a };
                }
                case Kind.Quaternion:
                {
                    Quaternion q = v is Vector3 ? Quaternion.Euler((Vector3)v) : (Quaternion)v;
                    return new[] { q.x, q.y, q.z, q.w };
                }
                default:
                {
                    Vector3 vec = v is Vector2 ? (Vector3)(Vector2)v : (Vector3)v;
                    return kind == Kind.Vector2 ? new[] { vec.x, vec.y } : new[] { vec.x, vec.y, vec.z };
                }
            }
        }

        object FromComponents(float[] c)
        {
            switch (kind)
            {
                case Kind.Number: return Convert.ChangeType(c[0], valueType);
                case Kind.Integer: return Convert.ChangeType(Math.Round(c[0]), valueType);
                case Kind.Vector2: return new Vector2(c[0], c[1]);
                case Kind.Vector3: return new Vector3(c[0], c[1], c[2]);
                case Kind.Color: return new Color(c[0], c[1], c[2], c[3]);
                default: return new Quaternion(c[0], c[1], c[2], c[3]);
            }
        }

        float[] Add(float[] a, float[] b)
        {
            if (kind == Kind.Quaternion)
            {
                Quaternion q = new Quaternion(a[0], a[1], a[2], a[3]) * new Quaternion(b[0], b[1], b[2], b[3]);
                return new[] { q.x, q.y, q.z, q.w };
            }
            float[] r = new float[a.Length];
            for (int i = 0; i < r.Length; i++) r[i] = a[i] + b[i];
            return r;
        }

        static void Slerp(float[] a, float[] b, float t, float[] result)
        {
            Quaternion q = Quaternion.SlerpUnclamped(new Quaternion(a[0], a[1], a[2], a[3]), new Quaternion(b[0], b[1], b[2], b[3]), t);
            result[0] = q.x; result[1] = q.y; result[2] = q.z; result[3] = q.w;
        }

        void BuildPath(Vector3 from, Vector3[] waypoints)
        {
            int count = 1;
            var points = new Vector3[waypoints.Length + 1];
            points[0] = from;
            foreach (Vector3 p in waypoints)
                if (p != points[count - 1]) points[count++] = p;
            Array.Resize(ref points, count);
            pathPoints = points;
            pathLengths = new float[Math.Max(1, count - 1)];
            for (int i = 0; i + 1 < count; i++) pathLengths[i] = (points[i + 1] - points[i]).magnitude;
        }

        // Catmull-Rom curve through the points, moving at an even pace along the chords.
        Vector3 EvaluatePath(float factor)
        {
            int n = pathPoints.Length;
            if (n == 1) return pathPoints[0];
            float total = 0f;
            foreach (float l in pathLengths) total += l;
            float along = factor * total;
            int seg = 0;
            while (seg < n - 2 && along > pathLengths[seg]) { along -= pathLengths[seg]; seg++; }
            float u = pathLengths[seg] > 0f ? Math.Min(1f, along / pathLengths[seg]) : 1f;
            Vector3 p0 = pathPoints[Math.Max(0, seg - 1)];
            Vector3 p1 = pathPoints[seg];
            Vector3 p2 = pathPoints[seg + 1];
            Vector3 p3 = pathPoints[Math.Min(n - 1, seg + 2)];
            float u2 = u * u, u3 = u2 * u;
            return 0.5f * (2f * p1 + (p2 - p0) * u + (2f * p0 - 5f * p1 + 4f * p2 - p3) * u2 + (3f * p1 - p0 - 3f * p2 + p3) * u3);
        }
    }
}
