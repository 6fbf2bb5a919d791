// Stand-in for JsonFx 1.x (JsonFx.Json): options of JsonReader.
namespace JsonFx.Json
{
    public class JsonReaderSettings
    {
        /// <summary>Name of the member that carries an object's type (e.g. "__type"); null reads no hints.</summary>
        public string TypeHintName { get; set; }

        /// <summary>Unquoted keys are always accepted by the parser underneath; kept for callers.</summary>
        public bool AllowUnquotedObjectKeys { get; set; }

        /// <summary>null read into a value type gives its default value either way; kept for callers.</summary>
        public bool AllowNullValueTypes { get; set; } = true;
    }
}
