/*
 * Rewrites text through fixed pairs of cached regex replacements. Sanitize and SanitizeTruncated
 * share one pair, and Normalize uses another. Each pair runs in order, so the second pattern sees
 * the output of the first. Every key must already exist in RegexCache, otherwise the lookup throws
 * KeyNotFoundException.
 */
using System;
using System.Xml;
using System.Security.Cryptography;

using System.Windows.Forms;
using System.Net.Sockets;
using System.Xml.XPath;
using System.IO.Compression;
using System.Net.NetworkInformation;
using System.Web;
using System.Security.Authentication;
using App2;

namespace App.Xml
{
    public class TextSanitizer
    {
        /// <summary>
        /// 内部计算字符串，用于显示
        /// </summary>
        public static string Sanitize(string s)
        {
            string result;

            s = RegexCache.Regexes[ResourceStrings.akrt()].Replace(s, ResourceStrings.afav());
            result = RegexCache.Regexes[ResourceStrings.afkc()].Replace(s, ResourceStrings.akuj());

            return result;
        }
        /// <summary>
        /// 内部计算字符串，用于显示
        /// </summary>
        /// <param name="maxLength">最大显示长度</param>
        public static string SanitizeTruncated(string s, int maxLength)
        {
            var r = s;
            // The text is cut before the replacements run, so the result can be longer or shorter
            // than maxLength. A negative maxLength makes Substring throw
            // ArgumentOutOfRangeException.
            if (r.Length > maxLength)
                r = r.Substring(0, maxLength);

            r = RegexCache.Regexes[ResourceStrings.akrt()].Replace(r, ResourceStrings.afav());
            r = RegexCache.Regexes[ResourceStrings.afkc()].Replace(r, ResourceStrings.akuj());

            return r;
        }

        /// <summary>
        /// 内部计算字符串，用于计算
        /// </summary>
        public static string Normalize(string d)
        {
            string result;

            // A null argument makes Regex.Replace throw ArgumentNullException.
            d = RegexCache.Regexes[ResourceStrings.akru()].Replace(d, ResourceStrings.afgx());
            result = RegexCache.Regexes[ResourceStrings.afpy()].Replace(d, ResourceStrings.akuk());

            return result;
        }
    }
}
