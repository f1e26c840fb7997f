/*
 * Keeps HttpRequestSettings entries in a list guarded by a reader-writer lock. Enqueue appends at
 * the end, Dequeue takes from the front, and PushFront inserts at the front so that entry is taken
 * next. Count takes the read lock, so readers can proceed together, while every change takes the
 * write lock.
 */
using App.Model;
using System;
using System.Collections.Generic;
using System.Threading;

namespace Core
{
    /// <summary>
    /// A FIFO thread safe queue of Uri's
    /// </summary>
    public class WorkQueue : QueueBase
    {
        private readonly List<HttpRequestSettings> items = new List<HttpRequestSettings>();
        /// <summary>
        /// With NoRecursion, a thread that holds this lock cannot enter it again, so no member may
        /// call another member of this queue while holding it.
        /// </summary>
        private readonly ReaderWriterLockSlim rwLock = new ReaderWriterLockSlim(LockRecursionPolicy.NoRecursion);

        /// <summary>
        /// Gets the number of Uri's currently in the queue
        /// </summary>
        public Int64 Count
        {
            get
            {
                rwLock.EnterReadLock();
                try
                {
                    return items.Count;
                }
                finally
                {
                    rwLock.ExitReadLock();
                }                   
            }
        }

        /// <summary>
        /// Explicit QueueBase implementation that forwards to the Count property.
        /// </summary>
        long QueueBase.Count() { return Count; }

        public HttpRequestSettings Dequeue()
        {
            rwLock.EnterWriteLock();
            try
            {
                if (items.Count == 0)
                {
                    // Returns null on an empty queue instead of throwing, so callers have to check
                    // the result.
                    return null;
                }
                else
                {
                    HttpRequestSettings uri = items[0];
                    // RemoveAt(0) shifts every remaining entry down one place.
                    items.RemoveAt(0);
                    return uri;
                }
            }
            finally
            {
                rwLock.ExitWriteLock();
            }
        }

        public void Enqueue(HttpRequestSettings uri)
        {
            rwLock.EnterWriteLock();
            try
            {
                items.Add(uri);
            }
            finally
            {
                rwLock.ExitWriteLock();
            }
        }

        public void PushFront(HttpRequestSettings uri)
        {
            rwLock.EnterWriteLock();
            try
            {
                // Places the entry ahead of every queued entry, so the next Dequeue returns it.
                items.Insert(0, uri);
            }
            finally
            {
                rwLock.ExitWriteLock();
            }
        }

        public void Clear()
        {
            rwLock.EnterWriteLock();
            try
            {
                items.Clear();
            }
            finally
            {
                rwLock.ExitWriteLock();
            }
        }        
    }
}
