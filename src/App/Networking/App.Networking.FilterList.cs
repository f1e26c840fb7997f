/*
 * Holds a host filter parsed from a delimited text list and answers whether a host, with or
 * without a port, matches it. Parse resets all state, lowercases and splits the list, and sorts
 * each entry into one of four whole-class flags, a set of exact host entries, or a list of
 * FilterRule objects. Matches tries the flags, then the exact set, then the rules, and returns on
 * the first hit. ToString writes the parsed state back out as a list, and MatchesEndpoint and
 * MatchesAnyPort both feed Matches.
 */
using System;
using System.Collections.Generic;
using System.Text;
namespace App.Networking
{
    public class FilterList
    {
        /// <summary>
        /// Lowercased entries that had no port and whose host did not start with the
        /// ResourceStrings.afan() token; Matches tests them with a set lookup against the
        /// lowercased host.
        /// </summary>
        private HashSet<string> exactHosts = new HashSet<string>();
        private List<FilterRule> rules = new List<FilterRule>();
        /// <summary>
        /// Set by the afan() entry on its own, or implied when both matchDottedHosts and
        /// matchPlainHosts are set; when true, Matches returns before any other test.
        /// </summary>
        private bool matchAll;
        private bool matchDottedHosts;
        private bool matchPlainHosts;
        private bool matchLoopback;
        public FilterList()
        {
        }
        public FilterList(string list) : this()
        {
            if (false == string.IsNullOrEmpty(list))
            {
                Parse(list);
            }
        }
        public void Reset()
        {
            matchLoopback = matchPlainHosts = matchDottedHosts = matchAll = false;
            exactHosts.Clear();
            rules.Clear();
        }
        public bool Parse(string list)
        {
            string errors;
            return Parse(list, out errors);
        }
        /// <summary>
        /// Calls Reset first, so an empty, null or failed parse also discards whatever an earlier
        /// call loaded. Bad entries are reported in errors and skipped while the rest still load;
        /// the result is true only when errors stayed empty.
        /// </summary>
        public bool Parse(string list, out string errors)
        {
            errors = string.Empty;
            Reset();
            if (list == null)
            {
                return true;
            }
            list = list.Trim();
            if (list.Length < 1)
            {
                return true;
            }
            // The list is lowercased before splitting, and RemoveEmptyEntries means runs of
            // delimiters such as ", " produce no empty entries.
            foreach (string entry in list.ToLower().Split(new char[] { ',', ';', '\t', ' ', '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries))
            {
                if (entry.Equals(App2.ResourceStrings.afan()))
                {
                    matchAll = true;
                }
                else
                {
                    // An entry with the agfu() prefix that equals none of the three special tokens
                    // is not rejected; it falls through and is parsed as an ordinary host.
                    if (entry.StartsWith(App2.ResourceStrings.agfu()))
                    {
                        if (entry.Equals(App2.ResourceStrings.agmh()))
                        {
                            matchLoopback = true;
                            continue;
                        }
                        if (entry.Equals(App2.ResourceStrings.agwa()))
                        {
                            matchPlainHosts = true;
                            continue;
                        }
                        if (entry.Equals(App2.ResourceStrings.agwb()))
                        {
                            matchDottedHosts = true;
                            continue;
                        }
                    }
                    if (entry.Length >= 1)
                    {
                        // Entries holding the agpx() token, or holding the afan() token anywhere
                        // after the first character, are reported and not added.
                        if (entry.Contains(App2.ResourceStrings.agpx()))
                        {
                            errors += string.Format(App2.ResourceStrings.agwc(), entry);
                        }
                        else if (entry.LastIndexOf(App2.ResourceStrings.afan()) > 0)
                        {
                            errors += string.Format(App2.ResourceStrings.agwd(), entry);
                        }
                        else
                        {
                            int port = -1;
                            string host;
                            // When HttpUtil.gny leaves port at -1 and the returned host does not
                            // start with afan(), the whole entry goes into exactHosts; otherwise a
                            // FilterRule is built from the returned host and port.
                            HttpUtil.gny(entry, out host, ref port);
                            if (-1 == port && false == host.StartsWith(App2.ResourceStrings.afan()))
                            {
                                exactHosts.Add(entry);
                            }
                            else
                            {
                                FilterRule rule = new FilterRule(host, port);
                                rules.Add(rule);
                            }
                        }
                    }
                }
            }
            // Matches judges every host as either plain or not through HttpUtil.gox, so having
            // both flags already matches all hosts; setting matchAll records that and lets Matches
            // skip the gox call.
            if (matchDottedHosts && matchPlainHosts)
            {
                matchAll = true;
            }
            return string.IsNullOrEmpty(errors);
        }
        public override string ToString()
        {
            // Flags come first, then exact hosts, then rules, with the agwi() separator after each
            // host and rule; a suffix rule gets its afan() prefix back and a rule with a port gets
            // afbi() and the port appended.
            StringBuilder builder = new StringBuilder();
            if (matchAll)
            {
                builder.Append(App2.ResourceStrings.agwe());
            }
            if (matchPlainHosts)
            {
                builder.Append(App2.ResourceStrings.agwf());
            }
            if (matchDottedHosts)
            {
                builder.Append(App2.ResourceStrings.agwg());
            }
            if (matchLoopback)
            {
                builder.Append(App2.ResourceStrings.agwh());
            }
            foreach (string host in exactHosts)
            {
                builder.Append(host);
                builder.Append(App2.ResourceStrings.agwi());
            }
            foreach (FilterRule rule in rules)
            {
                if (rule.isSuffix)
                {
                    builder.Append(App2.ResourceStrings.afan());
                }
                builder.Append(rule.pattern);
                if (rule.port > -1)
                {
                    builder.Append(App2.ResourceStrings.afbi());
                    builder.Append(rule.port.ToString());
                }
                builder.Append(App2.ResourceStrings.agwi());
            }
            // Drops the final character, the last separator; a builder of length one is left as it
            // is.
            if (builder.Length > 1)
            {
                builder.Remove(builder.Length - 1, 1);
            }
            return builder.ToString();
        }
        public bool MatchesEndpoint(string hostAndPort)
        {
            int port = -1;
            string host;
            HttpUtil.gny(hostAndPort, out host, ref port);
            return Matches(host, port);
        }
        /// <summary>
        /// With port -1 only the flags, exactHosts and rules without a port can match; a rule for
        /// port 443 is skipped, because -1 neither equals 443 nor is the rule's port -1.
        /// </summary>
        public bool MatchesAnyPort(string host)
        {
            return Matches(host, -1);
        }
        /// <summary>
        /// HttpUtil.gox and HttpUtil.goz receive the host as the caller passed it; lowercasing
        /// happens only before the exactHosts and rule tests.
        /// </summary>
        public bool Matches(string host, int port)
        {
            if (matchAll)
            {
                return true;
            }
            if (matchPlainHosts || matchDottedHosts)
            {
                bool isPlain = HttpUtil.gox(host);
                if (matchPlainHosts)
                {
                    if (isPlain)
                    {
                        return true;
                    }
                }
                if (matchDottedHosts && !isPlain)
                {
                    return true;
                }
            }
            if (matchLoopback && HttpUtil.goz(host))
            {
                return true;
            }
            host = host.ToLower();
            if (exactHosts.Contains(host))
            {
                return true;
            }
            foreach (FilterRule rule in rules)
            {
                // A rule with port -1 applies to every port; otherwise the ports must be equal. A
                // suffix rule also matches a host equal to its pattern through the second test.
                if (port == rule.port || -1 == rule.port)
                {
                    if (rule.isSuffix && host.EndsWith(rule.pattern))
                    {
                        return true;
                    }
                    if (rule.pattern == host)
                    {
                        return true;
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// One parsed rule. A host starting with the afan() token is stored without its first
        /// character and flagged as a suffix, so EndsWith in Matches compares against the rest.
        /// </summary>
        private class FilterRule
        {
            public int port;
            public string pattern;
            public bool isSuffix;
            internal FilterRule(string host, int port)
            {
                this.port = port;
                if (host.StartsWith(App2.ResourceStrings.afan()))
                {
                    this.isSuffix = true;
                    this.pattern = host.Substring(1);
                }
                else
                {
                    this.pattern = host;
                }
            }
        }
    }
}
