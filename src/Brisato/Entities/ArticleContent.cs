using System;

namespace Brisato.Entities
{
    /// <summary>
    /// An article's body, kept in the second database file; id is the Article row's id.
    /// </summary>
    public class ArticleContent
    {
        public int id { get; set; }
        public string biz { get; set; }
        public string account { get; set; }
        public string title { get; set; }
        public string content { get; set; }
        public string content_url { get; set; }
        public DateTime publicTime { get; set; }
        public DateTime insertTime { get; set; }
    }
}
