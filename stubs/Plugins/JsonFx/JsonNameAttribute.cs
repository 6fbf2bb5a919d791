// Stand-in for JsonFx 1.x (JsonFx.Json): the attribute that renames a member in JSON, or names a class in "__type" hints.
using System;

namespace JsonFx.Json
{
    [AttributeUsage(AttributeTargets.All, AllowMultiple = false)]
    public class JsonNameAttribute : Attribute
    {
        public JsonNameAttribute(string jsonName)
        {
            Name = jsonName;
        }

        public string Name { get; set; }
    }
}
