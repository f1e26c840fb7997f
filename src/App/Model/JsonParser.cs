using System.Globalization;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace App.Model
{
    /// <summary>
    /// Reads JSON text (with Newtonsoft.Json) into JsonNode trees.
    /// </summary>
    public static class JsonParser
    {
        /// <summary>
        /// Reads the first JSON value of the text; what follows it is ignored. Text that holds no
        /// value throws JsonReaderException.
        /// </summary>
        public static JsonNode Parse(string text)
        {
            using (JsonTextReader reader = new JsonTextReader(new StringReader(text)))
            {
                reader.DateParseHandling = DateParseHandling.None;
                return ToNode(JToken.ReadFrom(reader));
            }
        }

        private static JsonNode ToNode(JToken token)
        {
            JObject map = token as JObject;
            if (map != null)
            {
                ArrayNode node = new ArrayNode();
                foreach (JProperty property in map.Properties())
                {
                    node.AddNamedChild(property.Name, ToNode(property.Value));
                }
                return node;
            }
            JArray list = token as JArray;
            if (list != null)
            {
                ObjectNode node = new ObjectNode();
                foreach (JToken item in list)
                {
                    node.AddChild(ToNode(item));
                }
                return node;
            }
            if (token.Type == JTokenType.String)
            {
                return new ValueNode((string)token);
            }
            return ValueNode.Literal(token.ToString(Formatting.None));
        }
    }
}
