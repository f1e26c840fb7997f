using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Microsoft.Win32;

namespace App.Networking
{
    public delegate void SimpleHandler();

    /// <summary>
    /// One set of gateway settings: direct, manual per-scheme proxies with a bypass list, or
    /// automatic (detection and/or a script URL).
    /// </summary>
    public class ProviderSettings
    {
        private bool direct;
        private bool manual;
        private bool autoDetect;
        private string autoConfigUrl;
        private string httpProxy;
        private string httpsProxy;
        private string ftpProxy;
        private string socksProxy;
        private string bypassList;

        /// <summary>
        /// From a proxy string ("host:port" for every scheme, or "http=a:1;https=b:2;...") and a
        /// bypass list.
        /// </summary>
        public static ProviderSettings Create(string proxy, string bypass)
        {
            ProviderSettings settings = new ProviderSettings();
            settings.SetProxyString(proxy);
            settings.bypassList = bypass;
            return settings;
        }

        internal void SetProxyString(string proxy)
        {
            if (string.IsNullOrEmpty(proxy))
            {
                return;
            }
            manual = true;
            if (proxy.IndexOf('=') < 0)
            {
                httpProxy = httpsProxy = ftpProxy = proxy.Trim();
                return;
            }
            foreach (string part in proxy.Split(';'))
            {
                int equals = part.IndexOf('=');
                if (equals < 0)
                {
                    continue;
                }
                string value = part.Substring(equals + 1).Trim();
                switch (part.Substring(0, equals).Trim().ToLowerInvariant())
                {
                    case "http":
                        httpProxy = value;
                        break;
                    case "https":
                        httpsProxy = value;
                        break;
                    case "ftp":
                        ftpProxy = value;
                        break;
                    case "socks":
                        socksProxy = value;
                        break;
                }
            }
        }

        internal string GetProxyString()
        {
            StringBuilder text = new StringBuilder();
            Append(text, "http", httpProxy);
            Append(text, "https", httpsProxy);
            Append(text, "ftp", ftpProxy);
            Append(text, "socks", socksProxy);
            return text.ToString();
        }

        private static void Append(StringBuilder text, string scheme, string proxy)
        {
            if (!string.IsNullOrEmpty(proxy))
            {
                text.Append(text.Length > 0 ? ";" : string.Empty).Append(scheme).Append('=').Append(proxy);
            }
        }

        public bool IsDirect() { return direct; }
        public bool IsManualProxy() { return manual; }
        public bool IsAutoDetect() { return autoDetect; }
        public string GetAutoConfigUrl() { return autoConfigUrl; }
        public string GetHttpProxy() { return httpProxy; }
        public string GetHttpsProxy() { return httpsProxy; }
        public string GetFtpProxy() { return ftpProxy; }
        public string GetSocksProxy() { return socksProxy; }
        public string GetBypassList() { return bypassList; }
        public void SetDirect(bool value) { direct = value; }
        public void SetManualProxy(bool value) { manual = value; }
        public void SetAutoDetect(bool value) { autoDetect = value; }
        public void SetAutoConfigUrl(string value) { autoConfigUrl = value; }
        public void SetHttpProxy(string value) { httpProxy = value; }
        public void SetHttpsProxy(string value) { httpsProxy = value; }
        public void SetFtpProxy(string value) { ftpProxy = value; }
        public void SetSocksProxy(string value) { socksProxy = value; }
        public void SetBypassList(string value) { bypassList = value; }

        public override string ToString()
        {
            return string.Format("Proxy: {0}{1}Bypass: {2}{1}", GetProxyString(), Environment.NewLine, bypassList);
        }
    }

    /// <summary>
    /// The user's system proxy settings (Internet Settings in the current user's registry):
    /// remembers those found at start, applies the proxy's own and puts the old ones back.
    /// </summary>
    public class ProviderRegistry
    {
        private const string BypassValue = "ProxyOverride";

        private readonly ProviderSettings original;

        private ProviderSettings applied;

        public ProviderRegistry()
        {
            original = Read();
        }

        private static ProviderSettings Read()
        {
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(App2.ResourceStrings.InternetSettingsPath(), false))
            {
                if (key == null)
                {
                    ProviderSettings none = new ProviderSettings();
                    none.SetDirect(true);
                    return none;
                }
                ProviderSettings settings = ProviderSettings.Create(ByteUtil.GetDword(key, App2.ResourceStrings.ProxyEnableValue(), 0) == 1 ? key.GetValue(App2.ResourceStrings.ProxyServerValue()) as string : null, key.GetValue(BypassValue) as string);
                settings.SetDirect(true);
                settings.SetAutoConfigUrl(key.GetValue(App2.ResourceStrings.AutoConfigUrlValue()) as string);
                return settings;
            }
        }

        private static bool Write(ProviderSettings settings)
        {
            try
            {
                using (RegistryKey key = Registry.CurrentUser.CreateSubKey(App2.ResourceStrings.InternetSettingsPath()))
                {
                    key.SetValue(App2.ResourceStrings.ProxyEnableValue(), settings.IsManualProxy() ? 1 : 0, RegistryValueKind.DWord);
                    SetOrDelete(key, App2.ResourceStrings.ProxyServerValue(), settings.GetProxyString());
                    SetOrDelete(key, BypassValue, settings.GetBypassList());
                    SetOrDelete(key, App2.ResourceStrings.AutoConfigUrlValue(), settings.GetAutoConfigUrl());
                }
                return true;
            }
            catch (Exception ex)
            {
                AppRuntime.Log.Write("Writing the system proxy settings failed: {0}", ex.Message);
                return false;
            }
        }

        private static void SetOrDelete(RegistryKey key, string name, string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                key.DeleteValue(name, false);
                return;
            }
            key.SetValue(name, value);
        }

        /// <summary>
        /// The settings that were in force before the proxy registered itself.
        /// </summary>
        public ProviderSettings GetActive()
        {
            return original;
        }

        public bool EnableMatching(ProviderSettings settings)
        {
            if (!Write(settings))
            {
                return false;
            }
            applied = settings;
            return true;
        }

        /// <summary>
        /// Whether the system settings no longer name the listen address (someone else changed
        /// them); the proxy's record of them is then dropped.
        /// </summary>
        public bool DisableMismatched(string listenAddress)
        {
            ProviderSettings current = Read();
            if (applied != null && (current.GetHttpProxy() ?? string.Empty).IndexOf(listenAddress, StringComparison.OrdinalIgnoreCase) < 0)
            {
                applied = null;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Puts the original settings back.
        /// </summary>
        public bool Reconcile()
        {
            bool restored = Write(original);
            if (restored)
            {
                applied = null;
            }
            return restored;
        }

        public void ResetDefault()
        {
            applied = null;
        }
    }

    /// <summary>
    /// A bypass list ("*.local;10.*;&lt;local&gt;"): hosts it names go direct.
    /// </summary>
    public class PathFilter
    {
        private readonly List<Regex> rules = new List<Regex>();

        private readonly bool bypassPlainNames;

        public PathFilter(string list)
        {
            foreach (string entry in list.Split(new char[] { ';', ',', ' ' }, StringSplitOptions.RemoveEmptyEntries))
            {
                if (string.Equals(entry, "<local>", StringComparison.OrdinalIgnoreCase))
                {
                    bypassPlainNames = true;
                    continue;
                }
                rules.Add(new Regex("^" + Regex.Escape(entry).Replace(@"\*", ".*") + "$", RegexOptions.IgnoreCase));
            }
        }

        public bool HasRules()
        {
            return bypassPlainNames || rules.Count > 0;
        }

        public bool IsAllowed(string scheme, string hostAndPort)
        {
            int port = 0;
            string host;
            ByteUtil.SplitHostAndPort(hostAndPort, out host, ref port);
            if (bypassPlainNames && ByteUtil.gox(host))
            {
                return true;
            }
            foreach (Regex rule in rules)
            {
                if (rule.IsMatch(host) || rule.IsMatch(hostAndPort) || rule.IsMatch(scheme + "://" + hostAndPort))
                {
                    return true;
                }
            }
            return false;
        }
    }

    /// <summary>
    /// Tells of changes under a registry key, by looking at its values once a second.
    /// </summary>
    public class RegistryWatcher : IDisposable
    {
        private readonly RegistryHive hive;

        private readonly string path;

        private readonly EventHandler changed;

        private readonly Timer timer;

        private string snapshot;

        private RegistryWatcher(RegistryHive hive, string path, EventHandler changed)
        {
            this.hive = hive;
            this.path = path;
            this.changed = changed;
            snapshot = Snapshot();
            timer = new Timer(Check, null, 1000, 1000);
        }

        public static RegistryWatcher Create(RegistryHive hive, string path, EventHandler changed)
        {
            return new RegistryWatcher(hive, path, changed);
        }

        private string Snapshot()
        {
            using (RegistryKey key = RegistryKey.OpenBaseKey(hive, RegistryView.Default).OpenSubKey(path, false))
            {
                if (key == null)
                {
                    return string.Empty;
                }
                StringBuilder text = new StringBuilder();
                foreach (string name in key.GetValueNames())
                {
                    text.Append(name).Append('=').Append(key.GetValue(name)).Append('\n');
                }
                return text.ToString();
            }
        }

        private void Check(object state)
        {
            try
            {
                string current = Snapshot();
                if (current != snapshot)
                {
                    snapshot = current;
                    changed(this, EventArgs.Empty);
                }
            }
            catch (Exception)
            {
            }
        }

        public void Dispose()
        {
            timer.Dispose();
        }
    }

    /// <summary>
    /// Runs a task once, delay ms after the last time it was scheduled under its name.
    /// </summary>
    internal static class Debouncer
    {
        private static readonly Dictionary<string, Timer> pending = new Dictionary<string, Timer>();

        internal static void Schedule(string name, uint delay, SimpleHandler task)
        {
            lock (pending)
            {
                Timer timer;
                if (pending.TryGetValue(name, out timer))
                {
                    timer.Change(delay, Timeout.Infinite);
                    return;
                }
                pending[name] = new Timer(delegate (object state)
                {
                    lock (pending)
                    {
                        pending[name].Dispose();
                        pending.Remove(name);
                    }
                    task();
                }, null, delay, Timeout.Infinite);
            }
        }
    }
}
