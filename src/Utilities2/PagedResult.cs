using System.Collections.Generic;

namespace Utilities2
{
    /// <summary>
    /// One page of a query's rows, as DataStore's Page returns it.
    /// </summary>
    public class PagedResult<T>
    {
        private readonly long currentPage;
        private readonly long totalItems;
        private readonly List<T> items;

        public PagedResult(long currentPage, long totalItems, List<T> items)
        {
            this.currentPage = currentPage;
            this.totalItems = totalItems;
            this.items = items;
        }

        /// <summary>
        /// The page number, counting from 1.
        /// </summary>
        public long acvo()
        {
            return currentPage;
        }

        /// <summary>
        /// The number of rows the query gives over all pages.
        /// </summary>
        public long acvq()
        {
            return totalItems;
        }

        public List<T> acvs()
        {
            return items;
        }
    }
}
