namespace Articles
{
    /// <summary>
    /// How far back a crawl reads an account's article list.
    /// </summary>
    public enum CodeKind
    {
        Default,
        All,
        DateRange,
        Count,
        ByDate,
        /// <summary>The crawler's name for DateRange.</summary>
        文章地址时间范围 = DateRange,
        /// <summary>The crawler's name for Count.</summary>
        文章批量数量 = Count
    }
}
