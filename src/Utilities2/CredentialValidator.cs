using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;

namespace Utilities2
{
    /// <summary>
    /// Static string helpers. Most comparisons are ordinal and ignore case, and a failed lookup
    /// returns String.Empty rather than null.
    /// </summary>
    [PublicApi]
    public static class CredentialValidator
    {
        #region 格式化类
        [PublicApi]
        public static string FormatInvariant(string c, params object[] parameters)
        {
            // The invariant culture keeps output the same on every machine locale, so 1.5 always
            // formats as "1.5" and never as "1,5".
            return String.Format(CultureInfo.InvariantCulture, c, parameters);
        }

        #endregion
        [PublicApi]
        public static bool IsNullOrEmptyString(string c)
        {
            return string.IsNullOrEmpty(c);
        }
        [PublicApi]
        public static string SubstringBetween(string c, string m, string p, StringComparison t)
        {
            // The search for the end marker starts after the whole start marker, so the two
            // markers never overlap. For c="a[b]c", m="[", p="]": v=1, w=3, x=2, and the result is
            // "b".
            int v = c.IndexOf(m, t);
            if (v > -1)
            {
                int w = c.IndexOf(p, v + m.Length, t);
                if (w > -1)
                {
                    int x = v + m.Length;
                    return c.Substring(x, w - x);
                }
            }
            // A missing marker and two adjacent markers both give String.Empty, so callers cannot
            // tell the two cases apart.
            return String.Empty;
        }
        ///<summary>
        /// 获取指定子字符串中间的值,默认忽略大小写。
        ///</summary>
        [PublicApi]
        public static string SubstringBetween(string c, string m, string p)
        {
            // Defaults to ordinal, case-insensitive matching.
            return CredentialValidator.SubstringBetween(c, m, p, StringComparison.OrdinalIgnoreCase);
        }
        ///<summary>
        /// 匹配字符串，并返回匹配值。
        ///</summary>
        [PublicApi]
        public static string FirstMatch(string c, string m)
        {
            // No RegexOptions are passed, so matching is case-sensitive, and only the first match
            // counts.
            Match p = Regex.Match(c, m);
            if (p.Success)
            {
                return p.Value;
            }
            return String.Empty;
        }
        ///<summary>
        /// 使用正则表达式匹配字符串，并返回指定的组的匹配值
        ///</summary>
        [PublicApi]
        public static string MatchGroup(string c, string m, string p)
        {
            Match t = Regex.Match(c, m);
            if (t.Success)
            {
                // An unknown group name yields an unsuccessful group whose Value is empty, so this
                // returns String.Empty instead of throwing.
                return t.Groups[p].Value;
            }
            return String.Empty;
        }
        ///<summary>
        /// 使用正则表达式匹配字符串，并返回指定的组的匹配值
        ///</summary>
        [PublicApi]
        public static string MatchGroup(string c, string m, string p, RegexOptions t)
        {
            Match v = Regex.Match(c, m, t);
            if (v.Success)
            {
                return v.Groups[p].Value;
            }
            return String.Empty;
        }

        ///<summary>
        /// 使用正则表达式匹配字符串，并返回指定的组的匹配值
        ///</summary>
        [PublicApi]
        public static string MatchGroupByIndex(string c, string m, int p)
        {
            Match t = Regex.Match(c, m);
            if (t.Success)
            {
                // An out-of-range index also yields an empty group value rather than an exception.
                return t.Groups[p].Value;
            }
            return String.Empty;
        }
        ///<summary>
        /// 使用正则表达式匹配字符串，并返回指定的组的匹配值
        ///</summary>
        [PublicApi]
        public static List<string> MatchAllGroups(string c, string m, string p)
        {
            // Every match adds one entry, even when the group did not take part in it. The list
            // length therefore always equals the match count.
            MatchCollection by = Regex.Matches(c, m);
            var t = new List<string>();
            foreach (Match x in by)
            {
                t.Add(x.Groups[p].Value);
            }
            return t;
        }
        ///<summary>
        /// 使用正则表达式匹配字符串，并返回指定的组的匹配值
        ///</summary>
        [PublicApi]
        public static List<string> MatchAllGroups(string c, string m, string p, RegexOptions t)
        {
            MatchCollection cb = Regex.Matches(c, m, t);
            var v = new List<string>();
            foreach (Match @as in cb)
            {
                v.Add(@as.Groups[p].Value);
            }
            return v;
        }
        ///<summary>
        /// 使用正则表达式匹配字符串，并返回指定的组的匹配值
        ///</summary>
        [PublicApi]
        public static List<string> MatchAllGroupsByIndex(string c, string m, int p)
        {
            MatchCollection by = Regex.Matches(c, m);
            var t = new List<string>();
            foreach (Match x in by)
            {
                t.Add(x.Groups[p].Value);
            }
            return t;
        }
        ///<summary>
        /// 判断是否包含匹配值。
        ///</summary>
        [PublicApi]
        public static bool ContainsIgnoreCase(string c, string m)
        {
            // An empty m always gives true, because IndexOf of an empty string returns 0.
            return c.IndexOf(m, StringComparison.OrdinalIgnoreCase) > -1;
        }
        ///<summary>
        /// 判断字符串是否相等。
        ///</summary>
        [PublicApi]
        public static bool EqualsIgnoreCase(string c, string m)
        {
            return string.Equals(c, m, StringComparison.OrdinalIgnoreCase);
        }

        ///<summary>
        /// 判断是否以指定字符串开始。
        ///</summary>
        [PublicApi]
        public static bool StartsWithIgnoreCase(string c, string m)
        {
            return c.StartsWith(m, StringComparison.OrdinalIgnoreCase);
        }
        ///<summary>
        /// 判断是否以指定字符串列表的任一元素开始。
        ///</summary>
        [PublicApi]
        public static bool StartsWithAny(string c, params string[] toMatch)
        {
            // Stops at the first prefix that matches. An empty array gives false, and an empty
            // prefix matches any string.
            for (int m = 0; m < toMatch.Length; m++)
            {
                if (c.StartsWith(toMatch[m], StringComparison.OrdinalIgnoreCase))
                {
                    return true;
                }
            }
            return false;
        }
        ///<summary>
        /// 判断是否以指定字符串列表的任一元素结束。
        ///</summary>
        [PublicApi]
        public static bool EndsWithAny(string c, params string[] toMatch)
        {
            for (int m = 0; m < toMatch.Length; m++)
            {
                if (c.EndsWith(toMatch[m], StringComparison.OrdinalIgnoreCase))
                {
                    return true;
                }
            }
            return false;
        }
        ///<summary>
        /// 判断是否以指定字符串结束。
        ///</summary>
        [PublicApi]
        public static bool EndsWithIgnoreCase(string c, string m)
        {
            return c.EndsWith(m, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// A null string counts as length 0.
        /// </summary>
        [PublicApi]
        internal static int SafeLength(string c)
        {
            if (string.IsNullOrEmpty(c))
            {
                return 0;
            }
            return c.Length;
        }
        ///<summary>
        /// 获取字符串左边指定长度的字符串。若超出长度则返回原始字符串。
        ///</summary>
        [PublicApi]
        public static string Left(string c, int m)
        {
            // Null or empty input gives String.Empty. Any m at or above the length returns c
            // unchanged. m must not be negative.
            if (string.IsNullOrEmpty(c))
            {
                return string.Empty;
            }
            if (m >= c.Length)
            {
                return c;
            }
            return c.Substring(0, m);
        }

        ///<summary>
        /// 获取字符串左边指定长度的字符串。若超出长度则返回原始字符串。
        ///</summary>
        [PublicApi]
        public static string TruncateEnd(string c, int m)
        {
            if (string.IsNullOrEmpty(c))
            {
                return string.Empty;
            }
            if (m >= c.Length)
            {
                return c;
            }
            // Keeps m-1 characters and adds "...", so the result has m+2 characters. "abcdef" with
            // m=4 gives "abc...". m must be at least 1.
            return c.Substring(0, m - 1) + "...";
        }
        ///<summary>
        /// 获取字符串右边指定长度的字符串。若超出长度则返回原始字符串。
        ///</summary>
        [PublicApi]
        public static string TruncateStart(string c, int m)
        {
            if (string.IsNullOrEmpty(c))
            {
                return string.Empty;
            }
            if (m >= c.Length)
            {
                return c;
            }
            // Keeps the last m+1 characters. "abcdef" with m=4 gives "...bcdef". The earlier check
            // ensures m is below the length.
            return "..." + c.Substring(c.Length - m - 1);
        }
        ///<summary>
        /// 获取第一个匹配的指定字符串之前子串。若没有匹配则获取原始字符串。
        ///</summary>
        [PublicApi]
        public static string SubstringBefore(string c, string m)
        {
            if (c == null)
            {
                return string.Empty;
            }
            if (m == null)
            {
                return c;
            }
            // The string overload of IndexOf uses the current culture, while the char overloads
            // below compare ordinally. When m is not found, the whole string is returned, not an
            // empty one.
            int p = c.IndexOf(m);
            if (p < 0)
            {
                return c;
            }
            return c.Substring(0, p);
        }
        ///<summary>
        /// 获取第一个匹配的指定字符串之前子串。若没有匹配则获取原始字符串。
        ///</summary>
        [PublicApi]
        public static string SubstringBeforeChar(string c, char m)
        {
            if (c == null)
            {
                return string.Empty;
            }
            int p = c.IndexOf(m);
            if (p < 0)
            {
                return c;
            }
            return c.Substring(0, p);
        }
        ///<summary>
        /// 获取最后一个匹配的指定字符串之前子串。若没有匹配则获取原始字符串。
        ///</summary>
        [PublicApi]
        public static string SubstringBeforeLast(string c, string m)
        {
            if (c == null)
            {
                return string.Empty;
            }
            if (m == null)
            {
                return c;
            }
            // Splits at the last occurrence. "a/b/c" with "/" gives "a/b".
            int p = c.LastIndexOf(m);
            if (p < 0)
            {
                return c;
            }
            return c.Substring(0, p);
        }
        ///<summary>
        /// 获取最后一个匹配的指定字符串之前子串。若没有匹配则获取原始字符串。
        ///</summary>
        [PublicApi]
        public static string SubstringBeforeLastChar(string c, char m)
        {
            if (c == null)
            {
                return string.Empty;
            }
            int p = c.LastIndexOf(m);
            if (p < 0)
            {
                return c;
            }
            return c.Substring(0, p);
        }
        ///<summary>
        /// 获取固定长度的子串。
        ///</summary>
        [PublicApi]
        public static string Left2(string c, int m)
        {
            return Left(c, m);
        }
        ///<summary>
        /// 获取第一个匹配的单个字符之后子串。若没有匹配则获取原始字符串。
        ///</summary>
        [PublicApi]
        public static string SubstringAfterChar(string c, char m)
        {
            if (c == null)
            {
                return string.Empty;
            }
            int p = c.IndexOf(m);
            if (p < 0)
            {
                return c;
            }
            return c.Substring(p + 1);
        }
        ///<summary>
        /// 获取第一个匹配的字符串之后子串。若没有匹配则获取原始字符串。
        ///</summary>
        [PublicApi]
        public static string SubstringAfter(string c, string m)
        {
            if (c == null)
            {
                return string.Empty;
            }
            if (m == null)
            {
                return c;
            }
            int p = c.IndexOf(m);
            if (p < 0)
            {
                return c;
            }
            // Skips past the separator itself. "a=b=c" with "=" gives "b=c".
            return c.Substring(p + m.Length);
        }

        ///<summary>
        /// 获取从第一个匹配的字符串开始的子串。若没有匹配则获取原始字符串。
        ///</summary>
        [PublicApi]
        public static string SubstringFrom(string c, string m)
        {
            if (c == null)
            {
                return string.Empty;
            }
            if (m == null)
            {
                return c;
            }
            int p = c.IndexOf(m);
            if (p < 0)
            {
                return c;
            }
            // Unlike SubstringAfter, the result keeps the separator. "a=b=c" with "=" gives
            // "=b=c".
            return c.Substring(p);
        }
        ///<summary>
        /// 获取最后一个匹配的单个字符之后子串。若没有匹配则获取原始字符串。
        ///</summary>
        [PublicApi]
        public static string SubstringAfterLastChar(string c, char m)
        {
            if (c == null)
            {
                return string.Empty;
            }
            int p = c.LastIndexOf(m);
            if (p < 0)
            {
                return c;
            }
            return c.Substring(p + 1);
        }
        ///<summary>
        /// 获取最后一个匹配的字符串之后子串。若没有匹配则获取原始字符串。
        ///</summary>
        [PublicApi]
        public static string SubstringAfterLast(string c, string m)
        {
            if (c == null)
            {
                return string.Empty;
            }
            if (m == null)
            {
                return c;
            }
            int p = c.LastIndexOf(m);
            if (p < 0)
            {
                return c;
            }
            // "a=b=c" with "=" gives "c".
            return c.Substring(p + m.Length);
        }


        ///<summary>
        /// 如果字符串太长，对字符串进行截短。
        ///</summary>
        [PublicApi]
        public static string Left3(string c, int m)
        {
            // c must not be null. Unlike Left, this reads c.Length directly.
            if (c.Length <= m)
            {
                return c;
            }
            return c.Substring(0, m);
        }
        ///<summary>
        /// 数字字符串转换为单精度浮点数。
        ///</summary>
        ///<param name="c">数字字符串</param>
        [PublicApi]
        public static float ParseFloat(string c)
        {
            if (IsNullOrEmptyString(c))
            {
                return 0;
            }
            float m = 0;
            // TryParse uses the current culture, so the decimal separator depends on the machine
            // locale. A failed parse leaves 0, so "abc" and "0" give the same result.
            float.TryParse(c, out m);
            return m;
        }
        ///<summary>
        /// 数字字符串转换为int值。
        ///</summary>
        ///<param name="c">数字字符串</param>
        [PublicApi]
        public static int ParseInt(string c)
        {
            if (IsNullOrEmptyString(c))
            {
                return 0;
            }
            int m = 0;
            int.TryParse(c, out m);
            return m;
        }
        ///<summary>
        /// 数字字符串转换为uint值。
        ///</summary>
        ///<param name="c">数字字符串</param>
        [PublicApi]
        public static uint ParseUInt(string c)
        {
            if (IsNullOrEmptyString(c))
            {
                return 0;
            }
            uint m = 0;
            // Negative text such as "-1" fails to parse and yields 0.
            uint.TryParse(c, out m);
            return m;
        }
        ///<summary>
        /// 数字字符串转换为ulong值。
        ///</summary>
        ///<param name="c">数字字符串</param>
        [PublicApi]
        public static ulong ParseULong(string c)
        {
            if (IsNullOrEmptyString(c))
            {
                return 0;
            }
            ulong m = 0;
            ulong.TryParse(c, out m);
            return m;
        }
        ///<summary>
        /// 数字字符串转换为long值。
        ///</summary>
        ///<param name="c">数字字符串</param>
        [PublicApi]
        public static long ParseLong(string c)
        {
            if (IsNullOrEmptyString(c))
            {
                return 0;
            }
            long m = 0;
            long.TryParse(c, out m);
            return m;
        }
        ///<summary>
        /// 日期字符串转换为DateTime值。
        ///</summary>
        ///<param name="c">日期字符串</param>
        [PublicApi]
        public static DateTime ParseDateTime(string c)
        {
            if (IsNullOrEmptyString(c))
            {
                return DateTime.MinValue;
            }
            DateTime m = DateTime.MinValue;
            // A failed parse leaves DateTime.MinValue, the same value returned for empty input.
            DateTime.TryParse(c, out m);
            return m;
        }
        ///<summary>
        /// 日期字符串转换为DateTime值。
        ///</summary>
        [PublicApi]
        public static DateTime ParseDateTimeOr(string c, DateTime m)
        {
            // Null or empty input returns the caller's default m.
            if (IsNullOrEmptyString(c))
            {
                return m;
            }
            DateTime p = m;
            if (!DateTime.TryParse(c, out p))
            {
                return m;
            }
            return p;
        }

        #region Other names the callers use for the helpers above
        public static bool IsBlank(string c)
        {
            return IsNullOrEmptyString(c);
        }
        public static bool IsEmpty(string c)
        {
            return IsNullOrEmptyString(c);
        }
        public static bool adau(string c)
        {
            return IsNullOrEmptyString(c);
        }
        public static string adau(string c, string m, string p)
        {
            return SubstringBetween(c, m, p);
        }
        public static string adau(string c, object[] parameters)
        {
            return FormatInvariant(c, parameters);
        }
        public static string adau(string c, string m, int p)
        {
            return MatchGroupByIndex(c, m, p);
        }
        public static bool adav(string c, string m)
        {
            return ContainsIgnoreCase(c, m);
        }
        public static bool Includes(string c, string m)
        {
            return ContainsIgnoreCase(c, m);
        }
        public static List<string> adav(string c, string m, int p)
        {
            return MatchAllGroupsByIndex(c, m, p);
        }
        public static string adaw(string c, char m)
        {
            return SubstringAfterChar(c, m);
        }
        public static int adax(string c)
        {
            return ParseInt(c);
        }
        public static int ToInt(string c)
        {
            return ParseInt(c);
        }
        public static long adba(string c)
        {
            return ParseLong(c);
        }
        #endregion
    }
}
