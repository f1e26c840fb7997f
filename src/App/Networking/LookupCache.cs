using System.Collections.Generic;

namespace App.Networking
{
    /// <summary>
    /// Name-to-case tables that ProxySettings fills on first use.
    /// </summary>
    internal static class LookupCache
    {
        internal static Dictionary<string, int> SpecialUrlKeys;

        internal static Dictionary<string, int> AliasPathKeys;

        internal static Dictionary<string, int> FilePathKeys;
    }

    /// <summary>
    /// The tunnel attached to a session (blind, decrypting or WebSocket).
    /// </summary>
    public interface IStreamReader
    {
        /// <summary>
        /// Whether the tunnel is still relaying.
        /// </summary>
        bool IsEmpty();
    }
}
