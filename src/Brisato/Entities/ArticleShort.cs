namespace Brisato.Entities
{
    /// <summary>
    /// The columns of an Article row that tell whether its body and counts were fetched.
    /// </summary>
    public class ArticleShort
    {
        public int id { get; set; }
        public string account { get; set; }
        public string biz { get; set; }
        public long messageId { get; set; }
        public int idx { get; set; }
        public bool content_crawled { get; set; }
        public bool read_crawled { get; set; }
    }
}
