using System;
using System.Collections.Generic;

namespace App.Model
{
    /// <summary>
    /// Counters of one crawl run. The counts are fields so that workers can change them with
    /// Interlocked.
    /// </summary>
    public class RequestStatistics
    {
        public DateTime StartTime;
        public DateTime EndTime;
        /// <summary>Responses whose handler threw.</summary>
        public long FailedCount;
        /// <summary>Responses handled.</summary>
        public long RequestCount;
        /// <summary>Requests queued.</summary>
        public long QueuedCount;
        /// <summary>New articles stored.</summary>
        public long NewArticleCount;
        /// <summary>Responses with a status other than 200.</summary>
        public long BadStatusCount;
        /// <summary>Responses that could not be stored.</summary>
        public long StoreFailedCount;

        private readonly Dictionary<string, long> values = new Dictionary<string, long>();

        /// <summary>
        /// Sets the named value.
        /// </summary>
        public void SetValue(string key, long value)
        {
            lock (values)
            {
                values[key] = value;
            }
        }

        /// <summary>
        /// Adds to the named counter.
        /// </summary>
        public void AddValue(string key, long count)
        {
            lock (values)
            {
                long value;
                values.TryGetValue(key, out value);
                values[key] = value + count;
            }
        }
    }
}
