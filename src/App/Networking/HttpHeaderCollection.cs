/*
 * Keeps an ordered list of HttpHeader objects, searched case-insensitively, which the request and
 * response classes extend with a start line, parsing and serialization. Every operation takes the
 * monitor of the Headers list itself. Lock/Unlock and LockForWrite/UnlockForWrite are the same
 * Monitor.Enter/Exit, so there is one exclusive lock, and because Monitor is re-entrant, a locked
 * method may call another locked method. Lookups return the first match, while removals and
 * renames touch every match. Methods that return headers hand out the stored HttpHeader instances,
 * not copies. Subclasses implement ParseHeaders to replace the contents from raw text.
 */
namespace App.Networking
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Text;

    #region HttpHeaders

    public abstract class HttpHeaderCollection
    {
        /// <summary>
        /// Subclasses use this to convert between text and bytes. The field starts as
        /// ProxySettings.DefaultEncoding, and their Encoding-taking constructors replace it.
        /// </summary>
        protected Encoding Encoding = Articles.ProxySettings.DefaultEncoding;
        protected internal void Lock()
        {
            // The lock object is the list instance, so code that assigns a new list to Headers
            // also changes which object later calls lock on.
            System.Threading.Monitor.Enter(Headers);
        }

        protected internal void Unlock()
        {
            System.Threading.Monitor.Exit(Headers);
        }
        [Tag("HTTP version (e.g. HTTP/1.1).")]
        public string HttpVersion = App2.ResourceStrings.DefaultHttpVersion();

        /// <summary>
        /// Insertion order is kept and repeated names are allowed. The subclasses serialize headers
        /// in this order.
        /// </summary>
        protected List<HttpHeader> Headers = new List<HttpHeader>();

        protected void LockForWrite()
        {
            System.Threading.Monitor.Enter(Headers);
        }

        protected void UnlockForWrite()
        {
            System.Threading.Monitor.Exit(Headers);
        }

        public abstract bool ParseHeaders(string headerText);

        public virtual int GetEstimatedLength()
        {
            return this.ToString().Length;
        }

        /// <summary>
        /// Returns false with contentLength 0 whenever a header named TransferEncodingName has the
        /// trimmed value ChunkedValue, even if a length header is present. Otherwise it parses the
        /// first header named ContentLengthName as an invariant-culture uint. A missing header
        /// reads as String.Empty from the indexer, so TryParse fails and sets 0. "1234" gives true
        /// and 1234, while "-5" or anything above 4294967295 gives false.
        /// </summary>
        internal bool TryGetContentLength(out uint contentLength)
        {
            contentLength = 0;
            if (ContainsNameWithValue(App2.ResourceStrings.TransferEncodingName(), App2.ResourceStrings.ChunkedValue()))
                return false;
            if (uint.TryParse(this[App2.ResourceStrings.ContentLengthName()], System.Globalization.NumberStyles.Integer, System.Globalization.NumberFormatInfo.InvariantInfo, out contentLength))
                return true;
            return false;
        }

        [Tag("Returns an integer representing the number of headers.")]
        public int GetCount()
        {
            try
            {
                Lock();

                return this.Headers.Count;
            }

            finally
            {
                Unlock();
            }
        }

        public List<HttpHeader> FindByName(string name)
        {
            try
            {
                Lock();

                // FindAll builds a new list under the lock, but its elements are the stored
                // objects, so changing a returned header's Value changes the collection.
                return this.Headers.FindAll(delegate (HttpHeader cRH) { return String.Equals(name, cRH.Name, StringComparison.OrdinalIgnoreCase); });
            }

            finally
            {
                Unlock();
            }
        }

        public HttpHeader[] ToArray()
        {
            try
            {
                Lock();

                // The array records which headers were present at the time of the call and does
                // not follow later adds or removes. Its elements are still shared with the
                // collection.
                return this.Headers.ToArray();
            }

            finally
            {
                Unlock();
            }
        }

        public string GetJoinedValue(string name)
        {
            // No match gives String.Empty, and a single match is returned as is. Several matches
            // are joined in insertion order with ListSeparator. The lock is held only inside
            // FindByName, so the join works on that snapshot.
            List<HttpHeader> matches = this.FindByName(name);
            if (matches.Count == 0)
                return String.Empty;
            if (matches.Count == 1)
                return matches[0].Value;

            List<string> retVal = new List<string>();
            foreach (HttpHeader cRH in matches) retVal.Add(cRH.Value);
            return String.Join(App2.ResourceStrings.ListSeparator(), retVal.ToArray());
        }

        public int CountNamed(string name)
        {
            int iRetVal = 0;
            try
            {
                Lock();

                // The delegate captures iRetVal, so the increments made inside ForEach are seen by
                // the return after the lock is released.
                this.Headers.ForEach(delegate (HttpHeader cRH) { if (String.Equals(name, cRH.Name, StringComparison.OrdinalIgnoreCase)) { iRetVal++; } });
            }

            finally
            {
                Unlock();
            }

            return iRetVal;
        }

        public IEnumerator GetEnumerator2()
        {
            // Returns the live List<T> enumerator without locking. Adding or removing headers
            // while it is in use makes it throw InvalidOperationException.
            return this.Headers.GetEnumerator();
        }

        /// <summary>
        /// Indexer property. Gets or sets the value of a header. In the case of Gets, the value of the FIRST header of that name is returned.
        /// If the header does not exist, returns an empty string.
        /// In the case of Sets, the value of the FIRST header of that name is updated.
        /// If the header does not exist, it is added.
        /// </summary>
        /// <param name="name">String representing the matching name/key of the header to get/set.</param>
        /// <returns>The value of the header.</returns>
        [System.Runtime.CompilerServices.IndexerName("Item")]
        [Tag("Indexer property. Gets or sets the value of a header. In the case of Gets, the value of the FIRST header of that name is returned.\nIf the header does not exist, returns null.\nIn the case of Sets, the value of the FIRST header of that name is updated.\nIf the header does not exist, it is added.")]
        public string this[string name]
        {
            get
            {
                try
                {
                    Lock();

                    for (int i = 0; i < this.Headers.Count; i++)
                    {
                        if (String.Equals(this.Headers[i].Name, name, StringComparison.OrdinalIgnoreCase))
                            return this.Headers[i].Value;
                    }

                    return String.Empty;
                }

                finally
                {
                    Unlock();
                }
            }

            // The setter scans and adds while holding the write lock. Just the
            // first match is updated, and duplicates keep their old values.
            set
            {
                try
                {
                    LockForWrite();

                    int iLen = this.Headers.Count;
                    for (int i = 0; i < iLen; i++)
                    {
                        if (String.Equals(this.Headers[i].Name, name, StringComparison.OrdinalIgnoreCase))
                        {
                            this.Headers[i].Value = value;
                            return;
                        }
                    }

                    // No header matched, so one is appended. Add enters the same monitor again,
                    // which succeeds because this thread already holds it.
                    this.Add(name, value);
                }

                finally
                {
                    UnlockForWrite();
                }
            }
        }

        /// <summary>
        /// Gets an HttpHeader object which contains the header key-value combination at the given index.
        /// If the index does not exist, an exception will be thrown.
        /// </summary>
        /// <param name="index">Zero-based index of the header to get.</param>
        /// <returns>HttpHeader object.</returns>
        [System.Runtime.CompilerServices.SpecialName]
        public HttpHeader GetAt(int index)
        {
            try
            {
                Lock();

                return this.Headers[index];
            }

            finally
            {
                Unlock();
            }
        }

        /// <summary>
        /// Replaces the slot without looking at names, so it can leave two headers with the same
        /// name. An index outside 0..Count-1 throws ArgumentOutOfRangeException.
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName]
        public void SetAt(int index, HttpHeader header)
        {
            try
            {
                LockForWrite();

                this.Headers[index] = header;
            }

            finally
            {
                UnlockForWrite();
            }
        }

        [Tag("Add a new header containing the specified name and value.")]
        public HttpHeader Add(string name, string value)
        {
            // The header is built before locking, so its constructor turns null arguments into
            // empty strings. The returned object is the one stored, and editing it edits the
            // collection.
            HttpHeader retVal = new HttpHeader(name, value);
            try
            {
                LockForWrite();

                this.Headers.Add(retVal);
            }

            finally
            {
                UnlockForWrite();
            }

            return retVal;
        }

        public void AddRange(IEnumerable<HttpHeader> headers)
        {
            try
            {
                LockForWrite();

                // Stores the passed objects themselves, so they stay shared with wherever the
                // caller got them. List.AddRange throws ArgumentNullException for a null sequence.
                this.Headers.AddRange(headers);
            }

            finally
            {
                UnlockForWrite();
            }
        }

        [Tag("Returns a string representing the value of the named token within the named header.")]
        public string GetTokenValue(string headerName, string tokenName)
        {
            // Only the first header with that name is used. A missing header or an empty value
            // returns null, not String.Empty, without calling ByteUtil.ExtractToken.
            string lookFor = this[headerName];
            if (String.IsNullOrEmpty(lookFor))
                return null;
            return ByteUtil.ExtractToken(lookFor, tokenName);
        }

        [Tag("Returns true if the Headers collection contains a header of the specified (case-insensitive) name.")]
        public bool Contains(string name)
        {
            if (String.IsNullOrEmpty(name))
            {
                return false;
            }

            try
            {
                Lock();

                for (int i = 0; i < this.Headers.Count; i++)
                {
                    if (String.Equals(this.Headers[i].Name, name, StringComparison.OrdinalIgnoreCase))
                    {
                        return true;
                    }
                }
            }

            finally
            {
                Unlock();
            }

            return false;
        }

        [Tag("Returns true if the Headers collection contains a header of the specified (case-insensitive) name.")]
        public bool ContainsAny(IEnumerable<string> names)
        {
            if (names == null)
            {
                return false;
            }

            try
            {
                Lock();

                // The names sequence is enumerated again for every stored header, so it must be
                // re-enumerable. The first hit leaves both loops, and the finally block still
                // releases the lock.
                for (int i = 0; i < this.Headers.Count; i++)
                {
                    foreach (string asHeader in names)
                    {
                        if (String.Equals(this.Headers[i].Name, asHeader, StringComparison.OrdinalIgnoreCase))
                        {
                            return true;
                        }
                    }
                }
            }

            finally
            {
                Unlock();
            }

            return false;
        }

        [Tag("Returns true if the collection contains a header of the specified (case-insensitive) name, and sHeaderValue (case-insensitive) is part of the Header's value.")]
        public bool ContainsNameWithToken(string name, string valuePart)
        {
            if (String.IsNullOrEmpty(name))
            {
                return false;
            }

            try
            {
                Lock();

                for (int i = 0; i < this.Headers.Count; i++)
                {
                    // Returns at the first header where PatternMatcher.EqualsIgnoreCase accepts
                    // the name and PatternMatcher.ContainsIgnoreCase accepts valuePart against
                    // that header's value.
                    if (PatternMatcher.EqualsIgnoreCase(this.Headers[i].Name, name) && PatternMatcher.ContainsIgnoreCase(this.Headers[i].Value, valuePart))
                    {
                        return true;
                    }
                }
            }

            finally
            {
                Unlock();
            }

            return false;
        }

        [Tag("Returns true if the collection contains a header of the specified (case-insensitive) name, with value sHeaderValue (case-insensitive).")]
        public bool ContainsNameWithValue(string name, string value)
        {
            if (String.IsNullOrEmpty(name))
            {
                return false;
            }

            try
            {
                Lock();

                for (int i = 0; i < this.Headers.Count; i++)
                {
                    if (PatternMatcher.EqualsIgnoreCase(this.Headers[i].Name, name))
                    {
                        // Surrounding whitespace is removed from the stored value only. The
                        // argument is compared as passed.
                        string myHeaderValue = this.Headers[i].Value.Trim();
                        if (PatternMatcher.EqualsIgnoreCase(myHeaderValue, value))
                        {
                            return true;
                        }
                    }
                }
            }

            finally
            {
                Unlock();
            }

            return false;
        }

        [Tag("Removes ALL headers from the header collection which have the specified (case-insensitive) name.")]
        public void RemoveByName(string name)
        {
            if (String.IsNullOrEmpty(name))
            {
                return;
            }

            try
            {
                LockForWrite();

                // The loop walks from the end, so RemoveAt only shifts entries that were already
                // checked. Walking forward would skip the header after each one removed.
                for (int i = this.Headers.Count - 1; i >= 0; i--)
                {
                    if (PatternMatcher.EqualsIgnoreCase(this.Headers[i].Name, name))
                    {
                        this.Headers.RemoveAt(i);
                    }
                }
            }

            finally
            {
                UnlockForWrite();
            }
        }

        [Tag("Removes ALL headers from the header collection which have the specified (case-insensitive) names.")]
        public void RemoveByNames(string[] names)
        {
            if (names == null || names.Length < 1)
            {
                return;
            }

            try
            {
                LockForWrite();

                for (int i = this.Headers.Count - 1; i >= 0; i--)
                {
                    foreach (string asHeader in names)
                    {
                        // Once index i is removed it holds an already-checked header or lies past
                        // the end. The break stops the remaining names from being compared there.
                        if (PatternMatcher.EqualsIgnoreCase(this.Headers[i].Name, asHeader))
                        {
                            this.Headers.RemoveAt(i);
                            break;
                        }
                    }
                }
            }

            finally
            {
                UnlockForWrite();
            }
        }

        public void Remove(HttpHeader header)
        {
            try
            {
                LockForWrite();

                // HttpHeader does not override Equals, so List.Remove matches by reference. Only
                // the first occurrence of that exact instance is removed, and an equal-looking
                // copy stays.
                this.Headers.Remove(header);
            }

            finally
            {
                UnlockForWrite();
            }
        }

        public void Clear()
        {
            try
            {
                LockForWrite();

                this.Headers.Clear();
            }

            finally
            {
                UnlockForWrite();
            }
        }

        [Tag("Renames ALL headers in the header collection which have the specified (case-insensitive) name.")]
        public bool RenameHeader(string oldName, string newName)
        {
            bool hasRenamed = false;
            try
            {
                Lock();

                // Renames every match in place, so objects already handed out by FindByName or
                // ToArray show the new name too. Returns whether at least one header changed. Lock
                // here is the same monitor as LockForWrite.
                for (int i = 0; i < this.Headers.Count; i++)
                {
                    if (PatternMatcher.EqualsIgnoreCase(this.Headers[i].Name, oldName))
                    {
                        this.Headers[i].Name = newName;
                        hasRenamed = true;
                    }
                }
            }

            finally
            {
                Unlock();
            }

            return hasRenamed;
        }
    }

    #endregion
}
