/*
 * Keeps timestamped values from the last statTime seconds and turns them into a per-minute rate.
 * Record stamps a value with the current time and appends it. Every read and every write prunes
 * expired entries first, all under one lock. Each prune also raises the stored peak when the
 * current rate exceeds it.
 */
using System;
using System.Collections.Generic;

namespace App.Xml
{
    /// <summary>
    /// 队列
    /// </summary>
    public class RateWindow : List<TimedEntry>
    {
        private object lockobj = new object();
        private int statTime = 0;
        /// <summary>
        /// Highest rate seen at any prune. It only rises and is never reset.
        /// </summary>
        private int callTime = 0;

        /// <summary>
        /// 队列
        /// </summary>
        /// <param name="statTime">统计时间（秒）</param>
        public RateWindow(int statTime)
        {
            this.statTime = statTime;
        }

        /// <summary>
        /// 统计时间内每分钟的累计值
        /// </summary>
        public int CurrentRate { get { lock (lockobj) { _RemoveOld(); return _GetTotal(); } } }
        /// <summary>
        /// 统计时间内每分钟累计值的峰值
        /// </summary>
        public int PeakRate { get { lock (lockobj) { _RemoveOld(); return callTime; } } }

        /// <summary>
        /// 添加访问记录
        /// </summary>
        /// <param name="Time"></param>
        public void Record(long Time)
        {
            var d = DateTime.Now;
            var m = new TimedEntry(d, Time);

            lock (lockobj)
            {
                Add(m);
                _RemoveOld();
            }
        }

        /// <summary>
        /// 移除旧记录，更新一次记录
        /// </summary>
        private void _RemoveOld()
        {
            var nowDate = DateTime.Now;
            var statDate = nowDate.AddSeconds(-statTime);

            // Entries are appended in time order, so expired ones sit at the front. Removing index
            // 0 and stepping i back rechecks the new front. With statTime 60, any entry older than
            // 60 seconds is dropped.
            for (int i = 0; i < Count; i++)
            {
                var o = this[i];
                if (o.Timestamp < statDate)
                {
                    RemoveAt(0);
                    i--;
                }
            }
            {
                var v = _GetTotal();
                if (v > callTime)
                {
                    callTime = v;
                }
            }
        }

        private int _GetTotal()
        {
            if (Count == 0)
                return 0;
            var ts1 = DateTime.Now - this[0].Timestamp;
            // Whole minutes of the span, hours and days included, plus the seconds component.
            // For 2 min 30 s this gives 2.5.
            var minutes = (decimal)((long)ts1.TotalMinutes + ((decimal)ts1.Seconds / 60));
            // Spans under one second give zero here, because the seconds component ignores
            // milliseconds. So a single entry that was just recorded yields a rate of 0.
            if (minutes == 0)
                return 0;
            long time = 0;
            foreach (TimedEntry m in this)
            {
                time += m.Value;
            }
            var sint = (decimal)time;
            var stime = sint;
            decimal result = stime / minutes;
            // Rounds up: a total of 6 over 2.5 minutes is 2.4 and becomes 3. Convert.ToInt32
            // throws OverflowException for a result beyond the int range.
            var total = Math.Ceiling(result);
            return Convert.ToInt32(total);
        }

    }
}
