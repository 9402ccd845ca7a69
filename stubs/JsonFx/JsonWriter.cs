// Stand-in for JsonFx.Json.JsonWriter and JsonWriterSettings, handed on to Newtonsoft.Json.
using System;
using System.IO;
using System.Text;
using Newtonsoft.Json;

namespace JsonFx.Json
{
    public class JsonWriterSettings
    {
        public bool PrettyPrint { get; set; }

        /// <summary>Also writes members whose value equals their [DefaultValue].</summary>
        public bool PrintDefaults { get; set; }
    }

    public class JsonWriter : IDisposable
    {
        readonly TextWriter writer;

        public JsonWriter(Stream output)
        {
            writer = new StreamWriter(output, new UTF8Encoding(false));
        }

        public static string Serialize(object value)
        {
            return Serialize(value, new JsonWriterSettings());
        }

        public static string Serialize(object value, JsonWriterSettings settings)
        {
            return JsonConvert.SerializeObject(value, JsonFxContractResolver.Settings(settings.PrettyPrint, settings.PrintDefaults));
        }

        public void Write(object value)
        {
            writer.Write(Serialize(value));
            writer.Flush();
        }

        public void Dispose()
        {
            writer.Dispose();
        }
    }
}
