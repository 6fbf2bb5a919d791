/*
 * Serializes and deserializes objects as JSON through JsonFx. One set of writer and reader
 * settings is created once in a static nested class and shared by every call. Each call builds a
 * fresh writer or reader around those settings, so nothing else is kept between calls.
 */
using UnityEngine;
using JsonFx.Json;

namespace NorneRel.Data
{
    /// <summary>
    /// Uses JsonFX library for serializing a json data.
    /// </summary>
    public class JsonFXSerializer : IDataSerializer
    {
        static class JsonSettings {
            /// <summary>
            /// Writer and reader use the same "__type" hint name, so type hints written here are
            /// recognized on reading. Output is pretty-printed.
            /// </summary>
            public static readonly JsonWriterSettings writerSettings = new JsonWriterSettings {
                TypeHintName = "__type",
                PrettyPrint = true,
                DateTimeSerializer = DateTimeWriter,
            };

            public static readonly JsonReaderSettings readerSettings = new JsonReaderSettings {
                TypeHintName = "__type"
            };

            /// <summary>
            /// DateTime values are written as the text of DateTime.ToString(), which follows the
            /// current culture's date format.
            /// </summary>
            static void DateTimeWriter(JsonWriter writer, System.DateTime data)
            {
                writer.Write(data.ToString());
            }
        }

        public string Serialize(object data)
        {
            var sb = new System.Text.StringBuilder();
            JsonWriterSettings ws = JsonSettings.writerSettings;
            var jsonWriter = new JsonWriter(sb, ws);
            jsonWriter.Write(data);

            return sb.ToString();
        }

        public object Deserialize(string dataString)
        {
            JsonReaderSettings rs = JsonSettings.readerSettings;
            var jsonReader = new JsonReader(dataString, rs);

            return jsonReader.Deserialize();
        }

        public object Deserialize(string dataString, System.Type type)
        {
            JsonReaderSettings rs = JsonSettings.readerSettings;
            var jsonReader = new JsonReader(dataString, rs);
            
            return jsonReader.Deserialize(type);
        }

        public T Deserialize<T>(string dataString)
        {
            JsonReaderSettings rs = JsonSettings.readerSettings;
            var jsonReader = new JsonReader(dataString, rs);

            return jsonReader.Deserialize<T>();
        }
    }
}
