// Stand-ins for the JSON helpers the scripts use: SimpleJSON (JSON.Parse, JSONNode, JSONArray), a
// small replacement handing on to System.Text.Json, and MiniJSON, of which only the namespace is
// named (nothing in it is called).
using System.Text.Json;

namespace SimpleJSON
{
    /// <summary>
    /// A parsed value; a key or index that is not there gives an empty node whose text is "".
    /// </summary>
    public class JSONNode
    {
        internal JsonElement element;

        internal static JSONNode Wrap(JsonElement element)
        {
            return element.ValueKind == JsonValueKind.Array ? new JSONArray { element = element } : new JSONNode { element = element };
        }

        public JSONNode this[string key]
        {
            get { return element.ValueKind == JsonValueKind.Object && element.TryGetProperty(key, out JsonElement value) ? Wrap(value) : new JSONNode(); }
        }

        public JSONNode this[int index]
        {
            get { return element.ValueKind == JsonValueKind.Array && index < element.GetArrayLength() ? Wrap(element[index]) : new JSONNode(); }
        }

        public string Value
        {
            get
            {
                switch (element.ValueKind)
                {
                    case JsonValueKind.String:
                        return element.GetString();
                    case JsonValueKind.Number:
                    case JsonValueKind.True:
                    case JsonValueKind.False:
                        return element.GetRawText();
                    default:
                        return string.Empty;
                }
            }
        }

        public int AsInt
        {
            get
            {
                double.TryParse(Value, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out double number);
                return (int)number;
            }
        }

        public static implicit operator string(JSONNode node)
        {
            return node == null ? null : node.Value;
        }
    }

    public class JSONArray : JSONNode
    {
        public int Count
        {
            get { return element.GetArrayLength(); }
        }
    }

    public static class JSON
    {
        public static JSONNode Parse(string json)
        {
            return JSONNode.Wrap(JsonDocument.Parse(json).RootElement);
        }
    }
}

namespace MiniJSON
{
    // A namespace reaches another assembly only through a type in it: without this one,
    // `using MiniJSON;` in the scripts does not build.
    public static class Json
    {
    }
}
