// Stand-in for JsonFx 1.x (JsonFx.Json): JsonReader, reading JSON text into typed or untyped objects; the parsing is done by Newtonsoft.Json.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Numerics;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace JsonFx.Json
{
    /// <summary>
    /// Untyped results: an object gives Dictionary&lt;string,object&gt; (or the hinted type when the reader
    /// has a TypeHintName), an array gives an array of its items' common type (int[], string[],
    /// Dictionary&lt;string,object&gt;[] ...) or object[] when they differ; a whole number gives int, or long
    /// when it does not fit; a fraction gives double. Typed results fill public fields and read-write
    /// properties by name (or [JsonName]); enums are read by name or number.
    /// </summary>
    public class JsonReader
    {
        private readonly string input;
        private readonly JsonReaderSettings settings;

        public JsonReader(string input) : this(input, new JsonReaderSettings())
        {
        }

        public JsonReader(string input, JsonReaderSettings settings)
        {
            this.input = input;
            this.settings = settings ?? new JsonReaderSettings();
        }

        public JsonReader(TextReader input) : this(input.ReadToEnd())
        {
        }

        public JsonReader(TextReader input, JsonReaderSettings settings) : this(input.ReadToEnd(), settings)
        {
        }

        public JsonReaderSettings Settings
        {
            get { return settings; }
        }

        public static object Deserialize(string value)
        {
            return new JsonReader(value).Deserialize();
        }

        public static T Deserialize<T>(string value)
        {
            return new JsonReader(value).Deserialize<T>();
        }

        public object Deserialize()
        {
            return Deserialize((Type)null);
        }

        public T Deserialize<T>()
        {
            object result = Deserialize(typeof(T));
            return result == null ? default(T) : (T)result;
        }

        public object Deserialize(Type type)
        {
            JToken token = Parse(input);
            if (token == null)
                return type != null && type.IsValueType ? Activator.CreateInstance(type) : null;
            return Convert(token, type);
        }

        private static JToken Parse(string text)
        {
            if (string.IsNullOrWhiteSpace(text))
                return null;
            using (var textReader = new JsonTextReader(new StringReader(text)))
            {
                textReader.DateParseHandling = DateParseHandling.None;
                textReader.FloatParseHandling = FloatParseHandling.Double;
                return JToken.ReadFrom(textReader);
            }
        }

        private string HintName
        {
            get { return string.IsNullOrEmpty(settings.TypeHintName) ? null : settings.TypeHintName; }
        }

        private object Convert(JToken token, Type type)
        {
            if (type == null || type == typeof(object))
                return ToUntyped(token);

            if (token.Type == JTokenType.Null || token.Type == JTokenType.Undefined)
                return type.IsValueType && Nullable.GetUnderlyingType(type) == null ? Activator.CreateInstance(type) : null;

            Type underlying = Nullable.GetUnderlyingType(type);
            if (underlying != null)
                return Convert(token, underlying);

            if (typeof(JToken).IsAssignableFrom(type))
                return token;

            if (token is JValue)
                return ConvertValue((JValue)token, type);

            // An object or array read into text gives its JSON; into a number, bool or enum, the empty value.
            if (type == typeof(string))
                return token.ToString(Formatting.None);
            if (type.IsPrimitive || type.IsEnum || type == typeof(decimal) || type == typeof(DateTime))
                return Activator.CreateInstance(type);

            if (token is JArray)
                return ConvertArray((JArray)token, type);

            return ConvertObject((JObject)token, type);
        }

        // ---- untyped ----

        private object ToUntyped(JToken token)
        {
            switch (token.Type)
            {
                case JTokenType.Object:
                {
                    var obj = (JObject)token;
                    Type hinted = GetHintedType(obj, typeof(object));
                    if (hinted != null && !typeof(IDictionary).IsAssignableFrom(hinted))
                        return ConvertObject(obj, hinted);
                    var dict = new Dictionary<string, object>();
                    foreach (JProperty property in obj.Properties())
                    {
                        if (HintName != null && property.Name == HintName)
                            continue;
                        dict[property.Name] = ToUntyped(property.Value);
                    }
                    return dict;
                }
                case JTokenType.Array:
                {
                    var items = ((JArray)token).Select(ToUntyped).ToList();
                    Type common = CommonType(items);
                    Array array = Array.CreateInstance(common, items.Count);
                    for (int i = 0; i < items.Count; i++)
                        array.SetValue(items[i], i);
                    return array;
                }
                case JTokenType.Integer:
                    return UntypedInteger(((JValue)token).Value);
                case JTokenType.Float:
                    return System.Convert.ToDouble(((JValue)token).Value, CultureInfo.InvariantCulture);
                case JTokenType.Null:
                case JTokenType.Undefined:
                    return null;
                case JTokenType.Boolean:
                    return (bool)((JValue)token).Value;
                default:
                    return ((JValue)token).Value is string ? ((JValue)token).Value : ((JValue)token).ToString(CultureInfo.InvariantCulture);
            }
        }

        private static object UntypedInteger(object value)
        {
            if (value is BigInteger)
            {
                var big = (BigInteger)value;
                if (big >= (BigInteger)decimal.MinValue && big <= (BigInteger)decimal.MaxValue)
                    return (decimal)big;
                return (double)big;
            }
            long number = System.Convert.ToInt64(value, CultureInfo.InvariantCulture);
            if (number >= int.MinValue && number <= int.MaxValue)
                return (int)number;
            return number;
        }

        /// <summary>The one type all non-null items share; object when they differ or the list is empty.</summary>
        private static Type CommonType(List<object> items)
        {
            Type common = null;
            bool hasNull = false;
            foreach (object item in items)
            {
                if (item == null)
                {
                    hasNull = true;
                    continue;
                }
                Type itemType = item.GetType();
                if (common == null)
                    common = itemType;
                else if (common != itemType)
                    return typeof(object);
            }
            if (common == null || (hasNull && common.IsValueType))
                return typeof(object);
            return common;
        }

        // ---- typed ----

        private object ConvertValue(JValue token, Type type)
        {
            object value = token.Value;

            if (type == typeof(string))
            {
                if (value is string)
                    return value;
                if (value is bool)
                    return (bool)value ? "true" : "false";
                return System.Convert.ToString(value, CultureInfo.InvariantCulture);
            }

            if (type.IsEnum)
                return ToEnum(value, type);

            if (type == typeof(bool))
            {
                if (value is bool)
                    return value;
                if (value is string)
                {
                    string s = ((string)value).Trim();
                    return s.Length > 0 && (bool.TryParse(s, out bool b) ? b : s != "0");
                }
                return System.Convert.ToDouble(value, CultureInfo.InvariantCulture) != 0d;
            }

            if (type == typeof(char))
            {
                string s = System.Convert.ToString(value, CultureInfo.InvariantCulture);
                return string.IsNullOrEmpty(s) ? '\0' : s[0];
            }

            if (type == typeof(DateTime))
            {
                if (value is string)
                {
                    DateTime parsed;
                    if (DateTime.TryParse((string)value, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind, out parsed) ||
                        DateTime.TryParse((string)value, CultureInfo.CurrentCulture, DateTimeStyles.None, out parsed))
                        return parsed;
                    return default(DateTime);
                }
                return new DateTime(System.Convert.ToInt64(value, CultureInfo.InvariantCulture));
            }

            if (type == typeof(TimeSpan))
                return value is string ? TimeSpan.Parse((string)value, CultureInfo.InvariantCulture) : new TimeSpan(System.Convert.ToInt64(value, CultureInfo.InvariantCulture));

            if (type == typeof(Guid))
                return new Guid(System.Convert.ToString(value, CultureInfo.InvariantCulture));

            if (IsNumber(type))
            {
                if (value is string)
                {
                    string s = ((string)value).Trim();
                    if (s.Length == 0)
                        return Activator.CreateInstance(type);
                    if (IsWhole(type))
                        return System.Convert.ChangeType(Math.Round(decimal.Parse(s, NumberStyles.Float, CultureInfo.InvariantCulture)), type, CultureInfo.InvariantCulture);
                    return System.Convert.ChangeType(double.Parse(s, NumberStyles.Float, CultureInfo.InvariantCulture), type, CultureInfo.InvariantCulture);
                }
                if (value is bool)
                    return System.Convert.ChangeType((bool)value ? 1 : 0, type, CultureInfo.InvariantCulture);
                if (value is BigInteger)
                    return System.Convert.ChangeType((decimal)(BigInteger)value, type, CultureInfo.InvariantCulture);
                if (IsWhole(type) && value is double)
                    return System.Convert.ChangeType(Math.Round((double)value), type, CultureInfo.InvariantCulture);
                return System.Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
            }

            if (value != null && type.IsInstanceOfType(value))
                return value;

            TypeConverter converter = TypeDescriptor.GetConverter(type);
            if (value is string && converter.CanConvertFrom(typeof(string)))
                return converter.ConvertFromInvariantString((string)value);

            // A plain value cannot fill an object: give the type's empty value.
            return type.IsValueType ? Activator.CreateInstance(type) : null;
        }

        private static bool IsNumber(Type type)
        {
            switch (Type.GetTypeCode(type))
            {
                case TypeCode.Byte: case TypeCode.SByte: case TypeCode.Int16: case TypeCode.UInt16:
                case TypeCode.Int32: case TypeCode.UInt32: case TypeCode.Int64: case TypeCode.UInt64:
                case TypeCode.Single: case TypeCode.Double: case TypeCode.Decimal:
                    return true;
                default:
                    return false;
            }
        }

        private static bool IsWhole(Type type)
        {
            TypeCode code = Type.GetTypeCode(type);
            return IsNumber(type) && code != TypeCode.Single && code != TypeCode.Double && code != TypeCode.Decimal;
        }

        private static object ToEnum(object value, Type type)
        {
            if (value is string)
            {
                string name = ((string)value).Trim();
                foreach (var field in type.GetFields(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Static))
                {
                    if (JsonTypeInfo.GetJsonName(field) == name)
                        return field.GetValue(null);
                }
                object parsed;
                if (Enum.TryParse(type, name, true, out parsed))
                    return parsed;
                return Activator.CreateInstance(type);
            }
            if (value is bool)
                return Enum.ToObject(type, (bool)value ? 1 : 0);
            return Enum.ToObject(type, System.Convert.ToInt64(value, CultureInfo.InvariantCulture));
        }

        private object ConvertArray(JArray token, Type type)
        {
            if (type.IsArray)
            {
                Type elementType = type.GetElementType();
                Array array = Array.CreateInstance(elementType, token.Count);
                for (int i = 0; i < token.Count; i++)
                    array.SetValue(Convert(token[i], elementType), i);
                return array;
            }

            Type itemType = JsonTypeInfo.GetElementType(type) ?? typeof(object);

            if (type.IsInterface || type.IsAbstract)
            {
                if (!type.IsGenericType)
                    return type.IsAssignableFrom(typeof(ArrayList)) && type != typeof(IEnumerable) ? new ArrayList((ICollection)ToUntyped(token)) : ToUntyped(token);
                Type listType = typeof(List<>).MakeGenericType(itemType);
                if (!type.IsAssignableFrom(listType))
                    return null;
                type = listType;
            }

            object collection = CreateInstance(type);
            var list = collection as IList;
            System.Reflection.MethodInfo add = list == null ? type.GetMethod("Add", new[] { itemType }) : null;
            foreach (JToken item in token)
            {
                object converted = Convert(item, itemType);
                if (list != null)
                    list.Add(converted);
                else if (add != null)
                    add.Invoke(collection, new[] { converted });
            }
            return collection;
        }

        private Type GetHintedType(JObject token, Type expected)
        {
            if (HintName == null)
                return null;
            JToken hint = token[HintName];
            if (hint == null || hint.Type != JTokenType.String)
                return null;
            Type hinted = JsonTypeInfo.ResolveTypeHint((string)hint);
            return hinted != null && expected.IsAssignableFrom(hinted) ? hinted : null;
        }

        private object ConvertObject(JObject token, Type type)
        {
            Type hinted = GetHintedType(token, type);
            if (hinted != null)
                type = hinted;

            Type[] dictionaryTypes = JsonTypeInfo.GetDictionaryTypes(type);
            if (dictionaryTypes != null || typeof(IDictionary).IsAssignableFrom(type))
                return ConvertDictionary(token, type, dictionaryTypes);

            if (type.IsInterface || type.IsAbstract)
                return null;

            object result = CreateInstance(type);
            JsonMember[] members = JsonTypeInfo.GetMembers(type);
            foreach (JProperty property in token.Properties())
            {
                if (HintName != null && property.Name == HintName)
                    continue;
                JsonMember member = FindMember(members, property.Name);
                if (member == null || !member.CanSet)
                    continue;
                member.SetValue(result, Convert(property.Value, member.MemberType));
            }
            return result;
        }

        private static JsonMember FindMember(JsonMember[] members, string name)
        {
            foreach (JsonMember member in members)
            {
                if (member.JsonName == name)
                    return member;
            }
            foreach (JsonMember member in members)
            {
                if (string.Equals(member.JsonName, name, StringComparison.OrdinalIgnoreCase))
                    return member;
            }
            return null;
        }

        private object ConvertDictionary(JObject token, Type type, Type[] dictionaryTypes)
        {
            Type keyType = dictionaryTypes != null ? dictionaryTypes[0] : typeof(string);
            Type valueType = dictionaryTypes != null ? dictionaryTypes[1] : typeof(object);

            if (type.IsInterface || type.IsAbstract)
            {
                Type concrete = dictionaryTypes != null ? typeof(Dictionary<,>).MakeGenericType(keyType, valueType) : typeof(Dictionary<string, object>);
                if (!type.IsAssignableFrom(concrete))
                    concrete = typeof(Hashtable);
                type = concrete;
            }

            object result = CreateInstance(type);
            var dict = result as IDictionary;
            System.Reflection.MethodInfo add = dict == null ? type.GetMethod("Add", new[] { keyType, valueType }) : null;
            foreach (JProperty property in token.Properties())
            {
                if (HintName != null && property.Name == HintName)
                    continue;
                object key = ConvertValue(new JValue(property.Name), keyType);
                object value = Convert(property.Value, valueType);
                if (dict != null)
                    dict[key] = value;
                else if (add != null)
                    add.Invoke(result, new[] { key, value });
            }
            return result;
        }

        private static object CreateInstance(Type type)
        {
            if (type.IsValueType)
                return Activator.CreateInstance(type);
            if (type.GetConstructor(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
                return Activator.CreateInstance(type, true);
            // No parameterless constructor: an empty object whose fields the JSON then fills.
            return RuntimeHelpers.GetUninitializedObject(type);
        }
    }
}
