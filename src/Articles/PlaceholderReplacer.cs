/*
 * Expands placeholders that a regex pattern finds in text. Each captured token becomes a shifted
 * and formatted date, a Unix timestamp, a caller-supplied true or false text, or a value from a
 * dictionary; unknown tokens are left in place. LoadValues fills the shared DefaultValues table
 * from a query-string-style source and URL-decodes each value with the given encoding. The two
 * ReplaceTokens overloads share the same date handling and dictionary lookup. The four-argument
 * one also handles timestamps and the true and false keywords, and cleans dictionary values; the
 * two-argument one adds a prefix escape and returns values as stored.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;

namespace Articles
{
    public class PlaceholderReplacer
    {
        /// <summary>
        /// Process-wide table whose keys match regardless of case; each LoadValues call adds to it,
        /// and nothing shown here clears it.
        /// </summary>
        public static Dictionary<string, string> DefaultValues = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        public static void LoadValues(string source)
        {
            LoadValues(source, Encoding.UTF8);
        }

        /// <summary>
        /// Pairs are stored only when adau reports false for the result of adaw(source, '?'); a
        /// later pair with an equal key replaces the earlier one, because the indexer is used
        /// rather than Add.
        /// </summary>
        public static void LoadValues(string source, Encoding encoding)
        {
            string query = Utilities2.CredentialValidator.adaw(source, '?');
            if (!Utilities2.CredentialValidator.adau(query))
            {
                foreach (KeyValuePair<string, string> pair in App.Model.ConfigReader.ParseQueryString(query))
                {
                    DefaultValues[pair.Key] = App.Model.ConfigReader.UrlDecodeWith(pair.Value, encoding);
                }
            }
        }

        /// <summary>
        /// Checks run in a fixed order and the first hit wins: date pattern, timestamp pattern, the
        /// true and false keywords, then the dictionary. A token none of them handle keeps its
        /// whole original match text, delimiters included.
        /// </summary>
        public static string ReplaceTokens(string text, Dictionary<string, string> values, string falseText, string trueText)
        {
            if (string.IsNullOrEmpty(text))
            {
                return text;
            }
            text = Regex.Replace(text, App2.ResourceStrings.afrw(), new MatchEvaluator(match => {
                var token = match.Groups[1].Value;
                if (string.IsNullOrEmpty(token))
                {
                    return string.Empty;
                }
                // Group 1 holds the date format, group 2 the direction word and group 3 the day
                // count; a count of 3 with group 2 equal to afem gives today minus 3 days,
                // formatted with group 1.
                var tokenMatch = Regex.Match(token, App2.ResourceStrings.aoad(), RegexOptions.IgnoreCase | RegexOptions.CultureInvariant);
                if (tokenMatch.Success)
                {
                    //函数语法： 3天前，四天后
                    DateTime date = DateTime.Now;
                    int days = Utilities2.CredentialValidator.adax(tokenMatch.Groups[3].Value);
                    // A count of zero or less, including whatever adax returns for text it cannot
                    // read, leaves the date at the current moment.
                    if (days > 0)
                    {
                        if (tokenMatch.Groups[2].Value == App2.ResourceStrings.afem())
                        {
                            date = date.AddDays(-days);
                        }
                        else
                        {
                            date = date.AddDays(days);
                        }
                    }
                    return TextUtilities.FormatDate(tokenMatch.Groups[1].Value, date);
                }
                tokenMatch = Regex.Match(token, App2.ResourceStrings.aoae(), RegexOptions.IgnoreCase | RegexOptions.CultureInvariant);
                if (tokenMatch.Success)
                {
                    //函数语法： 毫秒时间戳: 1652204629601， 毫秒时间戳(13位)-8位随机(8~30):1659950586505-RAND(12,25)
                    int digits = Utilities2.CredentialValidator.adax(tokenMatch.Groups[1].Value);
                    // Only a count of exactly 13 gives milliseconds, such as 1652204629601; any
                    // other count, or none, gives the seconds-based value from UnixTimeNow.
                    if (digits > 0 && digits==13)
                    {
                        return Utilities2.TimeUtil.UnixMillisNow().ToString();
                    }
                    else
                    {
                        return Utilities2.TimeUtil.UnixTimeNow().ToString();

                    }
                }

                // Keywords are compared after upper-casing, so they match in any letter case,
                // unlike the dictionary lookup below, whose case rule comes from the comparer of
                // the dictionary passed in.
                string upperToken = token.ToUpperInvariant();
                if (upperToken == App2.ResourceStrings.aoaf())
                {
                    return trueText;
                }
                if (upperToken == App2.ResourceStrings.aoag())
                {
                    return falseText;
                }
                if (values != null)
                {
                    if (values.ContainsKey(token))
                    {
                        var value = values[token];
                        // Values are cleaned with SanitizeFileName and cut to their first 200
                        // characters only when adau reports false for trueText; a 250-character
                        // cleaned value keeps characters 0 to 199.
                        if (!Utilities2.CredentialValidator.adau(trueText))
                        {
                            value = TextUtilities.SanitizeFileName(value);
                            if (value.Length > 200)
                            {
                                value = value.Substring(0, 200);
                            }
                        }
                        return value;
                    }
                }
                return match.Value;
            }));
            return text;
        }

        /// <summary>
        /// Lighter variant with no timestamp or true and false handling; dictionary values come
        /// back exactly as stored, and one escape prefix lets a token skip every other rule.
        /// </summary>
        public static string ReplaceTokens(string text, Dictionary<string, string> values)
        {
            if (string.IsNullOrEmpty(text))
            {
                return text;
            }
            text = Regex.Replace(text, App2.ResourceStrings.afrw(), new MatchEvaluator(match => {
                var token = match.Groups[1].Value;
                if (string.IsNullOrEmpty(token))
                {
                    return string.Empty;
                }
                // A token starting with the aoah prefix, in any case, returns everything after its
                // first three characters, so neither the date pattern nor the dictionary is
                // consulted for it.
                if (token.StartsWith(App2.ResourceStrings.aoah(), StringComparison.InvariantCultureIgnoreCase))
                {
                    return token.Substring(3);
                }
                var tokenMatch = Regex.Match(token, App2.ResourceStrings.aoad(), RegexOptions.IgnoreCase | RegexOptions.CultureInvariant);
                if (tokenMatch.Success)
                {
                    //函数语法： 3天前，四天后
                    DateTime date = DateTime.Now;
                    int days = Utilities2.CredentialValidator.adax(tokenMatch.Groups[3].Value);
                    if (days > 0)
                    {
                        if (tokenMatch.Groups[2].Value == App2.ResourceStrings.afem())
                        {
                            date = date.AddDays(-days);
                        }
                        else
                        {
                            date = date.AddDays(days);
                        }
                    }
                    return TextUtilities.FormatDate(tokenMatch.Groups[1].Value, date);
                }
                if (values != null)
                {
                    if (values.ContainsKey(token))
                    {
                        return values[token];
                    }
                }
                return match.Value;
            }));
            return text;
        }
    }
}
