// Stand-in for JsonFx 1.x (JsonFx.Json): JsonWriter, writing objects as JSON text; the text is produced by Newtonsoft.Json.
using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Text;
using Newtonsoft.Json;

namespace JsonFx.Json
{
    /// <summary>
    /// Writes public fields and read-write properties (names from [JsonName], [JsonIgnore] left out),
    /// enums by name, dictionaries as objects, any other enumerable as an array, DateTime as ISO 8601
    /// text unless the settings give a DateTimeSerializer. With a TypeHintName, each object (not
    /// dictionaries) begins with that member holding its type's [JsonName] or full name.
    /// </summary>
    public class JsonWriter
    {
        private readonly TextWriter textWriter;
        private readonly JsonWriterSettings settings;
        private JsonTextWriter output;
        private int depth;

        public JsonWriter(TextWriter output) : this(output, new JsonWriterSettings())
        {
        }

        public JsonWriter(TextWriter output, JsonWriterSettings settings)
        {
            textWriter = output;
            this.settings = settings ?? new JsonWriterSettings();
        }

        public JsonWriter(StringBuilder output) : this(output, new JsonWriterSettings())
        {
        }

        public JsonWriter(StringBuilder output, JsonWriterSettings settings)
            : this(new StringWriter(output, CultureInfo.InvariantCulture), settings)
        {
        }

        public JsonWriter(string outputFileName) : this(outputFileName, new JsonWriterSettings())
        {
        }

        public JsonWriter(string outputFileName, JsonWriterSettings settings)
            : this(OpenFile(outputFileName), settings)
        {
        }

        private static TextWriter OpenFile(string path)
        {
            string directory = Path.GetDirectoryName(path);
            if (!string.IsNullOrEmpty(directory))
                Directory.CreateDirectory(directory);
            return new StreamWriter(path, false, new UTF8Encoding(false));
        }

        public TextWriter TextWriter
        {
            get { return textWriter; }
        }

        public JsonWriterSettings Settings
        {
            get { return settings; }
        }

        public static string Serialize(object value)
        {
            var builder = new StringBuilder();
            new JsonWriter(builder).Write(value);
            return builder.ToString();
        }

        /// <summary>
        /// Writes one value. Called again from inside a DateTimeSerializer, it writes at the current
        /// place in the text being written.
        /// </summary>
        public void Write(object value)
        {
            if (output != null)
            {
                WriteValue(value);
                return;
            }

            output = new JsonTextWriter(textWriter) { CloseOutput = false, AutoCompleteOnClose = false };
            if (settings.PrettyPrint)
            {
                string tab = settings.Tab ?? "\t";
                output.Formatting = Formatting.Indented;
                output.IndentChar = tab.Length > 0 ? tab[0] : ' ';
                output.Indentation = tab.Length;
            }
            try
            {
                depth = 0;
                WriteValue(value);
                output.Flush();
            }
            finally
            {
                output = null;
            }
        }

        private void WriteValue(object value)
        {
            if (value == null || value is DBNull)
            {
                output.WriteNull();
                return;
            }

            Type type = value.GetType();

            if (value is string)
            {
                output.WriteValue((string)value);
                return;
            }
            if (value is bool)
            {
                output.WriteValue((bool)value);
                return;
            }
            if (value is char)
            {
                output.WriteValue(value.ToString());
                return;
            }
            if (type.IsEnum)
            {
                output.WriteValue(EnumName(value, type));
                return;
            }
            if (value is float || value is double)
            {
                double number = System.Convert.ToDouble(value, CultureInfo.InvariantCulture);
                if (double.IsNaN(number) || double.IsInfinity(number))
                    output.WriteNull();
                else if (value is float)
                    output.WriteRawValue(((float)value).ToString("R", CultureInfo.InvariantCulture));
                else
                    output.WriteRawValue(number.ToString("R", CultureInfo.InvariantCulture));
                return;
            }
            if (value is decimal)
            {
                output.WriteRawValue(((decimal)value).ToString(CultureInfo.InvariantCulture));
                return;
            }
            if (type.IsPrimitive)
            {
                output.WriteRawValue(System.Convert.ToString(value, CultureInfo.InvariantCulture));
                return;
            }
            if (value is DateTime)
            {
                if (settings.DateTimeSerializer != null)
                    settings.DateTimeSerializer(this, (DateTime)value);
                else
                    output.WriteValue(((DateTime)value).ToString("o", CultureInfo.InvariantCulture));
                return;
            }
            if (value is DateTimeOffset || value is TimeSpan || value is Guid || value is Uri || value is Version)
            {
                output.WriteValue(System.Convert.ToString(value, CultureInfo.InvariantCulture));
                return;
            }
            if (value is Type)
            {
                output.WriteValue(((Type)value).FullName);
                return;
            }

            if (++depth > settings.MaxDepth)
                throw new InvalidOperationException("JsonWriter: maximum depth " + settings.MaxDepth + " exceeded (is there a cycle?)");
            try
            {
                if (value is IDictionary)
                    WriteDictionary((IDictionary)value);
                else if (value is IEnumerable)
                    WriteArray((IEnumerable)value);
                else
                    WriteObject(value, type);
            }
            finally
            {
                depth--;
            }
        }

        private static string EnumName(object value, Type type)
        {
            string name = Enum.GetName(type, value);
            if (name != null)
            {
                string jsonName = JsonTypeInfo.GetJsonName(type.GetField(name));
                return jsonName ?? name;
            }
            return value.ToString();
        }

        private void WriteDictionary(IDictionary dictionary)
        {
            output.WriteStartObject();
            foreach (DictionaryEntry entry in dictionary)
            {
                object key = entry.Key;
                string name = key is Enum ? EnumName(key, key.GetType()) : System.Convert.ToString(key, CultureInfo.InvariantCulture);
                output.WritePropertyName(name);
                WriteValue(entry.Value);
            }
            output.WriteEndObject();
        }

        private void WriteArray(IEnumerable items)
        {
            output.WriteStartArray();
            foreach (object item in items)
                WriteValue(item);
            output.WriteEndArray();
        }

        private void WriteObject(object value, Type type)
        {
            output.WriteStartObject();
            if (!string.IsNullOrEmpty(settings.TypeHintName))
            {
                output.WritePropertyName(settings.TypeHintName);
                output.WriteValue(JsonTypeInfo.GetTypeHint(type));
            }
            foreach (JsonMember member in JsonTypeInfo.GetMembers(type))
            {
                object memberValue;
                try
                {
                    memberValue = member.GetValue(value);
                }
                catch (Exception)
                {
                    continue;
                }
                output.WritePropertyName(member.JsonName);
                WriteValue(memberValue);
            }
            output.WriteEndObject();
        }
    }
}
