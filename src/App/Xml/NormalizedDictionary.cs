/*
 * Stores values under the keys as first added, while lookups ignore case and surrounding spaces.
 * entries holds values under the original spelling, and keyMap links each key's lowercased,
 * trimmed form to that spelling. Reads normalize the given key, look it up in keyMap and fall back
 * to the raw key when there is no link; adds and removals change both maps together.
 */
using App2;
using Concurrency;
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Net.WebSockets;
using System.Windows.Forms;

namespace App.Xml
{
    [Serializable]
    public class NormalizedDictionary<T0>
    {
        private Dictionary<string, T0> entries;
        /// <summary>
        /// At most one original spelling per normalized form, because AddEntry uses Dictionary.Add
        /// on this map.
        /// </summary>
        private Dictionary<string, string> keyMap;


        public Dictionary<string, T0>.KeyCollection Keys() => entries.Keys;

        public Dictionary<string, T0>.ValueCollection Values => entries.Values;

        /// <summary>
        /// Walks the key enumeration up to the index-th key. With keys A and B, index 1 reaches A
        /// and raises num to 1, then reaches B and stops, so B's value is returned. A negative or
        /// too-large index, or an empty map, gives default(T0).
        /// </summary>
        public T0 this[int index]
        {
            get
            {
                var enumerator = entries.Keys.GetEnumerator();

                int num = 0;
                while (enumerator.MoveNext() && num < index)
                {
                    num++;
                }

                return (num == index && num < entries.Count) ? entries[enumerator.Current] : default(T0);
            }
            set
            {
            }
        }

        /// <summary>
        /// A key that matches neither a normalized link nor an exact key reaches the Dictionary
        /// indexer, which throws KeyNotFoundException.
        /// </summary>
        public T0 this[string key]
        {
            get
            {
                string oldkey = key;
                key = TextHelper.ToLowerTrimmed(key);

                if (!keyMap.TryGetValue(key, out string newkey))
                {
                    newkey = oldkey;
                }

                return entries[newkey];
            }
            set
            {
                SetEntry(key, value);
            }
        }

        /// <summary>
        /// Returns the inner map itself, so keys added through it get no keyMap link and are found
        /// only by their exact spelling.
        /// </summary>
        public Dictionary<string, T0> EntryMap() => entries;

        public int Count() => entries.Count;

        public NormalizedDictionary()
        {
            this.entries = new Dictionary<string, T0>();
            this.keyMap = new Dictionary<string, string>();
        }

        public NormalizedDictionary(int capacity)
        {
            this.entries = new Dictionary<string, T0>(capacity);
            this.keyMap = new Dictionary<string, string>(capacity);
        }

        public void Add(string key, T0 value)
        {
            AddEntry(key, value);
        }

        /// <summary>
        /// If a normalized form clashes, AddEntry throws partway through and the keys added before
        /// it stay in the map.
        /// </summary>
        public void AddRange(Dictionary<string, T0> dictionary)
        {
            foreach (var key in dictionary.Keys)
            {
                AddEntry(key, dictionary[key]);
            }

        }

        /// <summary>
        /// 清楚所有项目
        /// </summary>
        public void Clear()
        {
            entries.Clear();
            keyMap.Clear();
        }

        /// <summary>
        /// 是否包含key
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public bool ContainsKey(string key)
        {
            key = ResolveKey(ref key);
            return entries.ContainsKey(key);
        }

        /// <summary>
        /// 根据key读取
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public bool TryGetValue(string key, out T0 value)
        {
            key = ResolveKey(ref key);
            return entries.TryGetValue(key, out value);
        }

        /// <summary>
        /// 重置值，允许使用更大的收藏集
        /// </summary>
        /// <param name="capacity"></param>
        public void Reallocate(int capacity)
        {
            // Discards all content by replacing both maps with empty ones of the given capacity.
            entries = new Dictionary<string, T0>(capacity);
            keyMap = new Dictionary<string, string>(capacity);
        }

        public void Remove(string key)
        {
            RemoveEntry(key);
        }

        /// <summary>
        /// The ref argument is overwritten with the normalized form. The return value is the stored
        /// spelling, or the key as passed when no link exists.
        /// </summary>
        private string ResolveKey(ref string key)
        {
            string oldkey = key;
            key = TextHelper.ToLowerTrimmed(key);

            if (!keyMap.TryGetValue(key, out string newkey))
            {
                newkey = oldkey;
            }

            return newkey;
        }

        private void RemoveEntry(string key)
        {
            string lowerkey = TextHelper.ToLowerTrimmed(key);

            if (keyMap.TryGetValue(lowerkey, out string oldkey))
            {
                entries.Remove(oldkey);
                keyMap.Remove(lowerkey);
            }
        }

        private void AddEntry(string key, T0 value)
        {
            string lowkey = TextHelper.ToLowerTrimmed(key);

            // keyMap is written first, so adding ' NAME' after 'Name' throws ArgumentException
            // before entries changes.
            keyMap.Add(lowkey, key);
            entries.Add(key, value);
        }

        private void SetEntry(string key, T0 value)
        {

            string oldkey = key;
            // After this call oldkey holds the normalized form. Setting a new ' Foo' therefore
            // stores entries[' Foo'] and links 'foo' to it, while setting 'FOO' on an existing
            // 'Foo' overwrites that entry.
            key = ResolveKey(ref oldkey);

            entries[key] = value;

            if (!keyMap.ContainsKey(oldkey))
            {
                keyMap.Add(oldkey, key);
            }

        }
    }
}
