using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace q
{
    public static class Queries
    {
        /// <summary>
        /// The value of the given node (passed as the enumerable of its children) converted to T.
        /// </summary>
        public static T abcz<T>(IEnumerable<ab.JsonNode> node)
        {
            return ((ab.JsonNode)node).token.Value<T>();
        }
    }
}
