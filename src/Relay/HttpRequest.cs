/*
 * Models an HTTP request head on top of the shared header list: method, path, scheme, optional
 * user info and version, plus serialization to text or bytes. Path and PathBytes are two views
 * kept in step through Encoding, and each setter rebuilds the other. ParseHeaders hands the text
 * to HttpParser and, on success, takes over the parsed request's fields and header list.
 * GetRequestText and GetRequestBytes rebuild the request line from the current fields and append
 * the headers under the collection lock. GetEstimatedLength sizes the same parts without building
 * the text.
 */
namespace Relay
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.IO;
    using System.Text;
    using App.Networking;

    #region HttpRequest

    public class HttpRequest : HttpHeaderCollection, ICloneable, IEnumerable<HttpHeader>, IEnumerable
    {
        private string userInfo;
        public IEnumerator<HttpHeader> GetEnumerator()
        {
            return this.Headers.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.Headers.GetEnumerator();
        }

        public object Clone()
        {
            // MemberwiseClone shares the strings and the pathBytes array with the original. The
            // header list is then rebuilt from fresh HttpHeader objects, so edits to the clone's
            // headers stay separate and the clone locks on its own list.
            HttpRequest cr = (HttpRequest)this.MemberwiseClone();

            try
            {
                Lock();

                cr.Headers = new List<HttpHeader>(this.Headers.Count);
                foreach (HttpHeader h in this.Headers)
                {
                    cr.Headers.Add(new HttpHeader(h.Name, h.Value));
                }
            }

            finally
            {
                Unlock();
            }

            return cr;
        }

        public override int GetEstimatedLength()
        {
            // Sums PatternMatcher.GetLength over the request-line parts and headers, plus fixed
            // overheads. For a ConnectMethod request whose method, path and version measure 3, 1
            // and 8, with one header measuring 4 and 5, the result is 4+3+1+8+(4+4+5)+2 = 31.
            // Other methods also add the scheme, the user info, the HostHeaderName value and 3.
            int iRetVal = 4; // 2 x CRLF + 2 spaces
            iRetVal += PatternMatcher.GetLength(this.Method); // Method
            iRetVal += PatternMatcher.GetLength(this.Path); // Request path
            iRetVal += PatternMatcher.GetLength(this.HttpVersion); // Http version

            if (!PatternMatcher.EqualsIgnoreCase(App2.ResourceStrings.ConnectMethod(), this.Method))
            {
                iRetVal += PatternMatcher.GetLength(this.scheme); // URI scheme
                iRetVal += PatternMatcher.GetLength(this.userInfo); // user:pass@
                iRetVal += PatternMatcher.GetLength(this[App2.ResourceStrings.HostHeaderName()]);
                iRetVal += 3; // Host overhead (3 extra characters)
            }

            try
            {
                Lock();

                for (int i = 0; i < this.Headers.Count; i++)
                {
                    iRetVal += 4; // Colon SPACE \r\n
                    iRetVal += PatternMatcher.GetLength(this.Headers[i].Name);
                    iRetVal += PatternMatcher.GetLength(this.Headers[i].Value);
                }
            }

            finally
            {
                Unlock();
            }

            iRetVal += 2; // Extra terminator

            return iRetVal;
        }

        // Scheme is lower.
        private string scheme = App2.ResourceStrings.DefaultScheme();

        [Tag("HTTP Method or Verb from HTTP Request.")]
        public string Method = String.Empty;

        private byte[] pathBytes = ByteUtil.EmptyBytes;

        private string path = String.Empty;

        public HttpRequest()
        {
        }

        /// <summary>
        /// Method is set to DefaultMethod and Path is trimmed before any header is parsed, so a
        /// null requestPath throws from Trim. The lines go to HttpParser.ParseHeaderLines from
        /// index 0, and the ref string it fills is discarded.
        /// </summary>
        public HttpRequest(string requestPath, string[] headerLines)
        {
            this.Method = App2.ResourceStrings.DefaultMethod();
            this.Path = requestPath.Trim();

            if (headerLines != null)
            {
                string line1 = String.Empty;
                HttpParser.ParseHeaderLines(this, headerLines, 0, ref line1);
            }
        }

        public HttpRequest(Encoding encoding)
        {
            // Path, PathBytes and all byte conversions use this encoding from here on. Values
            // already stored are not re-encoded.
            this.Encoding = encoding;
        }

        [Tag("URI Scheme for this HTTP Request; usually 'http' or 'https'")]
        public string Scheme
        {
            get
            {
                return this.scheme ?? String.Empty;
            }
            // Lower-cases with the invariant culture, so "HTTP" is stored as "http". A null value
            // throws here, while the getter turns a null field into String.Empty.
            set
            {
                // Must be lower case, see RFC.
                this.scheme = value.ToLowerInvariant();
            }
        }

        [Tag("For FTP URLs, returns either null or user:pass@")]
        public string UserInfo
        {
            get { return this.userInfo; }
            // An empty string is stored as null, so null is the one "no user info" state. In
            // GetRequestBytes, string concatenation treats that null as empty.
            internal set
            {
                if (String.Empty == value)
                    value = null;
                this.userInfo = value;
            }
        }

        internal string aqgx
        {
            // Internal read-only alias that returns UserInfo unchanged.
            get { return this.UserInfo; }
        }

        [Tag("String representing the HTTP Request path, e.g. '/path.htm'.")]
        public string Path
        {
            get
            {
                return this.path ?? String.Empty;
            }
            // pathBytes is recomputed with the current Encoding. If Encoding changes later, the
            // bytes stay as they were until Path is set again.
            set
            {
                if (value == null)
                    value = String.Empty;
                this.path = value;
                this.pathBytes = this.Encoding.GetBytes(value);
            }
        }

        [Tag("Byte array representing the HTTP Request path.")]
        public byte[] PathBytes
        {
            get
            {
                return this.pathBytes ?? ByteUtil.EmptyBytes;
            }
            // Null becomes an empty array, and path is decoded from the stored bytes with
            // Encoding. Bytes that are invalid in that encoding can make Path differ from the raw
            // bytes GetRequestBytes sends.
            set
            {
                if (value == null)
                    value = ByteUtil.EmptyBytes;
                this.pathBytes = ByteUtil.CopyBytes(value);
                this.path = this.Encoding.GetString(this.pathBytes);
            }
        }

        [Tag("Replaces the current Request header set using a string representing the new HTTP headers.")]
        public override bool ParseHeaders(string headerText)
        {
            if (string.IsNullOrEmpty(headerText))
            {
                throw new ArgumentException(App2.ResourceStrings.EmptyHeadersMessage());
            }

            // HeadersEnd is appended when it is absent, so the parser is given a terminated block.
            if (!headerText.Contains(App2.ResourceStrings.HeadersEnd()))
            {
                headerText += App2.ResourceStrings.HeadersEnd();
            }

            HttpRequest cr = null;
            // Any parser exception is swallowed and reported as false, with this request left
            // unchanged.
            try
            {
                cr = HttpParser.ParseRequestHeaders(headerText);
            }
            catch (Exception)
            {
            }

            if (cr == null)
                return false;
            // Fields are assigned directly, bypassing the Path and Scheme setters, so the parsed
            // pathBytes and scheme are used as they are. The parsed header list becomes this
            // object's list without a copy, and Encoding is not taken from it.
            this.Method = cr.Method;
            this.path = cr.path;
            this.pathBytes = cr.pathBytes;
            this.scheme = cr.scheme;
            this.HttpVersion = cr.HttpVersion;
            this.userInfo = cr.userInfo;
            this.Headers = cr.Headers;
            return true;
        }

        [Tag("Returns current Request Headers as a byte array.")]
        public byte[] GetRequestBytes(bool includeRequestLine, bool includeTerminator, bool includeAbsoluteUri)
        {
            return this.GetRequestBytes(includeRequestLine, includeTerminator, includeAbsoluteUri, null);
        }

        [Tag("Returns current Request Headers as a byte array.")]
        public byte[] GetRequestBytes(bool includeRequestLine, bool includeTerminator, bool includeAbsoluteUri, string host)
        {
            if (!includeRequestLine)
            {
                return this.Encoding.GetBytes(this.GetRequestText(false, includeTerminator, false));
            }
            // Ugly code because if string encoding is UTF-8 then calculating request line
            // length is not as easy as just concatenating the request line strings, and
            // then calculating the length.

            byte[] byteMethod = System.Text.Encoding.ASCII.GetBytes(this.Method);
            // Method and version are encoded as ASCII. The URI prefix, host and headers use
            // this.Encoding, and the path is written as the stored pathBytes.
            byte[] byteVersion = System.Text.Encoding.ASCII.GetBytes(this.HttpVersion);
            byte[] byteHeaders = this.Encoding.GetBytes(this.GetRequestText(false, includeTerminator, false)); // no status line

            // Concatenate all parts of the request line together to build entire request line.
            System.IO.MemoryStream msRawRequest = new System.IO.MemoryStream(byteHeaders.Length + 1024);
            msRawRequest.Write(byteMethod, 0, byteMethod.Length);
            msRawRequest.WriteByte((byte)' ');
            // A non-ConnectMethod request with includeAbsoluteUri writes scheme, SchemeSeparator,
            // userInfo and host, and then the else below appends pathBytes. There, a null host is
            // read from the HostHeaderName header. A ConnectMethod request writes the host
            // argument if given, and pathBytes otherwise.
            if (includeAbsoluteUri && !PatternMatcher.EqualsIgnoreCase(App2.ResourceStrings.ConnectMethod(), this.Method))
            {
                if (host == null)
                    host = this[App2.ResourceStrings.HostHeaderName()];
                byte[] byteUri = this.Encoding.GetBytes(this.scheme + App2.ResourceStrings.SchemeSeparator() + this.userInfo + host);
                msRawRequest.Write(byteUri, 0, byteUri.Length);
            }
            if (PatternMatcher.EqualsIgnoreCase(App2.ResourceStrings.ConnectMethod(), this.Method) && host != null)
            {
                byte[] byteT = this.Encoding.GetBytes(host);
                msRawRequest.Write(byteT, 0, byteT.Length);
            }
            else
                msRawRequest.Write(this.pathBytes, 0, this.pathBytes.Length);
            msRawRequest.WriteByte((byte)' ');
            msRawRequest.Write(byteVersion, 0, byteVersion.Length);
            msRawRequest.WriteByte((byte)'\r');
            msRawRequest.WriteByte((byte)'\n');
            msRawRequest.Write(byteHeaders, 0, byteHeaders.Length);
            return msRawRequest.ToArray();
        }

        [Tag("Returns current Request Headers as a string.")]
        public string GetRequestText(bool includeRequestLine, bool includeTerminator, bool includeAbsoluteUri)
        {
            StringBuilder retVal = new StringBuilder(512);

            // Request line first, if requested.
            if (includeRequestLine)
            {
                // The absolute form is used only for non-ConnectMethod requests and takes its host
                // from the HostHeaderName header. Both formats receive the Path string, not
                // pathBytes.
                if (includeAbsoluteUri && !PatternMatcher.EqualsIgnoreCase(App2.ResourceStrings.ConnectMethod(), this.Method))
                {
                    retVal.AppendFormat(App2.ResourceStrings.AbsoluteRequestLineFormat(), this.Method, this.scheme, this.userInfo, this[App2.ResourceStrings.HostHeaderName()], this.Path, this.HttpVersion);
                }
                else
                    retVal.AppendFormat(App2.ResourceStrings.RequestLineFormat(), this.Method, this.Path, this.HttpVersion);
            }

            // Now the headers
            try
            {
                Lock();

                // Each header is written once in stored order, duplicates included. The lock keeps
                // the list from changing while it is read.
                for (int i = 0; i < this.Headers.Count; i++)
                {
                    retVal.AppendFormat(App2.ResourceStrings.HeaderLineFormat(), this.Headers[i].Name, this.Headers[i].Value);
                }
            }

            finally
            {
                Unlock();
            }

            // Now the terminator, if requested.
            if (includeTerminator)
                retVal.Append(App2.ResourceStrings.HeaderTerminator());

            return retVal.ToString();
        }

        [Tag("Returns a string representing the HTTP Request.")]
        public string GetRequestText(bool includeRequestLine, bool includeTerminator)
        {
            return this.GetRequestText(includeRequestLine, includeTerminator, false);
        }

        [Tag("Returns a string representing the HTTP Request.")]
        public override string ToString()
        {
            return this.GetRequestText(true, false, false);
        }
    }

    #endregion
}
