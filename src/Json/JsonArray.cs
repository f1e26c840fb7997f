using Newtonsoft.Json.Linq;

namespace Login
{
    /// <summary>
    /// A JSON array; enumerating it gives its items in order.
    /// </summary>
    public class JsonArray : ab.JsonNode
    {
        internal JsonArray(JArray token)
            : base(token)
        {
        }
    }
}
