// Stand-in for SimpleJSON's JSONNode (SimpleJSON): a parsed JSON value, read through System.Text.Json.
using System.Globalization;
using System.Text.Json;

namespace SimpleJSON
{
    public class JSONNode
    {
        JsonElement element;
        bool missing;

        public static JSONNode Parse(string aJSON)
        {
            JSONNode node = new JSONNode();
            node.element = JsonDocument.Parse(aJSON).RootElement.Clone();
            return node;
        }

        // A missing key gives a node whose string is null and whose numbers are 0
        public JSONNode this[string aKey]
        {
            get
            {
                JSONNode node = new JSONNode();
                JsonElement child;
                if (!missing && element.ValueKind == JsonValueKind.Object && element.TryGetProperty(aKey, out child))
                {
                    node.element = child;
                }
                else
                {
                    node.missing = true;
                }
                return node;
            }
        }

        public string Value
        {
            get
            {
                if (missing)
                {
                    return "";
                }
                switch (element.ValueKind)
                {
                    case JsonValueKind.String: return element.GetString();
                    // A number gives its text exactly as written in the JSON in this stub, whereas
                    // SimpleJSON stores it as a double and prints that value in the invariant
                    // culture; AsInt reads either form as the same number.
                    case JsonValueKind.Number: return element.GetRawText();
                    case JsonValueKind.True: return "true";
                    case JsonValueKind.False: return "false";
                }
                return "";
            }
        }

        public int AsInt
        {
            get
            {
                double d;
                if (double.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out d))
                {
                    return (int)d;
                }
                return 0;
            }
        }

        public bool AsBool
        {
            get
            {
                bool b;
                if (bool.TryParse(Value, out b))
                {
                    return b;
                }
                return !string.IsNullOrEmpty(Value);
            }
        }

        public static implicit operator string(JSONNode node)
        {
            if (node == null || node.missing)
            {
                return null;
            }
            return node.Value;
        }
    }
}
