using System.Net;

namespace Utilities2
{
    public static class Escaping
    {
        /// <summary>
        /// Turns HTML character references such as &amp;quot; back into the characters they stand
        /// for.
        /// </summary>
        public static string HtmlDecode(string c)
        {
            return WebUtility.HtmlDecode(c);
        }
    }
}
