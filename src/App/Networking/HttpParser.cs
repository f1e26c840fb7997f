using System;
using System.Text;
using Articles;
using Relay;

namespace App.Networking
{
    /// <summary>
    /// Finds the parts of HTTP messages: the end of a header block, the request line, header
    /// lines; builds request and response header objects from text.
    /// </summary>
    internal static class HttpParser
    {
        /// <summary>
        /// Scans for the blank line that ends the headers. position is where the scan resumes and,
        /// on success, the last byte of the terminator. A bare-LF terminator is reported.
        /// </summary>
        private static bool FindHeaderEnd(byte[] data, ref int position, long length, out int warning)
        {
            warning = 0;
            int i = Math.Max(position, 0);
            for (; i < length; i++)
            {
                if (data[i] != 10)
                {
                    continue;
                }
                if (i + 1 < length && data[i + 1] == 10)
                {
                    position = i + 1;
                    warning = 1;
                    return true;
                }
                if (i + 2 < length && data[i + 1] == 13 && data[i + 2] == 10)
                {
                    position = i + 2;
                    if (i == 0 || data[i - 1] != 13)
                    {
                        warning = 2;
                    }
                    return true;
                }
            }
            // Resumes a few bytes back, so a terminator split across reads is still found.
            position = (int)Math.Max(0, length - 3);
            return false;
        }

        internal static bool fsk(byte[] data, ref int position, long length, out OptionFlags warning)
        {
            int found;
            bool result = FindHeaderEnd(data, ref position, length, out found);
            warning = found == 1 ? OptionFlags.valHTTPVersionMissing : (found == 2 ? OptionFlags.valUnexpectedServerHTTPStatus : OptionFlags.None);
            return result;
        }

        internal static bool fsk(byte[] data, ref int position, long length, out mh warning)
        {
            int found;
            bool result = FindHeaderEnd(data, ref position, length, out found);
            warning = found == 1 ? mh.hka : (found == 2 ? mh.hkb : mh.hjz);
            return result;
        }

        /// <summary>
        /// headersEnd is where the terminator starts, bodyStart the first byte after it.
        /// </summary>
        internal static bool FindEndOfHeaders(byte[] data, out int headersEnd, out int bodyStart, out OptionFlags warning)
        {
            int position = 0;
            headersEnd = 0;
            bodyStart = 0;
            if (!fsk(data, ref position, data.Length, out warning))
            {
                return false;
            }
            bodyStart = position + 1;
            headersEnd = position;
            while (headersEnd > 0 && (data[headersEnd] == 10 || data[headersEnd] == 13))
            {
                headersEnd--;
            }
            headersEnd++;
            return true;
        }

        /// <summary>
        /// Splits the request line: urlStart and urlLength locate the URL, headersStart is the
        /// first byte after the line. warning tells of a line missing its version.
        /// </summary>
        internal static void fsk(byte[] data, out int urlStart, out int urlLength, out int headersStart, out string warning)
        {
            urlStart = 0;
            urlLength = 0;
            headersStart = 0;
            warning = string.Empty;
            int lineEnd = Array.IndexOf<byte>(data, 10);
            if (lineEnd < 0)
            {
                return;
            }
            headersStart = lineEnd + 1;
            int firstSpace = Array.IndexOf<byte>(data, 32, 0, lineEnd);
            if (firstSpace < 1)
            {
                return;
            }
            urlStart = firstSpace + 1;
            int lastSpace = Array.LastIndexOf<byte>(data, 32, lineEnd - 1, lineEnd - urlStart);
            if (lastSpace < urlStart)
            {
                warning = "The request line has no HTTP version.";
                int end = lineEnd > 0 && data[lineEnd - 1] == 13 ? lineEnd - 1 : lineEnd;
                urlLength = end - urlStart;
                return;
            }
            urlLength = lastSpace - urlStart;
        }

        /// <summary>
        /// Adds "Name: value" lines from start on to the headers; a line without a colon is
        /// skipped and reported in error.
        /// </summary>
        internal static bool ParseHeaderLines(HttpHeaderCollection headers, string[] lines, int start, ref string error)
        {
            bool ok = true;
            for (int i = start; i < lines.Length; i++)
            {
                string line = lines[i].TrimEnd('\r');
                if (line.Length == 0)
                {
                    continue;
                }
                int colon = line.IndexOf(':');
                if (colon <= 0)
                {
                    ok = false;
                    error += "Header line without a colon: " + line + Environment.NewLine;
                    continue;
                }
                headers.Add(line.Substring(0, colon).Trim(), line.Substring(colon + 1).Trim());
            }
            return ok;
        }

        internal static bool fsk(HttpHeaderCollection headers, string[] lines, int start, ref string error)
        {
            return ParseHeaderLines(headers, lines, start, ref error);
        }

        private static string[] SplitLines(string text)
        {
            return text.Replace("\r\n", "\n").Trim('\n').Split('\n');
        }

        /// <summary>
        /// A request from its header text, or null when the request line does not parse.
        /// </summary>
        internal static HttpRequest ParseRequestHeaders(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return null;
            }
            string[] lines = SplitLines(text.TrimStart('\r', '\n'));
            string[] parts = lines[0].Split(' ');
            if (parts.Length < 2)
            {
                return null;
            }
            HttpRequest request = new HttpRequest(ProxySettings.DefaultEncoding);
            request.Method = parts[0].ToUpperInvariant();
            string url = parts[1];
            int schemeEnd = url.IndexOf("://", StringComparison.Ordinal);
            if (schemeEnd > 0)
            {
                request.Scheme = url.Substring(0, schemeEnd);
                string rest = url.Substring(schemeEnd + 3);
                int pathStart = rest.IndexOfAny(new char[] { '/', '?' });
                string host = pathStart < 0 ? rest : rest.Substring(0, pathStart);
                url = pathStart < 0 ? "/" : rest.Substring(pathStart);
                request.Add(App2.ResourceStrings.agiy(), host);
            }
            request.Path = url;
            if (parts.Length > 2)
            {
                request.HttpVersion = parts[parts.Length - 1].ToUpperInvariant();
            }
            string error = string.Empty;
            ParseHeaderLines(request, lines, 1, ref error);
            return request;
        }

        internal static HttpRequest fsl(string text)
        {
            return ParseRequestHeaders(text);
        }

        /// <summary>
        /// A response from its header text, or null when the status line does not parse.
        /// </summary>
        internal static HttpResponse ParseResponseHeaders(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return null;
            }
            string[] lines = SplitLines(text.TrimStart('\r', '\n'));
            string[] parts = lines[0].Split(new char[] { ' ' }, 3);
            int statusCode;
            if (parts.Length < 2 || !int.TryParse(parts[1], out statusCode))
            {
                return null;
            }
            HttpResponse response = new HttpResponse(ProxySettings.DefaultEncoding);
            response.HttpVersion = parts[0].ToUpperInvariant();
            response.SetStatus2(statusCode, parts.Length > 2 ? parts[2] : string.Empty);
            string error = string.Empty;
            ParseHeaderLines(response, lines, 1, ref error);
            return response;
        }

        internal static HttpResponse fsn(string text)
        {
            return ParseResponseHeaders(text);
        }
    }

    /// <summary>
    /// A growable byte buffer (also named GrowableBuffer) whose underlying array is read in
    /// place.
    /// </summary>
    public class MemoryBuffer : System.IO.MemoryStream
    {
        /// <summary>
        /// forRequest: sized for a request, else for a response.
        /// </summary>
        public MemoryBuffer(bool forRequest) : base(forRequest ? 4096 : 16384)
        {
        }

        public MemoryBuffer(int capacity) : base(Math.Max(capacity, 0))
        {
        }

        public MemoryBuffer() : base()
        {
        }

        /// <summary>
        /// Grows the buffer to hold the expected total at once.
        /// </summary>
        internal void fvn(uint expectedLength)
        {
            if (expectedLength > Capacity && expectedLength < int.MaxValue)
            {
                Capacity = (int)expectedLength;
            }
        }
    }

    /// <summary>
    /// Follows a chunked body as its bytes arrive: knows when the last chunk has come, how many
    /// bytes past it belong to the next message, and how many body bytes it held.
    /// </summary>
    public class ChunkDecoder
    {
        private mk state = mk.ReadingSize;

        private long chunkRemaining;

        private long sizeValue;

        private int excess;

        private long decodedLength;

        internal mk fss()
        {
            return state;
        }

        /// <summary>
        /// Bytes that came after the end of the body.
        /// </summary>
        internal int fst()
        {
            return excess;
        }

        /// <summary>
        /// The body's length once decoded.
        /// </summary>
        internal long fsu()
        {
            return decodedLength;
        }

        internal void fss(byte[] data, int offset, int count)
        {
            for (int i = offset; i < offset + count; i++)
            {
                if (state >= mk.Completed)
                {
                    if (state != mk.hma)
                    {
                        state = mk.hlz;
                        excess += offset + count - i;
                    }
                    return;
                }
                byte b = data[i];
                switch (state)
                {
                    case mk.ReadingSize:
                        int digit = HexValue(b);
                        if (digit >= 0)
                        {
                            sizeValue = sizeValue * 16 + digit;
                        }
                        else if (b == 59 || b == 32 || b == 9)
                        {
                            state = mk.ReadingExtension;
                        }
                        else if (b == 13)
                        {
                            state = mk.ReadingSizeLineEnd;
                        }
                        else
                        {
                            state = mk.hma;
                        }
                        break;
                    case mk.ReadingExtension:
                        if (b == 13)
                        {
                            state = mk.ReadingSizeLineEnd;
                        }
                        break;
                    case mk.ReadingSizeLineEnd:
                        if (b != 10)
                        {
                            state = mk.hma;
                            break;
                        }
                        chunkRemaining = sizeValue;
                        decodedLength += sizeValue;
                        sizeValue = 0;
                        state = chunkRemaining == 0 ? mk.ReadingTrailer : mk.ReadingData;
                        break;
                    case mk.ReadingData:
                        long take = Math.Min(chunkRemaining, offset + count - i);
                        chunkRemaining -= take;
                        i += (int)take - 1;
                        if (chunkRemaining == 0)
                        {
                            state = mk.ReadingDataEnd;
                        }
                        break;
                    case mk.ReadingDataEnd:
                        if (b == 13)
                        {
                            break;
                        }
                        state = b == 10 ? mk.ReadingSize : mk.hma;
                        break;
                    case mk.ReadingTrailer:
                        if (b == 13)
                        {
                            state = mk.ReadingFinalLineEnd;
                        }
                        else
                        {
                            state = mk.ReadingTrailerLineEnd;
                        }
                        break;
                    case mk.ReadingTrailerLineEnd:
                        if (b == 10)
                        {
                            state = mk.ReadingTrailer;
                        }
                        break;
                    case mk.ReadingFinalLineEnd:
                        state = b == 10 ? mk.Completed : mk.hma;
                        break;
                }
            }
        }

        private static int HexValue(byte b)
        {
            if (b >= 48 && b <= 57)
            {
                return b - 48;
            }
            if (b >= 65 && b <= 70)
            {
                return b - 55;
            }
            if (b >= 97 && b <= 102)
            {
                return b - 87;
            }
            return -1;
        }
    }
}
