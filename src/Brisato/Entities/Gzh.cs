using System;

namespace Brisato.Entities
{
    /// <summary>
    /// An official account (公众号) as stored in the Gzh table, with its counts.
    /// </summary>
    public class Gzh
    {
        public int id { get; set; }
        public string biz { get; set; }
        public string account { get; set; }
        public string logo { get; set; }
        public int article_num { get; set; }
        public int cont_num { get; set; }
        public int top_article_num { get; set; }
        public int read_num { get; set; }
        public DateTime lastUpdate { get; set; }
    }
}
