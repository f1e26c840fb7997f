using System;
using System.IO;
using System.Net;
using System.Runtime.InteropServices;
using System.Security.Authentication;
using System.Text;
using Microsoft.Win32;
using Articles;

namespace App.Networking
{
    /// <summary>
    /// Small helpers on bytes, strings, hosts and endpoints used throughout the proxy.
    /// </summary>
    internal static class ByteUtil
    {
        public static readonly byte[] EmptyBytes = new byte[0];

        public static byte[] gnu { get { return EmptyBytes; } }

        public static byte[] CopyBytes(byte[] data)
        {
            return (byte[])data.Clone();
        }

        public static bool IsEmpty(byte[] data)
        {
            return data == null || data.Length == 0;
        }

        public static bool got(byte[] data)
        {
            return IsEmpty(data);
        }

        public static bool IsNullOrEmpty(byte[] data)
        {
            return IsEmpty(data);
        }

        public static bool IsBlank(string text)
        {
            return string.IsNullOrEmpty(text) || text.Trim().Length == 0;
        }

        public static string DescribeException(Exception ex)
        {
            if (ex == null)
            {
                return string.Empty;
            }
            StringBuilder text = new StringBuilder(ex.GetType().Name + ": " + ex.Message);
            for (Exception inner = ex.InnerException; inner != null; inner = inner.InnerException)
            {
                text.Append(" < " + inner.GetType().Name + ": " + inner.Message);
            }
            return text.ToString();
        }

        public static string gny(Exception ex)
        {
            return DescribeException(ex);
        }

        /// <summary>
        /// A hex and text dump of the first count bytes, bytesPerLine to a line.
        /// </summary>
        public static string gny(byte[] data, int bytesPerLine, int count, bool showText)
        {
            if (data == null)
            {
                return string.Empty;
            }
            count = Math.Min(count, data.Length);
            StringBuilder text = new StringBuilder();
            for (int line = 0; line < count; line += bytesPerLine)
            {
                int end = Math.Min(line + bytesPerLine, count);
                for (int i = line; i < end; i++)
                {
                    text.Append(data[i].ToString("X2")).Append(' ');
                }
                if (showText)
                {
                    text.Append(' ', (bytesPerLine - (end - line)) * 3);
                    for (int i = line; i < end; i++)
                    {
                        text.Append(data[i] < 32 || data[i] > 126 ? '.' : (char)data[i]);
                    }
                }
                text.AppendLine();
            }
            return text.ToString();
        }

        public static string gny(byte[] data, int bytesPerLine, int count)
        {
            return gny(data, bytesPerLine, count, true);
        }

        public static string gny(byte[] data, int bytesPerLine)
        {
            return gny(data, bytesPerLine, data == null ? 0 : data.Length, true);
        }

        /// <summary>
        /// The text before the first separator, or all of it.
        /// </summary>
        public static string TrimAfter(string text, char separator)
        {
            if (text == null)
            {
                return string.Empty;
            }
            int index = text.IndexOf(separator);
            return index < 0 ? text : text.Substring(0, index);
        }

        public static string gny(string text, char separator)
        {
            return TrimAfter(text, separator);
        }

        /// <summary>
        /// The text after the first separator, or all of it.
        /// </summary>
        public static string TrimBefore(string text, char separator)
        {
            if (text == null)
            {
                return string.Empty;
            }
            int index = text.IndexOf(separator);
            return index < 0 ? text : text.Substring(index + 1);
        }

        /// <summary>
        /// Splits "host:port" (or "[v6]:port"); port keeps its value when none is given.
        /// </summary>
        public static void SplitHostAndPort(string hostAndPort, out string host, ref int port)
        {
            host = hostAndPort == null ? string.Empty : hostAndPort.Trim();
            int colon = host.LastIndexOf(':');
            int bracket = host.LastIndexOf(']');
            if (colon > bracket && (bracket >= 0 || host.IndexOf(':') == colon))
            {
                int parsed;
                if (int.TryParse(host.Substring(colon + 1), out parsed))
                {
                    port = parsed;
                }
                host = host.Substring(0, colon);
            }
            if (host.StartsWith("[", StringComparison.Ordinal) && host.EndsWith("]", StringComparison.Ordinal))
            {
                host = host.Substring(1, host.Length - 2);
            }
        }

        public static void gny(string hostAndPort, out string host, ref int port)
        {
            SplitHostAndPort(hostAndPort, out host, ref port);
        }

        /// <summary>
        /// Whether two "host[:port]" values name the same origin, a missing port being the
        /// default one.
        /// </summary>
        public static bool gny(string first, string second, int defaultPort)
        {
            int firstPort = defaultPort;
            int secondPort = defaultPort;
            string firstHost;
            string secondHost;
            SplitHostAndPort(first, out firstHost, ref firstPort);
            SplitHostAndPort(second, out secondHost, ref secondPort);
            return firstPort == secondPort && string.Equals(firstHost, secondHost, StringComparison.OrdinalIgnoreCase);
        }

        public static bool gny(ClientRequest request)
        {
            return request != null && request.GetHeaders() != null;
        }

        public static string gnz(string text, char separator)
        {
            return TrimBefore(text, separator);
        }

        /// <summary>
        /// URL-decodes text (user name and password from a URL).
        /// </summary>
        public static string goo(string text)
        {
            return Uri.UnescapeDataString(text ?? string.Empty);
        }

        /// <summary>
        /// Text for a header value: line breaks become spaces.
        /// </summary>
        public static string gof(string text)
        {
            return (text ?? string.Empty).Replace('\r', ' ').Replace('\n', ' ').Trim();
        }

        /// <summary>
        /// Whether the host is a plain name without dots.
        /// </summary>
        public static bool gox(string host)
        {
            IPAddress address;
            return !string.IsNullOrEmpty(host) && host.IndexOf('.') < 0 && !IPAddress.TryParse(host.Trim('[', ']'), out address);
        }

        /// <summary>
        /// Whether the host is this machine (loopback, localhost or the machine's name).
        /// </summary>
        public static bool goz(string host)
        {
            return IsLoopbackHost(host) || string.Equals(host, Environment.MachineName, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Whether the host is a loopback address.
        /// </summary>
        public static bool IsLoopbackHost(string hostAndPort)
        {
            int port = 0;
            string host;
            SplitHostAndPort(hostAndPort, out host, ref port);
            if (string.Equals(host, "localhost", StringComparison.OrdinalIgnoreCase) || string.Equals(host, "localhost.", StringComparison.OrdinalIgnoreCase))
            {
                return true;
            }
            IPAddress address;
            return IPAddress.TryParse(host, out address) && IPAddress.IsLoopback(address);
        }

        /// <summary>
        /// Whether the transfer has a response with headers.
        /// </summary>
        public static bool IsPresent(HttpTransfer transfer)
        {
            return transfer != null && transfer.ResponseMessage() != null;
        }

        public static bool gny(HttpTransfer transfer)
        {
            return IsPresent(transfer);
        }

        public static bool MethodRequiresBody(string method)
        {
            return method == "POST" || method == "PUT" || method == "PROPPATCH" || method == "PATCH" || method == "LOCK";
        }

        /// <summary>
        /// Whether the method is one of the RPC-over-HTTP verbs whose body is streamed.
        /// </summary>
        public static bool gpf(string method)
        {
            return method == "RPC_IN_DATA" || method == "RPC_OUT_DATA";
        }

        /// <summary>
        /// A true value: "true", "yes" or a non-zero number.
        /// </summary>
        public static bool gpg(string text)
        {
            int number;
            if (int.TryParse(text, out number))
            {
                return number != 0;
            }
            return string.Equals(text, "true", StringComparison.OrdinalIgnoreCase) || string.Equals(text, "yes", StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// The name a host's certificate is made for: an IPv6 literal loses its brackets.
        /// </summary>
        public static string gog(string host)
        {
            if (host != null && host.StartsWith("[", StringComparison.Ordinal) && host.EndsWith("]", StringComparison.Ordinal))
            {
                return host.Substring(1, host.Length - 2);
            }
            return host;
        }

        /// <summary>
        /// HTML-encodes text for an error page.
        /// </summary>
        public static string gon(string text)
        {
            return WebUtility.HtmlEncode(text);
        }

        /// <summary>
        /// A content type from a file's extension.
        /// </summary>
        public static string gov(string file)
        {
            switch ((Path.GetExtension(file) ?? string.Empty).ToLowerInvariant())
            {
                case ".htm":
                case ".html":
                    return "text/html";
                case ".txt":
                    return "text/plain";
                case ".css":
                    return "text/css";
                case ".js":
                    return "application/javascript";
                case ".json":
                    return "application/json";
                case ".xml":
                    return "text/xml";
                case ".png":
                    return "image/png";
                case ".gif":
                    return "image/gif";
                case ".jpg":
                case ".jpeg":
                    return "image/jpeg";
                default:
                    return "application/octet-stream";
            }
        }

        /// <summary>
        /// "host:port" of a gateway as endpoints, or null when it does not resolve.
        /// </summary>
        public static IPEndPoint[] gpb(string gateway)
        {
            int port = 80;
            string host;
            SplitHostAndPort(TrimAfter(gateway, ';'), out host, ref port);
            try
            {
                IPAddress[] addresses = DnsCache.ResolveAddresses(host, true, null);
                IPEndPoint[] points = new IPEndPoint[addresses.Length];
                for (int i = 0; i < addresses.Length; i++)
                {
                    points[i] = new IPEndPoint(addresses[i], port);
                }
                return points.Length > 0 ? points : null;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// A proxy answer "host:port" (the first of a list) as an endpoint, or null.
        /// </summary>
        public static IPEndPoint ParseEndPoint(string text)
        {
            IPEndPoint[] points = gpb(text);
            return points == null ? null : points[0];
        }

        /// <summary>
        /// The value of name=value inside a header value, or null.
        /// </summary>
        public static string ExtractToken(string headerValue, string tokenName)
        {
            if (headerValue == null || tokenName == null)
            {
                return null;
            }
            foreach (string part in headerValue.Split(';', ','))
            {
                int equals = part.IndexOf('=');
                if (equals > 0 && string.Equals(part.Substring(0, equals).Trim(), tokenName, StringComparison.OrdinalIgnoreCase))
                {
                    return part.Substring(equals + 1).Trim().Trim('"');
                }
            }
            return null;
        }

        public static int GetDword(RegistryKey key, string name, int defaultValue)
        {
            object value = key.GetValue(name, defaultValue);
            return value is int ? (int)value : defaultValue;
        }

        /// <summary>
        /// Parses a list such as "tls1.2;tls1.1" into protocols; None when nothing is known.
        /// </summary>
        public static SslProtocols ParseSslProtocols(string text)
        {
            SslProtocols protocols = SslProtocols.None;
            foreach (string part in text.Split(';', ',', ' '))
            {
                switch (part.Trim().ToLowerInvariant())
                {
                    case "ssl3":
                        protocols |= SslProtocols.Ssl3;
                        break;
                    case "tls1.0":
                        protocols |= SslProtocols.Tls;
                        break;
                    case "tls1.1":
                        protocols |= SslProtocols.Tls11;
                        break;
                    case "tls1.2":
                        protocols |= SslProtocols.Tls12;
                        break;
                }
            }
            return protocols;
        }

        /// <summary>
        /// Frees memory WinHTTP allocated (Windows only).
        /// </summary>
        public static void FreeMemory(IntPtr memory)
        {
            if (memory != IntPtr.Zero)
            {
                GlobalFree(memory);
            }
        }

        [DllImport("kernel32.dll")]
        private static extern IntPtr GlobalFree(IntPtr memory);

        /// <summary>
        /// Whether a chunked body starting at start is complete in the buffer. chunkStart is where
        /// the last unfinished chunk begins (to resume from), end one past the final chunk.
        /// </summary>
        public static bool gny(ProxySession session, MemoryBuffer buffer, long start, out long chunkStart, out long end)
        {
            byte[] data = buffer.GetBuffer();
            long length = buffer.Length;
            long position = start;
            chunkStart = start;
            end = -1;
            while (position < length)
            {
                chunkStart = position;
                long lineEnd = position;
                while (lineEnd + 1 < length && !(data[lineEnd] == 13 && data[lineEnd + 1] == 10))
                {
                    lineEnd++;
                }
                if (lineEnd + 1 >= length)
                {
                    return false;
                }
                string sizeText = Encoding.ASCII.GetString(data, (int)position, (int)(lineEnd - position));
                int semicolon = sizeText.IndexOf(';');
                if (semicolon >= 0)
                {
                    sizeText = sizeText.Substring(0, semicolon);
                }
                long size;
                if (!long.TryParse(sizeText.Trim(), System.Globalization.NumberStyles.HexNumber, null, out size) || size < 0)
                {
                    AppRuntime.fly(session, ExtendedFlags.ProtocolViolationInRequest, true, true, "Bad chunk size: " + sizeText);
                    return false;
                }
                position = lineEnd + 2;
                if (size == 0)
                {
                    // The trailers end with an empty line.
                    while (true)
                    {
                        long trailerEnd = position;
                        while (trailerEnd + 1 < length && !(data[trailerEnd] == 13 && data[trailerEnd + 1] == 10))
                        {
                            trailerEnd++;
                        }
                        if (trailerEnd + 1 >= length)
                        {
                            return false;
                        }
                        bool empty = trailerEnd == position;
                        position = trailerEnd + 2;
                        if (empty)
                        {
                            end = position;
                            return true;
                        }
                    }
                }
                position += size + 2;
            }
            if (position == length)
            {
                chunkStart = position;
            }
            return false;
        }
    }
}
