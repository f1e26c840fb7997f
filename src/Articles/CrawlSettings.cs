using System;

namespace Articles
{
    /// <summary>
    /// One crawl job of one account: which parts to fetch and how far back.
    /// </summary>
    public class CrawlSettings
    {
        /// <summary>
        /// The account's name.
        /// </summary>
        public string OutputPath { get; set; }

        /// <summary>
        /// Fetch the article list.
        /// </summary>
        public bool ShowVideos { get; set; }

        /// <summary>
        /// Fetch the article bodies.
        /// </summary>
        public bool ShowAudio { get; set; }

        /// <summary>
        /// Fetch the read counts.
        /// </summary>
        public bool ShowLinks { get; set; }

        public bool ShowImages { get; set; }

        public CodeKind Filter { get; set; }

        public DateTime StartDate { get; set; }

        public DateTime EndDate { get; set; }

        /// <summary>
        /// How many articles a Count crawl reads.
        /// </summary>
        public int BatchSize { get; set; }

        /// <summary>
        /// The offset of the first list page.
        /// </summary>
        public int RetryCount { get; set; }
    }

    /// <summary>
    /// The method forms in which the import page and the account grid set CrawlSettings.
    /// </summary>
    public static class CrawlSettingsForms
    {
        public static void ShowVideos(this CrawlSettings settings, bool value) { settings.ShowVideos = value; }
        public static void ShowAudio(this CrawlSettings settings, bool value) { settings.ShowAudio = value; }
        public static void ShowLinks(this CrawlSettings settings, bool value) { settings.ShowLinks = value; }
        public static void ShowImages(this CrawlSettings settings, bool value) { settings.ShowImages = value; }
        public static void Filter(this CrawlSettings settings, CodeKind value) { settings.Filter = value; }
        public static void BatchSize(this CrawlSettings settings, int value) { settings.BatchSize = value; }
    }
}
