// Small working replacement for PlayFab's SimpleJson (PlayFab.Json), written from src's calls: objects are written
// with their public fields and readable public properties and read back into them, through System.Text.Json.
// DeserializeObject(string) gives JsonObject, List<object>, string, long, double, bool or null.
// No type named Json here: PlayerData imports both PlayFab.Json and MiniJSON.
using System.Collections.Generic;
using System.Globalization;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace PlayFab.Json
{
    public class JsonObject : Dictionary<string, object>
    {
    }

    public static class PlayFabSimpleJson
    {
        private static readonly JsonSerializerOptions Options = new JsonSerializerOptions
        {
            IncludeFields = true,
            NumberHandling = JsonNumberHandling.AllowNamedFloatingPointLiterals | JsonNumberHandling.AllowReadingFromString,
        };

        public static string SerializeObject(object json)
        {
            return JsonSerializer.Serialize(json, json == null ? typeof(object) : json.GetType(), Options);
        }

        public static T DeserializeObject<T>(string json)
        {
            return JsonSerializer.Deserialize<T>(json, Options);
        }

        public static object DeserializeObject(string json)
        {
            using (JsonDocument document = JsonDocument.Parse(json))
            {
                return ToObject(document.RootElement);
            }
        }

        private static object ToObject(JsonElement element)
        {
            switch (element.ValueKind)
            {
                case JsonValueKind.Object:
                    JsonObject table = new JsonObject();
                    foreach (JsonProperty property in element.EnumerateObject())
                    {
                        table[property.Name] = ToObject(property.Value);
                    }
                    return table;
                case JsonValueKind.Array:
                    // Arrays come back as a plain List<object>, while SimpleJson's own parser
                    // gives its JsonArray type, which derives from List<object>, so a check for
                    // JsonArray never matches here.
                    List<object> array = new List<object>();
                    foreach (JsonElement item in element.EnumerateArray())
                    {
                        array.Add(ToObject(item));
                    }
                    return array;
                case JsonValueKind.String:
                    return element.GetString();
                case JsonValueKind.Number:
                    long whole;
                    if (element.TryGetInt64(out whole))
                    {
                        return whole;
                    }
                    return double.Parse(element.GetRawText(), NumberStyles.Float, CultureInfo.InvariantCulture);
                case JsonValueKind.True:
                    return true;
                case JsonValueKind.False:
                    return false;
                default:
                    return null;
            }
        }
    }
}
