// Stand-in for JsonFx.Json's rules of which members go into JSON, handed on to Newtonsoft.Json:
// public fields and properties; [JsonIgnore] members left out; [JsonName] renames;
// a member whose value equals its [DefaultValue] left out unless PrintDefaults; enums as their names.
using System;
using System.ComponentModel;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Serialization;

namespace JsonFx.Json
{
    internal class JsonFxContractResolver : DefaultContractResolver
    {
        static readonly JsonFxContractResolver WithDefaults = new JsonFxContractResolver(true);
        static readonly JsonFxContractResolver WithoutDefaults = new JsonFxContractResolver(false);

        readonly bool printDefaults;

        JsonFxContractResolver(bool printDefaults)
        {
            this.printDefaults = printDefaults;
        }

        internal static JsonSerializerSettings Settings(bool prettyPrint, bool printDefaults)
        {
            var settings = new JsonSerializerSettings
            {
                ContractResolver = printDefaults ? WithDefaults : WithoutDefaults,
                Formatting = prettyPrint ? Formatting.Indented : Formatting.None,
                ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
            };
            settings.Converters.Add(new StringEnumConverter());
            return settings;
        }

        protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
        {
            JsonProperty property = base.CreateProperty(member, memberSerialization);
            if (member.IsDefined(typeof(JsonIgnoreAttribute), true))
            {
                property.Ignored = true;
            }
            var name = (JsonNameAttribute)Attribute.GetCustomAttribute(member, typeof(JsonNameAttribute), true);
            if (name != null && !string.IsNullOrEmpty(name.Name))
            {
                property.PropertyName = name.Name;
            }
            bool hasDefault = member.IsDefined(typeof(DefaultValueAttribute), true);
            property.DefaultValueHandling = hasDefault && !printDefaults ? DefaultValueHandling.Ignore : DefaultValueHandling.Include;
            return property;
        }
    }
}
