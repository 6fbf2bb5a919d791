// Stand-in for Facebook.MiniJSON (the MiniJSON bundled with the Facebook Unity SDK): Json.Serialize/Deserialize, done by Newtonsoft.Json.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Numerics;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Facebook.MiniJSON
{
    /// <summary>
    /// Deserialize gives Dictionary&lt;string,object&gt; for objects, List&lt;object&gt; for arrays, long for
    /// whole numbers, double for fractions, string, bool or null; null when the text is not JSON.
    /// Serialize writes dictionaries as objects, lists as arrays, numbers, strings and bools, and any
    /// other value as its ToString() text.
    /// </summary>
    public static class Json
    {
        public static object Deserialize(string json)
        {
            if (json == null)
                return null;
            try
            {
                using (var reader = new JsonTextReader(new StringReader(json)))
                {
                    reader.DateParseHandling = DateParseHandling.None;
                    reader.FloatParseHandling = FloatParseHandling.Double;
                    return ToPlain(JToken.ReadFrom(reader));
                }
            }
            catch (JsonException)
            {
                return null;
            }
        }

        private static object ToPlain(JToken token)
        {
            switch (token.Type)
            {
                case JTokenType.Object:
                    var dict = new Dictionary<string, object>();
                    foreach (JProperty property in ((JObject)token).Properties())
                        dict[property.Name] = ToPlain(property.Value);
                    return dict;
                case JTokenType.Array:
                    var list = new List<object>();
                    foreach (JToken item in (JArray)token)
                        list.Add(ToPlain(item));
                    return list;
                case JTokenType.Integer:
                    object value = ((JValue)token).Value;
                    return value is BigInteger ? (object)(double)(BigInteger)value : Convert.ToInt64(value, CultureInfo.InvariantCulture);
                case JTokenType.Float:
                    return Convert.ToDouble(((JValue)token).Value, CultureInfo.InvariantCulture);
                case JTokenType.Boolean:
                    return (bool)((JValue)token).Value;
                case JTokenType.Null:
                case JTokenType.Undefined:
                    return null;
                default:
                    return Convert.ToString(((JValue)token).Value, CultureInfo.InvariantCulture);
            }
        }

        public static string Serialize(object obj)
        {
            var text = new StringWriter(CultureInfo.InvariantCulture);
            using (var writer = new JsonTextWriter(text))
                WriteValue(writer, obj);
            return text.ToString();
        }

        private static void WriteValue(JsonTextWriter writer, object value)
        {
            if (value == null)
                writer.WriteNull();
            else if (value is string || value is char)
                writer.WriteValue(value.ToString());
            else if (value is bool)
                writer.WriteValue((bool)value);
            else if (value is IDictionary)
            {
                writer.WriteStartObject();
                foreach (DictionaryEntry entry in (IDictionary)value)
                {
                    writer.WritePropertyName(entry.Key.ToString());
                    WriteValue(writer, entry.Value);
                }
                writer.WriteEndObject();
            }
            else if (value is IList)
            {
                writer.WriteStartArray();
                foreach (object item in (IList)value)
                    WriteValue(writer, item);
                writer.WriteEndArray();
            }
            else if (value is float)
                writer.WriteRawValue(((float)value).ToString("R", CultureInfo.InvariantCulture));
            else if (value is double || value is decimal)
                writer.WriteRawValue(Convert.ToDouble(value, CultureInfo.InvariantCulture).ToString("R", CultureInfo.InvariantCulture));
            else if (value.GetType().IsPrimitive)
                writer.WriteRawValue(Convert.ToString(value, CultureInfo.InvariantCulture));
            else
                writer.WriteValue(value.ToString());
        }
    }
}
