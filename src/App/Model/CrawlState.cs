namespace App.Model
{
    /// <summary>
    /// The log a crawl job writes to (Core.ConsoleLogger, Core.CrawlLogger).
    /// </summary>
    public interface CrawlState
    {
        void Debug(string message, params object[] parameters);

        void Warn(string message, params object[] parameters);

        void Fault(string message, params object[] parameters);
    }
}
