// Stand-in for JsonFx.Json.JsonReader, handed on to Newtonsoft.Json: reads JSON into a given type by
// the JsonFx stand-in's member rules (see JsonContract.cs).
using System.IO;
using System.Text;
using Newtonsoft.Json;

namespace JsonFx.Json
{
    public class JsonReader
    {
        readonly TextReader reader;

        JsonReader(TextReader input)
        {
            reader = input;
        }

        public JsonReader(Stream input) : this(new StreamReader(input, Encoding.UTF8))
        {
        }

        public static T Deserialize<T>(string value)
        {
            return new JsonReader(new StringReader(value)).Deserialize<T>();
        }

        public T Deserialize<T>()
        {
            return (T)JsonSerializer.Create(JsonFxContractResolver.Settings(false, false)).Deserialize(reader, typeof(T));
        }
    }
}
