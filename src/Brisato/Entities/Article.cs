using System;

namespace Brisato.Entities
{
    /// <summary>
    /// One article of an account's list, with the counts read for it; a row of the Article table.
    /// </summary>
    public class Article
    {
        public int id { get; set; }
        public string biz { get; set; }
        public string account { get; set; }
        public long messageId { get; set; }
        public int idx { get; set; }
        public string title { get; set; }
        public string summary { get; set; }
        public string content_url { get; set; }
        public string source_url { get; set; }
        public string cover { get; set; }
        public string author { get; set; }
        public string copyright_stat { get; set; }
        public DateTime publicTime { get; set; }
        public DateTime insertTime { get; set; }
        public string location { get; set; }
        public string comment_id { get; set; }
        public int read_num { get; set; }
        public int like_num { get; set; }
        public int old_like_num { get; set; }
        public int share_num { get; set; }
        public int comment_num { get; set; }
        public int collect_num { get; set; }
        public int reward_num { get; set; }
        public bool content_crawled { get; set; }
        public bool read_crawled { get; set; }

        /// <summary>
        /// Tells the articles of one message apart: "messageId-idx". Not a column.
        /// </summary>
        public string Key
        {
            get { return messageId.ToString() + "-" + idx.ToString(); }
        }
    }
}
