using System;

namespace App.Xml
{
    /// <summary>
    /// 请求明细
    /// </summary>
    public class TimedEntry
    {
        /// <summary>
        /// The field initializer is always overwritten by the constructor.
        /// </summary>
        private DateTime ct = DateTime.Now;
        private long rt = 0L;

        /// <summary>
        /// 请求统计
        /// </summary>
        internal TimedEntry(DateTime ct, long rt)
        {
            this.ct = ct;
            this.rt = rt;
        }

        /// <summary>
        /// 请求时间
        /// </summary>
        public DateTime Timestamp { get { return ct; } }
        /// <summary>
        /// 请求耗时
        /// </summary>
        public long Value { get { return rt; } }
    }
}
