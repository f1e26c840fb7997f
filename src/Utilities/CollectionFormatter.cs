/*
 * Flattens string collections into single strings and picks the first matching bucket from a keyed
 * set of lists, using static methods that keep no state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Utilities
{
    public class CollectionFormatter
    {
        /// <summary>
        /// Converts a list of strings into a comma separated string.
        /// </summary>
        /// <param name="list">String to convert</param>
        /// <returns></returns>
        public static string JoinValues(List<string> list)
        {
            System.Text.StringBuilder stb = new System.Text.StringBuilder();
            foreach (string s in list)
            {
                // Each item is trimmed and lowercased, and agqr() goes in only once the builder
                // holds text, so [" A ", "b"] gives "a" + agqr() + "b" while ["  ", "x"] gives
                // just "x"; a null item throws at Trim.
                string s1 = s.Trim().ToLower();
                if (stb.Length > 0)
                {
                        stb.Append(App2.ResourceStrings.agqr());
                }
                stb.Append(s1);
            }
            return stb.ToString();
        }

        public static string JoinPairs(Dictionary<string, string> list)
        {
            System.Text.StringBuilder stb = new System.Text.StringBuilder();
            foreach (string s in list.Keys)
            {
                if (stb.Length > 0)
                {
                    stb.Append(App2.ResourceStrings.afel());
                }
                stb.AppendFormat(App2.ResourceStrings.akgl(), s, list[s]);
            }
            return stb.ToString();
        }

        public static bool TryFindMatch(Dictionary<string, List<string>> buckets, List<string> searchBuckets, out List<string> items)
        {
            // Duplicates are dropped so each key is looked up once; reassigning the parameter
            // leaves the caller's list untouched, and the first listed key present in buckets
            // supplies items.
            searchBuckets = searchBuckets.Distinct().ToList<string>();

            foreach (string bucket in searchBuckets)
            {
                if (buckets.TryGetValue(bucket, out items))
                {
                    return true;
                }
            }
            items = new List<string>();
            return false;
        }
    }
}
