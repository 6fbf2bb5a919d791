// Stand-in for JsonFx 1.x (JsonFx.Json): options of JsonWriter, and the delegate for custom value writers.
using System;

namespace JsonFx.Json
{
    public delegate void WriteDelegate<T>(JsonWriter writer, T value);

    public class JsonWriterSettings
    {
        /// <summary>When set, every object written gets this member first, holding its type name.</summary>
        public string TypeHintName { get; set; }

        public bool PrettyPrint { get; set; }

        /// <summary>Indent of one level when PrettyPrint is on.</summary>
        public string Tab { get; set; } = "\t";

        /// <summary>Nesting deeper than this throws (guards against cycles).</summary>
        public int MaxDepth { get; set; } = 100;

        /// <summary>Writes DateTime values in place of the default ISO 8601 text.</summary>
        public WriteDelegate<DateTime> DateTimeSerializer { get; set; }
    }
}
