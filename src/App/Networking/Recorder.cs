using System;
using System.Collections.Generic;
using System.Globalization;

namespace App.Networking
{
    /// <summary>
    /// The proxy's preferences: named string values kept in memory, read with a default, with
    /// watchers told of each change under their name prefix.
    /// </summary>
    public class Recorder
    {
        /// <summary>
        /// Identifies one watcher for RemoveWatcher.
        /// </summary>
        public struct WatchHandle
        {
            internal int Id;
        }

        private readonly Dictionary<string, string> values = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        private readonly Dictionary<int, KeyValuePair<string, EventHandler<SettingChangedArgs>>> watchers = new Dictionary<int, KeyValuePair<string, EventHandler<SettingChangedArgs>>>();

        private int lastWatcherId;

        /// <summary>
        /// name: the store's name; preferences are held for this run only.
        /// </summary>
        public Recorder(string name)
        {
        }

        public string this[string key]
        {
            get
            {
                lock (values)
                {
                    string value;
                    return values.TryGetValue(key, out value) ? value : null;
                }
            }
            set
            {
                lock (values)
                {
                    if (value == null)
                    {
                        values.Remove(key);
                    }
                    else
                    {
                        values[key] = value;
                    }
                }
                OnChanged(key, value);
            }
        }

        public string Get(string key)
        {
            return this[key];
        }

        public string Get(string key, string defaultValue)
        {
            return this[key] ?? defaultValue;
        }

        public bool Get(string key, bool defaultValue)
        {
            bool result;
            return bool.TryParse(this[key], out result) ? result : defaultValue;
        }

        public int Get(string key, int defaultValue)
        {
            int result;
            return int.TryParse(this[key], NumberStyles.Integer, CultureInfo.InvariantCulture, out result) ? result : defaultValue;
        }

        public bool GetBoolPref(string key, bool defaultValue)
        {
            return Get(key, defaultValue);
        }

        public bool GetBool(string key, bool defaultValue)
        {
            return Get(key, defaultValue);
        }

        public string GetStringPref(string key, string defaultValue)
        {
            return Get(key, defaultValue);
        }

        public int GetInt32Pref(string key, int defaultValue)
        {
            return Get(key, defaultValue);
        }

        public void SetBool(string key, bool value)
        {
            this[key] = value.ToString();
        }

        public WatchHandle AddWatcher(string prefix, EventHandler<SettingChangedArgs> handler)
        {
            lock (watchers)
            {
                WatchHandle handle = new WatchHandle { Id = ++lastWatcherId };
                watchers[handle.Id] = new KeyValuePair<string, EventHandler<SettingChangedArgs>>(prefix, handler);
                return handle;
            }
        }

        public void RemoveWatcher(WatchHandle handle)
        {
            lock (watchers)
            {
                watchers.Remove(handle.Id);
            }
        }

        private void OnChanged(string key, string value)
        {
            List<EventHandler<SettingChangedArgs>> handlers = new List<EventHandler<SettingChangedArgs>>();
            lock (watchers)
            {
                foreach (KeyValuePair<string, EventHandler<SettingChangedArgs>> watcher in watchers.Values)
                {
                    if (key.StartsWith(watcher.Key, StringComparison.OrdinalIgnoreCase))
                    {
                        handlers.Add(watcher.Value);
                    }
                }
            }
            SettingChangedArgs args = new SettingChangedArgs(key, value);
            foreach (EventHandler<SettingChangedArgs> handler in handlers)
            {
                handler(this, args);
            }
        }
    }

    /// <summary>
    /// One changed preference: its name and new value (null when removed).
    /// </summary>
    public class SettingChangedArgs : EventArgs
    {
        private readonly string name;

        private readonly string value;

        internal SettingChangedArgs(string name, string value)
        {
            this.name = name;
            this.value = value;
        }

        public string GetName()
        {
            return name;
        }

        public string GetString()
        {
            return value;
        }

        public bool GetBool()
        {
            bool result;
            return bool.TryParse(value, out result) && result;
        }
    }
}
