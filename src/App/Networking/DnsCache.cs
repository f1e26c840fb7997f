using System;
using System.Collections.Generic;
using System.Net;

namespace App.Networking
{
    /// <summary>
    /// Host name lookups, kept for CacheTimeout milliseconds.
    /// </summary>
    internal static class DnsCache
    {
        internal static ulong CacheTimeout = 150000;

        private static readonly Dictionary<string, KeyValuePair<DateTime, IPAddress[]>> cache = new Dictionary<string, KeyValuePair<DateTime, IPAddress[]>>(StringComparer.OrdinalIgnoreCase);

        internal static void ClearCache()
        {
            lock (cache)
            {
                cache.Clear();
            }
        }

        /// <summary>
        /// The addresses of a host (an address literal stands for itself). useCache reads and
        /// fills the cache; timers, when given, get the lookup's duration.
        /// </summary>
        internal static IPAddress[] ResolveAddresses(string host, bool useCache, LookupTiming timers)
        {
            IPAddress literal;
            if (IPAddress.TryParse(host.Trim('[', ']'), out literal))
            {
                return new IPAddress[] { literal };
            }
            KeyValuePair<DateTime, IPAddress[]> entry;
            if (useCache)
            {
                lock (cache)
                {
                    if (cache.TryGetValue(host, out entry) && (ulong)(DateTime.Now - entry.Key).TotalMilliseconds < CacheTimeout)
                    {
                        return entry.Value;
                    }
                }
            }
            DateTime start = DateTime.Now;
            IPAddress[] addresses = Dns.GetHostAddresses(host);
            if (timers != null)
            {
                timers.gml += (int)(DateTime.Now - start).TotalMilliseconds;
            }
            if (useCache && addresses.Length > 0)
            {
                lock (cache)
                {
                    cache[host] = new KeyValuePair<DateTime, IPAddress[]>(DateTime.Now, addresses);
                }
            }
            return addresses;
        }

        /// <summary>
        /// Fills the transfer's candidate endpoints from its host and port. The lookup runs on the
        /// calling thread, so this returns false (nothing pending) and the callback is not used.
        /// </summary>
        internal static bool BeginResolve(HttpTransfer.TransferState state, LookupTiming timers, AsyncCallback callback)
        {
            IPAddress[] addresses = ResolveAddresses(state.Host, true, timers);
            if (addresses.Length == 0)
            {
                throw new System.Net.Sockets.SocketException(11001);
            }
            state.Candidates = new IPEndPoint[addresses.Length];
            for (int i = 0; i < addresses.Length; i++)
            {
                state.Candidates[i] = new IPEndPoint(addresses[i], state.Port);
            }
            return false;
        }
    }

    /// <summary>
    /// Server connections kept for reuse, by route key, while idle up to IdleTimeout ms (also
    /// reached as ProxyServer.Counters).
    /// </summary>
    public class ConnectionPool
    {
        internal static uint IdleTimeout = 115000;

        private readonly Dictionary<string, Stack<KeyValuePair<DateTime, ResponseChannel>>> idle = new Dictionary<string, Stack<KeyValuePair<DateTime, ResponseChannel>>>();

        /// <summary>
        /// An idle connection for the route, or null.
        /// </summary>
        internal ResponseChannel fvf(string key, int processId, int sessionId)
        {
            lock (idle)
            {
                foreach (string candidate in new string[] { processId != 0 ? "pid" + processId + "*" + key : null, key })
                {
                    Stack<KeyValuePair<DateTime, ResponseChannel>> stack;
                    if (candidate == null || !idle.TryGetValue(candidate, out stack))
                    {
                        continue;
                    }
                    while (stack.Count > 0)
                    {
                        KeyValuePair<DateTime, ResponseChannel> entry = stack.Pop();
                        if ((DateTime.Now - entry.Key).TotalMilliseconds < IdleTimeout && entry.Value.fud())
                        {
                            return entry.Value;
                        }
                        entry.Value.ful();
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Takes a finished connection back, or closes it when it may not be reused.
        /// </summary>
        internal void fvf(ResponseChannel channel)
        {
            if (!Articles.ProxySettings.ReuseConnections || !ResponseChannel.ReuseConnections || channel.fwh() == mt.hnh || channel.fwh() == mt.hng || !channel.fud())
            {
                channel.ful();
                return;
            }
            lock (idle)
            {
                Stack<KeyValuePair<DateTime, ResponseChannel>> stack;
                if (!idle.TryGetValue(channel.fwo(), out stack))
                {
                    stack = new Stack<KeyValuePair<DateTime, ResponseChannel>>();
                    idle[channel.fwo()] = stack;
                }
                stack.Push(new KeyValuePair<DateTime, ResponseChannel>(DateTime.Now, channel));
            }
        }

        internal void Clear()
        {
            lock (idle)
            {
                foreach (Stack<KeyValuePair<DateTime, ResponseChannel>> stack in idle.Values)
                {
                    foreach (KeyValuePair<DateTime, ResponseChannel> entry in stack)
                    {
                        entry.Value.ful();
                    }
                }
                idle.Clear();
            }
        }

        internal string Describe()
        {
            lock (idle)
            {
                int count = 0;
                foreach (Stack<KeyValuePair<DateTime, ResponseChannel>> stack in idle.Values)
                {
                    count += stack.Count;
                }
                return count + " idle server connection(s)";
            }
        }
    }
}
