/*
 * Models an HTTP response head on the shared header list: version, a numeric StatusCode and a
 * StatusText that SetStatus2 formats from the same code. Header text is built from the optional
 * status line and the headers in stored order, then encoded as a whole with Encoding. ParseHeaders
 * goes through HttpParser and, on success, takes the parsed version and header list and rebuilds
 * the status.
 */
namespace Relay
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Text;
    using App.Networking;

    #region HttpResponse

    public class HttpResponse : HttpHeaderCollection, ICloneable, IEnumerable<HttpHeader>, IEnumerable
    {
        [Tag("Status code from HTTP Response. Call SetStatus() instead of manipulating directly.")]
        public int StatusCode;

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
            // As with requests, fields are copied shallowly and the header list is rebuilt from
            // fresh HttpHeader objects, which gives the clone its own list and lock.
            HttpResponse newObj = (HttpResponse)this.MemberwiseClone();

            try
            {
                Lock();

                newObj.Headers = new List<HttpHeader>(this.Headers.Count);
                foreach (HttpHeader h in this.Headers)
                {
                    newObj.Headers.Add(new HttpHeader(h.Name, h.Value));
                }
            }

            finally
            {
                Unlock();
            }

            return newObj;
        }

        public override int GetEstimatedLength()
        {
            // With version, status text and one header name and value measuring 8, 6, 4 and 5, the
            // estimate is 3+8+6+(4+4+5)+2 = 32.
            int iRetVal = 3; // 2 x CRLF + null token
            iRetVal += PatternMatcher.GetLength(this.HttpVersion);
            iRetVal += PatternMatcher.GetLength(this.StatusText);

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

        [System.Runtime.CompilerServices.SpecialName]
        public string GetReasonPhrase()
        {
            // Returns empty when StatusText is empty, has no space, or begins with one, so "200"
            // and " OK" both give String.Empty. Otherwise ByteUtil.TrimBefore is applied at the
            // space.
            if (string.IsNullOrEmpty(this.StatusText))
                return String.Empty;
            if (this.StatusText.IndexOf(' ') < 1)
                return String.Empty;
            return ByteUtil.TrimBefore(this.StatusText, ' ');
        }

        [System.Runtime.CompilerServices.SpecialName]
        public void SetStatusText(string reasonPhrase)
        {
            // Formats with the current StatusCode and changes only StatusText, so the code must be
            // set first.
            this.StatusText = String.Format(App2.ResourceStrings.StatusFormat(), this.StatusCode, reasonPhrase);
        }

        public void SetStatus2(int statusCode, string reasonPhrase)
        {
            // StatusText is formatted from the same statusCode that was just stored.
            this.StatusCode = statusCode;
            this.StatusText = String.Format(App2.ResourceStrings.StatusFormat(), statusCode, reasonPhrase);
        }

        [Tag("Status text from HTTP Response (e.g. '200 OK'). Call SetStatus() instead of manipulating directly.")]
        public string StatusText = String.Empty;

        public HttpResponse()
        {
        }

        public HttpResponse(int statusCode, string[] headerLines) : this(statusCode, App2.ResourceStrings.DefaultStatusText(), headerLines)
        {
        }

        public HttpResponse(int statusCode, string reasonPhrase, string[] headerLines)
        {
            // The two-argument constructor chains here with DefaultStatusText. The status is set
            // first, then the header lines are parsed, and the ref line output is ignored.
            SetStatus2(statusCode, reasonPhrase);

            if (headerLines != null)
            {
                string line1 = String.Empty;
                HttpParser.ParseHeaderLines(this, headerLines, 0, ref line1);
            }
        }

        public HttpResponse(Encoding encoding)
        {
            this.Encoding = encoding;
        }

        [Tag("Returns a byte[] representing the HTTP headers.")]
        public byte[] GetBytes(bool includeStatusLine, bool includeTerminator)
        {
            // The whole text, status line included, goes through Encoding. A request instead
            // encodes its method and version as ASCII.
            return this.Encoding.GetBytes(this.GetHeaderText(includeStatusLine, includeTerminator));
        }

        [Tag("Returns a string representing the HTTP headers.")]
        public string GetHeaderText(bool includeStatusLine, bool includeTerminator)
        {
            StringBuilder retVal = new StringBuilder(512);

            // Status line first, if requested.
            if (includeStatusLine)
                retVal.AppendFormat(App2.ResourceStrings.StatusLineFormat(), this.HttpVersion, this.StatusText);

            // Now the headers
            try
            {
                Lock();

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

        [Tag("Returns a string containing the HTTP Response headers.")]
        public override string ToString()
        {
            return this.GetHeaderText(true, false);
        }

        [Tag("Replaces the current Response header set using a string representing the new HTTP headers.")]
        public override bool ParseHeaders(string headerText)
        {
            if (String.IsNullOrEmpty(headerText))
            {
                throw new ArgumentException(App2.ResourceStrings.EmptyHeadersMessage());
            }

            if (!headerText.Contains(App2.ResourceStrings.HeadersEnd()))
            {
                headerText += App2.ResourceStrings.HeadersEnd();
            }

            HttpResponse cr = null;
            try
            {
                cr = HttpParser.ParseResponseHeaders(headerText);
            }
            catch (Exception)
            {
            }

            if (cr == null)
                return false;
            // StatusText is rebuilt through SetStatus2 from the parsed code and reason phrase
            // instead of being copied. The parsed header list is adopted without a copy, and a
            // parser exception gives false with nothing changed.
            this.SetStatus2(cr.StatusCode, cr.GetReasonPhrase());
            this.HttpVersion = cr.HttpVersion;
            this.Headers = cr.Headers;
            return true;
        }
    }

    #endregion
}
