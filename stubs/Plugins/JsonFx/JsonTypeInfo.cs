// Stand-in for JsonFx 1.x (JsonFx.Json): which members of a type are written and read, and how "__type" hints name types.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace JsonFx.Json
{
    internal sealed class JsonMember
    {
        public string JsonName;
        public Type MemberType;
        public FieldInfo Field;
        public PropertyInfo Property;

        public bool CanSet
        {
            get { return Field != null ? !Field.IsLiteral : Property.GetSetMethod(true) != null; }
        }

        public object GetValue(object target)
        {
            return Field != null ? Field.GetValue(target) : Property.GetValue(target, null);
        }

        public void SetValue(object target, object value)
        {
            if (Field != null)
                Field.SetValue(target, value);
            else
                Property.SetValue(target, value, null);
        }
    }

    internal static class JsonTypeInfo
    {
        private static readonly ConcurrentDictionary<Type, JsonMember[]> membersByType = new ConcurrentDictionary<Type, JsonMember[]>();
        private static readonly ConcurrentDictionary<string, Type> typesByHint = new ConcurrentDictionary<string, Type>();

        /// <summary>
        /// Public instance fields, and public instance properties that have both a getter and a setter,
        /// minus those marked [JsonIgnore]; each under its [JsonName] if it has one.
        /// </summary>
        public static JsonMember[] GetMembers(Type type)
        {
            return membersByType.GetOrAdd(type, BuildMembers);
        }

        private static JsonMember[] BuildMembers(Type type)
        {
            var list = new List<JsonMember>();
            var seen = new HashSet<string>();

            foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public))
            {
                if (field.IsDefined(typeof(JsonIgnoreAttribute), true))
                    continue;
                string name = GetJsonName(field) ?? field.Name;
                if (seen.Add(name))
                    list.Add(new JsonMember { JsonName = name, MemberType = field.FieldType, Field = field });
            }

            foreach (PropertyInfo property in type.GetProperties(BindingFlags.Instance | BindingFlags.Public))
            {
                if (property.GetIndexParameters().Length > 0)
                    continue;
                if (property.GetGetMethod(false) == null || property.GetSetMethod(true) == null)
                    continue;
                if (property.IsDefined(typeof(JsonIgnoreAttribute), true))
                    continue;
                string name = GetJsonName(property) ?? property.Name;
                if (seen.Add(name))
                    list.Add(new JsonMember { JsonName = name, MemberType = property.PropertyType, Property = property });
            }

            return list.ToArray();
        }

        public static string GetJsonName(MemberInfo member)
        {
            var attribute = (JsonNameAttribute)Attribute.GetCustomAttribute(member, typeof(JsonNameAttribute), false);
            return attribute != null && !string.IsNullOrEmpty(attribute.Name) ? attribute.Name : null;
        }

        /// <summary>The name written into a type hint: the class's [JsonName], else its full name.</summary>
        public static string GetTypeHint(Type type)
        {
            return GetJsonName(type) ?? type.FullName;
        }

        /// <summary>
        /// Finds the type a hint names: a class's [JsonName], an assembly-qualified name, a full name, or a
        /// plain class name. Null when nothing loaded matches.
        /// </summary>
        public static Type ResolveTypeHint(string hint)
        {
            if (string.IsNullOrEmpty(hint))
                return null;
            Type found;
            if (typesByHint.TryGetValue(hint, out found))
                return found;

            found = FindType(hint);
            if (found != null)
                typesByHint[hint] = found;
            return found;
        }

        private static Type FindType(string hint)
        {
            Assembly[] assemblies = AppDomain.CurrentDomain.GetAssemblies();
            IEnumerable<Type> allTypes = assemblies.SelectMany(SafeGetTypes).ToList();

            foreach (Type type in allTypes)
            {
                if (type.IsDefined(typeof(JsonNameAttribute), false) && GetJsonName(type) == hint)
                    return type;
            }

            Type byQualifiedName = null;
            try { byQualifiedName = Type.GetType(hint, false); } catch (Exception) { }
            if (byQualifiedName != null)
                return byQualifiedName;

            string fullName = hint;
            int comma = hint.IndexOf(',');
            if (comma >= 0)
                fullName = hint.Substring(0, comma).Trim();

            foreach (Type type in allTypes)
            {
                if (type.FullName == fullName)
                    return type;
            }
            foreach (Type type in allTypes)
            {
                if (type.Name == fullName)
                    return type;
            }
            return null;
        }

        private static IEnumerable<Type> SafeGetTypes(Assembly assembly)
        {
            try
            {
                return assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException e)
            {
                return e.Types.Where(t => t != null);
            }
            catch (Exception)
            {
                return Type.EmptyTypes;
            }
        }

        /// <summary>The T of the first IDictionary&lt;K,V&gt; the type implements, or null.</summary>
        public static Type[] GetDictionaryTypes(Type type)
        {
            foreach (Type candidate in SelfAndInterfaces(type))
            {
                if (candidate.IsGenericType && (candidate.GetGenericTypeDefinition() == typeof(IDictionary<,>) ||
                                                candidate.GetGenericTypeDefinition() == typeof(IReadOnlyDictionary<,>)))
                    return candidate.GetGenericArguments();
            }
            return null;
        }

        /// <summary>The T of the first IEnumerable&lt;T&gt; the type implements, or null.</summary>
        public static Type GetElementType(Type type)
        {
            if (type.IsArray)
                return type.GetElementType();
            foreach (Type candidate in SelfAndInterfaces(type))
            {
                if (candidate.IsGenericType && candidate.GetGenericTypeDefinition() == typeof(IEnumerable<>))
                    return candidate.GetGenericArguments()[0];
            }
            return null;
        }

        private static IEnumerable<Type> SelfAndInterfaces(Type type)
        {
            yield return type;
            foreach (Type i in type.GetInterfaces())
                yield return i;
        }
    }
}
