namespace App.Model
{
    /// <summary>
    /// The request queue a crawl job draws from (Core.WorkQueue).
    /// </summary>
    public interface QueueBase
    {
        long Count();

        void Enqueue(HttpRequestSettings item);

        HttpRequestSettings Dequeue();

        void PushFront(HttpRequestSettings item);

        void Clear();
    }
}
