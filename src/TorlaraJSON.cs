using Newtonsoft.Json.Linq;

namespace TorlaraJSON
{
    public static class JSON
    {
        public static JSONNode Parse(string json)
        {
            return JSONNode.Wrap(JToken.Parse(json));
        }
    }

    // A node of a parsed JSON document; a missing key or index reads as null.
    public class JSONNode
    {
        private readonly JToken token;

        private JSONNode(JToken token)
        {
            this.token = token;
        }

        internal static JSONNode Wrap(JToken token)
        {
            return token == null || token.Type == JTokenType.Null ? null : new JSONNode(token);
        }

        public JSONNode this[string key]
        {
            get { return Wrap(token is JObject o ? o[key] : null); }
        }

        public JSONNode this[int index]
        {
            get { return Wrap(token is JArray a && index >= 0 && index < a.Count ? a[index] : null); }
        }

        public static implicit operator string(JSONNode node)
        {
            return node is null ? null : node.token.ToString();
        }
    }
}
