/*
 * Holds a closed interval of comparable values and answers inclusive membership and nesting
 * questions about it. The nesting checks first require both intervals to have min no greater than
 * max.
 */
using System;
using System.Runtime.ExceptionServices;
using App2;

namespace App.Xml
{
    public partial class Range2<T> where T : IComparable<T>
    {
        public T min { get; set; }
        public T max { get; set; }

        /// <summary>
        /// Leaves both bounds at default(T). For int that is [0,0], which IsValid accepts.
        /// </summary>
        public Range2()
        {

        }

        public Range2(T min, T max)
        {
            this.min = min;
            this.max = max;
        }

        public override string ToString()
        {
            return string.Format(ResourceStrings.akrf(), min, max);
        }

        /// <summary>
        /// 判断区间是否正确
        /// </summary>
        public bool IsValid()
        {
            var min = this.min;
            return min.CompareTo(max) <= 0;
        }

        /// <summary>
        /// 判断value是否在区间内（含两端）
        /// </summary>
        public bool IsBetween(T value)
        {
            return min.CompareTo(value) <= 0 && value.CompareTo(max) <= 0;
        }


        /// <summary>
        /// 判断当前区间是否在r内
        /// </summary>
        public bool IsWithin(Range2<T> r)
        {
            // Example: [3,4] checked against [2,5] gives true. A reversed [4,3] gives false even
            // though both of its ends lie inside [2,5].
            return IsValid() && r.IsValid() && r.IsBetween(min) && r.IsBetween(max);
        }

        /// <summary>
        /// 判断当前区间是否包含r
        /// </summary>
        public bool ContainsRange(Range2<T> r)
        {
            return IsValid() && r.IsValid() && IsBetween(r.min) && IsBetween(r.max);
        }
        /// <summary>
        /// 与区间下限比较
        /// </summary>
        public int CompareToMin(T value)
        {
            var lower = min;
            // The result is positive when value is below min, zero when equal and negative when
            // above. For min 3 and value 1 it is positive.
            return lower.CompareTo(value);
        }

    }
}
