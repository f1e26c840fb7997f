using Newtonsoft.Json.Linq;

namespace Login
{
    /// <summary>
    /// A JSON object; abfo parses one from its text.
    /// </summary>
    public class JsonObject : ab.JsonNode
    {
        internal JsonObject(JObject token)
            : base(token)
        {
        }

        public static JsonObject abfo(string json)
        {
            return new JsonObject(JObject.Parse(json));
        }
    }
}
