using System;
using System.Collections.Generic;
using System.Threading;
using System.Runtime.CompilerServices;
using App.Model;

namespace Core
{
    /// <summary>
    /// Thread safe collection of Uri's that are currently being parsed or have been parsed
    /// </summary>
    public class StringSet : SetBase
    {
        private readonly HashSet<string> items = new HashSet<string>();
        /// <summary>
        /// Recursion is allowed, so a subclass can take RwLock again while already holding it.
        /// </summary>
        protected readonly ReaderWriterLockSlim RwLock = new ReaderWriterLockSlim(LockRecursionPolicy.SupportsRecursion);

        /// <returns>true if the uri is added to the collection, false if it already exists</returns>
        public bool Add(string uri)
        {
            // Add returns false for a duplicate. The default HashSet comparer is ordinal and
            // case-sensitive, so addresses that differ only in case are both kept.
            RwLock.EnterWriteLock();

            try
            {
                return items.Add(uri);
            }
            finally
            {
                RwLock.ExitWriteLock();
            }
        }


        public Int64 Count
        {
            get
            {
                RwLock.EnterReadLock();

                try
                {
                    return items.Count;
                }
                finally
                {
                    RwLock.ExitReadLock();
                }
            }
        }
    }
}
