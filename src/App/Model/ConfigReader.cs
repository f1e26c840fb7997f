namespace App.Model
{
    using System;
    using System.Collections.Generic;
    using System.Text;
    using System.Text.RegularExpressions;
    using System.IO;
    using System.Web;
    using Utilities2;
    /// <summary>
    /// URL and file-name helpers used when following links and saving pages.
    /// </summary>
    [PublicApi]
    public static class ConfigReader
    {
        private static readonly string HttpPrefix = string.Concat(Uri.UriSchemeHttp, ":");
        private static readonly string HttpsPrefix = string.Concat(Uri.UriSchemeHttps, ":");
        private const int RootOffset = 10;

        [PublicApi]
        public static string ResolveUrl(string c, string m)
        {
            if (string.IsNullOrEmpty(c)) return String.Empty;
            // Protocol-relative links are returned unchanged.
            if (c.StartsWith("//") || c.StartsWith("///")) return c;//已经是绝对链接了
            if (c.StartsWith(Uri.UriSchemeHttp, StringComparison.OrdinalIgnoreCase) || c.StartsWith(Uri.UriSchemeHttp, StringComparison.OrdinalIgnoreCase) || c.StartsWith(Uri.UriSchemeHttps, StringComparison.OrdinalIgnoreCase)) return c;//已经是绝对链接了
            int p = 0;
            if (c.StartsWith("./"))//基于当前目录的相对链接
            {
                p = m.LastIndexOf('/');
                if (p > RootOffset) return m.Substring(0, p + 1) + c.Substring(2);
                return m + c.Substring(1);
            }
            else if (c.StartsWith("../"))//基于上级目录的相对链接
            {
                p = m.LastIndexOf('/');
                if (p > RootOffset) m = m.Substring(0, p);

                while (c.StartsWith("../"))
                {
                    p = m.LastIndexOf('/');
                    if (p > RootOffset) m = m.Substring(0, p);
                    c = c.Substring(3);
                }

                return m + '/' + c;
            }
            else if (c.StartsWith(App2.ResourceStrings.RelativePrefix()))
            {
                p = m.LastIndexOf(App2.ResourceStrings.RelativePrefix());
                if (p > 0) m = m.Substring(0, p);
                return m + c;
            }
            else if (c.StartsWith("/"))//基于网站根目录的相对链接
            {
                p = m.IndexOf('/', RootOffset);
                if (p > RootOffset) m = m.Substring(0, p);
                return m + c;
            }
            else if (c.StartsWith("\\"))//基于网站根目录的相对链接
            {
                p = m.LastIndexOf("\\");
                if (p > 0) m = m.Substring(0, p);
                return m + c;
            }
            else if (c.StartsWith(".\\"))//基于当前目录的相对链接
            {
                c = c.Substring(2);
            }
            //否则视为当前目录的相对链接，也不一定正确，呵呵
            p = m.LastIndexOf('/');
            if (p > RootOffset)
            {
                m = m.Substring(0, p);
            }
            return m + '/' + c;
        }
        [PublicApi]
        public static Uri StripFragmentUri(Uri c)
        {
            var m = c.ToString();
            int p = m.IndexOf('#');
            // p > 0, so a '#' at index 0 leaves the string unchanged.
            if (p > 0)
            {
                return new Uri(m.Substring(0, p));
            }
            return c;
        }
        [PublicApi]
        public static string StripFragment(string c)
        {
            int m = c.IndexOf('#');
            if (m > 0)
            {
                return c.Substring(0, m);
            }
            return c;
        }
        [PublicApi]
        public static bool IsAbsoluteHttpUrl(string c)
        {
            if (CredentialValidator.IsNullOrEmptyString(c))
            {
                return false;
            }

            if (!c.StartsWith(HttpPrefix, StringComparison.OrdinalIgnoreCase)
                && !c.StartsWith(HttpsPrefix, StringComparison.OrdinalIgnoreCase))
            {
                return false;
            }
            // A bare scheme with nothing after it does not count as an absolute URL.
            if (c == HttpPrefix || c == HttpsPrefix)
                return false;
            return true;
        }

        [PublicApi]
        public static string UrlDecode(string c)
        {
            return HttpUtility.UrlDecode(c, Encoding.UTF8);
        }

        [PublicApi]
        public static string UrlDecodeWith(string c, Encoding m)
        {
            return HttpUtility.UrlDecode(c, m);
        }

        [PublicApi]
        public static string UrlEncode(string c)
        {
            return HttpUtility.UrlEncode(c, Encoding.UTF8);
        }

        [PublicApi]
        public static string UrlEncodeWith(string c, Encoding m)
        {
            return HttpUtility.UrlEncode(c, m);
        }

        public static string StripPattern(string c)
        {
            return CredentialValidator.MatchGroup(c, @"(?<=/|=|\\|&)\w+(\.|-)\w+(?=&|$)", @"[^\\/:*?<>|""|&]+$", RegexOptions.IgnoreCase);
        }
        public static string SanitizeFileName(string c)
        {
            if (string.IsNullOrEmpty(c))
            {
                return string.Empty;
            }

            int m = c.Length;

            int p = m;
            char t;

            // Scans from the end for the last directory or volume separator and keeps only the
            // final segment. "C:\dir\a?.txt" becomes "a?.txt" here and "a.txt" after the filter
            // below.
            while ((p -= 1) >= 0)
            {
                t = c[p];
                if (t == Path.DirectorySeparatorChar || t == Path.AltDirectorySeparatorChar || t == Path.VolumeSeparatorChar)
                {
                    c = c.Substring(p + 1, m - p - 1);
                    break;
                }
            }

            string v = String.Empty;

            // Valid characters are kept in their original order. The result can be empty if every
            // character is invalid.
            char[] fileNameInvalidChars = Path.GetInvalidFileNameChars();

            for (int i = 0; i < c.Length; i++)
            {
                bool isInvalid = false;

                for (int j = 0; j < fileNameInvalidChars.Length; j++)
                {
                    if (c[i] == fileNameInvalidChars[j])
                    {
                        isInvalid = true;

                        break;
                    }
                }

                if (!isInvalid)
                {
                    v += c[i];
                }
            }

            return v;
        }

        public static Dictionary<string, string> ParseQueryString(string c)
        {
            var m = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            foreach (var item in c.Split(new char[] { '&' }, StringSplitOptions.RemoveEmptyEntries))
            {
                int p = item.IndexOf('=');
                // p > 0 drops entries without '=' or with an empty name. Keys ignore case, a
                // duplicate key keeps its last value, and values are not URL-decoded.
                if (p > 0)
                {
                    string t = item.Substring(0, p);
                    string v = item.Substring(p + 1);
                    m[t] = v;
                }
            }
            return m;
        }
    }
}
