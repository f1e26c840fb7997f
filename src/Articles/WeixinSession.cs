using System.Collections.Generic;
using App.Model;

namespace Articles
{
    /// <summary>
    /// The session of an account's history page, as the WeChat client requested it: the query of
    /// its URL, its wap_sid2 cookie, and the account name and appmsg_token the page gave.
    /// </summary>
    public class WeixinSession
    {
        private readonly Dictionary<string, string> query;

        /// <summary>
        /// Reads the query of the history page's URL (…/mp/profile_ext?__biz=…&amp;uin=…&amp;key=…&amp;pass_ticket=…).
        /// </summary>
        public WeixinSession(string url)
        {
            string address = url.Split('#')[0];
            int start = address.IndexOf('?');
            query = ConfigReader.ParseQueryString(start < 0 ? string.Empty : address.Substring(start + 1));
            pass_ticket = GetQuery("pass_ticket");
        }

        public string wap_sid2 { get; set; }

        /// <summary>
        /// The account's name.
        /// </summary>
        public string gzh { get; set; }

        public string appmsg_token { get; set; }

        public string pass_ticket { get; set; }

        /// <summary>
        /// The query value as written in the URL; empty when the URL has none.
        /// </summary>
        public string GetQuery(string name)
        {
            string value;
            return query.TryGetValue(name, out value) ? value : string.Empty;
        }
    }
}
