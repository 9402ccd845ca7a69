// Stand-in for JsonFx.Json's member attributes (JsonIgnore, JsonName), read by the JsonFx stand-in's
// JsonWriter and JsonReader.
using System;

namespace JsonFx.Json
{
    /// <summary>The member is neither written nor read.</summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public class JsonIgnoreAttribute : Attribute
    {
    }

    /// <summary>The member is written and read under this name.</summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public class JsonNameAttribute : Attribute
    {
        public JsonNameAttribute(string jsonName)
        {
            Name = jsonName;
        }

        public string Name { get; private set; }
    }
}
