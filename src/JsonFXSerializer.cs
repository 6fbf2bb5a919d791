/*
 * Wraps JsonFx for turning objects into JSON text and back, keeping one writer over one
 * StringBuilder for encoding and building a new reader for each decode over shared settings.
 */
using System.Text;
using JsonFx.Json;

public class JsonFXSerializer : ISerializer
{
    private JsonWriter writer;
    private JsonWriterSettings writerSettings;
    private StringBuilder stringBuilder;

    private JsonReader reader;
    private JsonReaderSettings readerSettings;

    public JsonFXSerializer()
    {
        writerSettings = new JsonWriterSettings();
        // Output is indented by one space per level and writing stops at a nesting depth of 100.
        writerSettings.PrettyPrint = true;
        writerSettings.Tab = " ";
        writerSettings.MaxDepth = 100;

        stringBuilder = new StringBuilder();
        writer = new JsonWriter(stringBuilder, writerSettings);

        readerSettings = new JsonReaderSettings();
        // Decoding accepts object keys without quotes and null for value-type members.
        readerSettings.AllowUnquotedObjectKeys = true;
        readerSettings.AllowNullValueTypes = true;
    }

    public string Encode(object obj)
    {
        stringBuilder.Length = 0;
        writer.Write(obj);
        return stringBuilder.ToString();
    }

    public T Decode<T>(string serializedData)
    {
        reader = new JsonReader(serializedData, readerSettings);
        return reader.Deserialize<T>( );
    }
}
