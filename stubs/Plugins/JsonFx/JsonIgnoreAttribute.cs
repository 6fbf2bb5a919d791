// Stand-in for JsonFx 1.x (JsonFx.Json): the attribute that keeps a field or property out of JSON.
using System;

namespace JsonFx.Json
{
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property, AllowMultiple = false)]
    public class JsonIgnoreAttribute : Attribute
    {
    }
}
