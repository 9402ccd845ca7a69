// Stands in for the JSON writer of the maker's serialization library "raksha": an item written as
// JSON by the JsonFx rules its generated classes are marked for (JsonIgnore on the resolved links).
using JsonFx.Json;

namespace raksha
{
    public static class RakshaJson
    {
        public static string Serialize(object item, JsonWriterSettings settings = null)
        {
            return JsonWriter.Serialize(item, settings ?? new JsonWriterSettings());
        }
    }
}
