// Stand-in for JsonFx 1.x's JsonReader (not served on NuGet; the served 2.x has another API):
// objects come as Dictionary<string, object>, arrays as object[]. The parsing is handed on to
// System.Text.Json.
using System.Collections.Generic;
using System.Text.Json;

namespace JsonFx.Json
{
    public class JsonReader
    {
        private readonly string input;

        public JsonReader(string input) { this.input = input; }

        public object Deserialize()
        {
            using (JsonDocument doc = JsonDocument.Parse(input))
                return Convert(doc.RootElement);
        }

        private static object Convert(JsonElement e)
        {
            switch (e.ValueKind)
            {
                case JsonValueKind.Object:
                    Dictionary<string, object> obj = new Dictionary<string, object>();
                    foreach (JsonProperty p in e.EnumerateObject())
                        obj[p.Name] = Convert(p.Value);
                    return obj;
                case JsonValueKind.Array:
                    List<object> list = new List<object>();
                    foreach (JsonElement item in e.EnumerateArray())
                        list.Add(Convert(item));
                    return list.ToArray();
                case JsonValueKind.String:
                    return e.GetString();
                case JsonValueKind.Number:
                    int i;
                    return e.TryGetInt32(out i) ? (object)i : e.GetDouble();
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
