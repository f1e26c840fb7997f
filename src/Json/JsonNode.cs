using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace ab
{
    /// <summary>
    /// A parsed JSON value (parsed by Newtonsoft.Json): its children by name or position, and its
    /// text through ToString (a string value's own text, any other value's JSON). A missing name
    /// gives null.
    /// </summary>
    public class JsonNode : IEnumerable<JsonNode>
    {
        internal readonly JToken token;

        internal JsonNode(JToken token)
        {
            this.token = token;
        }

        internal static JsonNode Wrap(JToken token)
        {
            if (token == null)
            {
                return null;
            }
            if (token is JObject item)
            {
                return new Login.JsonObject(item);
            }
            if (token is JArray list)
            {
                return new Login.JsonArray(list);
            }
            return new JsonNode(token);
        }

        public JsonNode this[string name]
        {
            get
            {
                return Wrap(token[name]);
            }
            set
            {
                token[name] = value?.token;
            }
        }

        public JsonNode this[int index]
        {
            get
            {
                return Wrap(token[index]);
            }
        }

        public override string ToString()
        {
            return token.ToString();
        }

        public IEnumerator<JsonNode> GetEnumerator()
        {
            foreach (JToken child in token.Children())
            {
                yield return Wrap(child);
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
