/*
 * Runs the upstream half of one proxied exchange for a ProxySession. It finds or opens a
 * ResponseChannel and sends the client's request and body through it. It then reads the reply into
 * responseBuffer, parses the status line and headers, and either keeps the body or forwards it to
 * the client as it arrives. Connection setup is a phase machine: BeginTransfer creates a
 * TransferState, and RunStateMachine moves it through gateway choice, channel reuse, DNS, socket
 * connect and the secure step; on Done or Aborted it clears State and invokes the caller's
 * callback. SendRequestBody needs the Channel that machine leaves behind and throws without one,
 * while ReceiveLoop falls back to FetchFtpResponse when there is none. SetFileResponse and the
 * LoadFrom methods build a response from a file, stream or byte array with no network use.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Security;
using System.Security.Authentication;
using System.Text;
using System.Threading;
using Articles;
using Relay;
namespace App.Networking
{
    /// <summary>
    /// One instance serves one ProxySession, given as owner. It is reused across calls to Reset,
    /// which returns every response offset and the buffer to their starting state.
    /// </summary>
    public class HttpTransfer
    {
        /// <summary>
        /// Set in the Resolve phase when State.Endpoints is non-null, cleared by Reset and
        /// ConnectThroughSocks, and overwritten from Channel.fwl() in SendRequestBody.
        /// ReportConnectError and the Secure phase branch on it.
        /// </summary>
        internal bool Connected;
        /// <summary>
        /// Number of response bytes read into responseBuffer, header bytes included.
        /// DiscardInterimResponse resets it to the new buffer length and ResetBodyBuffer subtracts
        /// bodyOffset. BufferedLength exposes it only while a buffer exists.
        /// </summary>
        internal long TotalBytes;
        /// <summary>
        /// Upstream connection, null when none is held. FinishChannel passes it to
        /// ChannelFactory.fyt.fvf and nulls it. ResponseWaiter also nulls it on a tunnel session's
        /// transfer after taking the socket.
        /// </summary>
        public ResponseChannel Channel;
        /// <summary>
        /// Size of the read array that ReceiveLoop allocates per call; the static constructor sets
        /// 32768.
        /// </summary>
        internal static int BufferSize;
        /// <summary>
        /// Both socket buffer sizes start at -1, and ConnectToAny applies a size only when it is
        /// zero or more, so by default the socket keeps its own sizes.
        /// </summary>
        internal static int SendBufferSize;
        internal static int ReceiveBufferSize;
        /// <summary>
        /// Read once in the static constructor from the feature flag keyed by ahtj, with 300000 as
        /// the fallback.
        /// </summary>
        internal static int ConnectTimeout;
        /// <summary>
        /// Non-null only while the connect phase machine is running. CompleteTransfer nulls it
        /// before calling back, and RunStateMachine throws if it finds it null.
        /// </summary>
        internal TransferState State;
        private ProxySession session;
        /// <summary>
        /// Parsed upstream response. It stays null until ReadResponseHeaders parses a status line,
        /// and DiscardInterimResponse sets it back to null so the next header block can be parsed.
        /// </summary>
        private HttpResponse response;
        /// <summary>
        /// Raw upstream bytes, headers first. bodyOffset, headerScanPosition, chunkScanPosition and
        /// forwardedBytes are offsets into it, so replacing the buffer means moving them too.
        /// </summary>
        private MemoryBuffer responseBuffer;
        /// <summary>
        /// Index of the first body byte in responseBuffer. It is zero while the header end has not
        /// been found; FindHeaderEnd sets it and DiscardInterimResponse, ResetBodyBuffer and
        /// TrimParsedChunks return it to zero.
        /// </summary>
        private int bodyOffset;
        /// <summary>
        /// Passed by ref to HttpParser.fsk so each read resumes the header-end search where the
        /// previous one stopped, instead of rescanning from index 0.
        /// </summary>
        private int headerScanPosition;
        /// <summary>
        /// Set once ForwardToClient has attempted to send the headers to the client. ReceiveLoop
        /// checks it when reporting a failure.
        /// </summary>
        private bool headersForwarded;
        /// <summary>
        /// Part of responseBuffer already sent to the client. ForwardToClient sends from here to
        /// the end and then moves it to Length.
        /// </summary>
        private long forwardedBytes;
        /// <summary>
        /// Resume position for the body scan done by ByteUtil.gny. A value of -1 means no scan has
        /// run yet, and ReceiveLoop tests for that before calling TrimParsedChunks.
        /// </summary>
        private long chunkScanPosition;
        /// <summary>
        /// Network path: an empty MemoryBuffer is created so ReceiveLoop can append to it straight
        /// away.
        /// </summary>
        internal HttpTransfer(ProxySession owner)
        {
            chunkScanPosition = -1L;
            session = owner;
            responseBuffer = new MemoryBuffer(false);
        }
        /// <summary>
        /// Builds the response from a header string with HttpParser.fsn and leaves responseBuffer
        /// null. BufferedLength then returns -1 and FindHeaderEnd returns false until Reset(true)
        /// supplies a buffer.
        /// </summary>
        internal HttpTransfer(ProxySession owner, string headers)
        {
            chunkScanPosition = -1L;
            session = owner;
            response = HttpParser.fsn(headers);
        }
        internal bool IsHeadersForwarded()
        {
            return headersForwarded;
        }
        /// <summary>
        /// Returns the transfer to its pre-response state. keepBuffer chooses between a fresh empty
        /// buffer and none. The response and the forwarded-headers mark are dropped, and a held
        /// Channel is released through Channel.ful after a call to AppRuntime.flz. Connected is
        /// cleared, and session.gfe(nx.gfo, false) is called last.
        /// </summary>
        internal void Reset(bool keepBuffer)
        {
            if (keepBuffer)
            {
                responseBuffer = new MemoryBuffer(false);
            }
            else
            {
                responseBuffer = null;
            }
            // The chained assignment zeroes forwardedBytes, headerScanPosition and bodyOffset,
            // then TotalBytes, in a single statement.
            TotalBytes = (forwardedBytes = (headerScanPosition = (bodyOffset = 0)));
            chunkScanPosition = -1L;
            response = null;
            headersForwarded = false;
            if (Channel != null)
            {
                AppRuntime.flz(App2.ResourceStrings.ahmt());
                Channel.ful();
                Channel = null;
            }
            Connected = false;
            session.gfe(nx.gfo, false);
        }
        /// <summary>
        /// The -1 result separates "no buffer at all" from a buffer that holds 0 bytes.
        /// </summary>
        internal long BufferedLength()
        {
            if (responseBuffer != null)
            {
                return TotalBytes;
            }
            return -1L;
        }
        /// <summary>
        /// Copies the body without consuming the buffer. It returns ByteUtil.gnu while the header
        /// end is unknown (bodyOffset below 1), when there is no buffer, or when nothing follows
        /// the headers. For example, Length 1500 with bodyOffset 300 gives a 1200-byte copy.
        /// </summary>
        internal byte[] GetBufferedBody()
        {
            if (bodyOffset < 1 || responseBuffer == null || responseBuffer.Length < 1L)
            {
                return ByteUtil.gnu;
            }
            int length = (int)responseBuffer.Length - bodyOffset;
            if (length < 1)
            {
                return ByteUtil.gnu;
            }
            byte[] body = new byte[length];
            Buffer.BlockCopy(responseBuffer.GetBuffer(), bodyOffset, body, 0, length);
            return body;
        }
        /// <summary>
        /// Takes the body bytes and then disposes the buffer, on the normal and the out-of-memory
        /// path alike, so responseBuffer is null afterwards. responseBuffer must be non-null on
        /// entry because its Length is read first. A buffer of exactly bodyOffset bytes returns
        /// ByteUtil.gnu.
        /// </summary>
        internal byte[] TakeBody()
        {
            long length = responseBuffer.Length - bodyOffset;
            if (length < 1L)
            {
                DisposeBuffer();
                return ByteUtil.gnu;
            }
            byte[] body;
            try
            {
                body = new byte[length];
                Buffer.BlockCopy(responseBuffer.GetBuffer(), bodyOffset, body, 0, body.Length);
            }
            catch (OutOfMemoryException ex)
            {
                AppRuntime.flz(ex, App2.ResourceStrings.ahmu());
                body = Encoding.ASCII.GetBytes(App2.ResourceStrings.ahmv());
                session.ggk();
            }
            DisposeBuffer();
            return body;
        }
        internal void DisposeBuffer()
        {
            if (responseBuffer != null)
            {
                responseBuffer.Dispose();
                responseBuffer = null;
            }
        }
        /// <summary>
        /// Returns an empty string when no response exists. Otherwise it takes the header named
        /// afcz, passes any non-empty value with ';' to ByteUtil.gny, and returns the trimmed
        /// result.
        /// </summary>
        public string ContentType()
        {
            if (ResponseMessage() == null)
            {
                return string.Empty;
            }
            string contentType = ResponseMessage()[App2.ResourceStrings.afcz()];
            if (contentType.Length > 0)
            {
                contentType = ByteUtil.gny(contentType, ';').Trim();
            }
            return contentType;
        }
        /// <summary>
        /// session.gee.gme is stamped in SendRequestBody just before the request is written, and
        /// gmg on the first successful read in ReceiveLoop. The cast truncates fractions, and a
        /// negative or zero span, such as an unset stamp, returns 0.
        /// </summary>
        public int ConnectMilliseconds()
        {
            TimeSpan elapsed = session.gee.gmg - session.gee.gme;
            int milliseconds = (int)elapsed.TotalMilliseconds;
            if (milliseconds <= 0)
            {
                return 0;
            }
            return milliseconds;
        }
        /// <summary>
        /// Measures from the request-send stamp to gmi, which ReceiveLoop stamps when reading ends.
        /// It is clamped to 0 in the same way as ConnectMilliseconds.
        /// </summary>
        public int TotalMilliseconds()
        {
            TimeSpan elapsed = session.gee.gmi - session.gee.gme;
            int milliseconds = (int)elapsed.TotalMilliseconds;
            if (milliseconds <= 0)
            {
                return 0;
            }
            return milliseconds;
        }
        public bool IsConnected()
        {
            return Connected;
        }
        /// <summary>
        /// Reads the session flag that SendRequestBody sets from Channel.ftz; ShouldRetry builds on
        /// it.
        /// </summary>
        public bool HasRetryFlag()
        {
            return session.gfe(nx.gfo);
        }
        public HttpResponse ResponseMessage()
        {
            return response;
        }
        /// <summary>
        /// A null argument is ignored, so this cannot clear the response; Reset and
        /// DiscardInterimResponse do that.
        /// </summary>
        public void SetMessage(HttpResponse value)
        {
            if (value != null)
            {
                response = value;
            }
        }
        /// <summary>
        /// Returns the same field as ResponseMessage and gcb.
        /// </summary>
        public HttpResponse GetHeaders()
        {
            return response;
        }
        internal HttpResponse gcb()
        {
            return response;
        }
        internal void gbu(HttpResponse value)
        {
            SetMessage(value);
        }
        /// <summary>
        /// ServerPipe and gbi both read and write the Channel field directly, with no release of a
        /// previous channel.
        /// </summary>
        public ResponseChannel ServerPipe
        {
            get { return Channel; }
            set { Channel = value; }
        }
        internal ResponseChannel gbi
        {
            get { return Channel; }
            set { Channel = value; }
        }
        public string GetHeader(string name)
        {
            if (response != null)
            {
                return response[name];
            }
            return string.Empty;
        }
        /// <summary>
        /// Throws InvalidDataException when there is no response yet, rather than dropping the
        /// value.
        /// </summary>
        public void SetHeader(string name, string value)
        {
            if (response != null)
            {
                response[name] = value;
                return;
            }
            throw new InvalidDataException(App2.ResourceStrings.ahms());
        }
        /// <summary>
        /// Returns true at once once bodyOffset is positive, so it can be called after every read.
        /// Otherwise HttpParser.fsk scans the buffer from headerScanPosition up to Length and
        /// advances the position by ref. On success bodyOffset becomes that position plus one: if
        /// fsk leaves the position at 151, the body starts at 152. The two parse results mh.hka and
        /// mh.hkb are only reported through AppRuntime.fly; they do not make the search fail.
        /// </summary>
        private bool FindHeaderEnd()
        {
            if (bodyOffset > 0)
            {
                return true;
            }
            if (responseBuffer == null)
            {
                return false;
            }
            byte[] buffer = responseBuffer.GetBuffer();
            mh parseResult;
            bool found = HttpParser.fsk(buffer, ref headerScanPosition, responseBuffer.Length, out parseResult);
            if (found)
            {
                bodyOffset = headerScanPosition + 1;
                switch (parseResult)
                {
                    case mh.hka:
                        {
                            AppRuntime.fly(session, nx.gfv, false, true, App2.ResourceStrings.ahmw());
                            break;
                        }
                    case mh.hkb:
                        {
                            AppRuntime.fly(session, nx.gfv, false, true, App2.ResourceStrings.ahmx());
                            break;
                        }
                }
            }
            return found;
        }
        /// <summary>
        /// Builds response from buffer bytes 0 to bodyOffset, decoded with
        /// ProxySettings.DefaultEncoding and trimmed. A bodyOffset below 4 or blank text is
        /// rejected. After one resource string is replaced by another, the text is split on '\n'.
        /// The first line gives the version and status, and the rest go to HttpParser.fsk. Each
        /// false return is first reported through AppRuntime.fly with nx.gfv.
        /// </summary>
        private bool ParseResponseHeaders()
        {
            if (responseBuffer == null || bodyOffset < 4)
            {
                return false;
            }
            response = new HttpResponse(ProxySettings.DefaultEncoding);
            byte[] buffer = responseBuffer.GetBuffer();
            string headerText = ProxySettings.DefaultEncoding.GetString(buffer, 0, bodyOffset).Trim();
            if (headerText == null || headerText.Length < 1)
            {
                response = null;
                return false;
            }
            string normalized = headerText.Replace(App2.ResourceStrings.agfc(), App2.ResourceStrings.agkq());
            string[] lines = normalized.Split('\n');
            if (lines.Length < 1)
            {
                return false;
            }
            // The version is the text before the first space, upper-cased invariantly, and
            // lines[0] keeps only what follows: status code and any reason text.
            int spaceIndex = lines[0].IndexOf(' ');
            if (spaceIndex > 0)
            {
                response.HttpVersion = lines[0].Substring(0, spaceIndex).ToUpperInvariant();
                lines[0] = lines[0].Substring(spaceIndex + 1).Trim();
            }
            else
            {
                AppRuntime.fly(session, nx.gfv, false, true, App2.ResourceStrings.ahmy() + lines[0]);
                return false;
            }
            // A version that does not match ahhf is accepted only if it matches ahmz. In that case
            // session.ged is cleared and gen[ahna] records ahmz; any other version fails the
            // parse.
            if (!PatternMatcher.gqs(response.HttpVersion, App2.ResourceStrings.ahhf()))
            {
                if (PatternMatcher.gqs(response.HttpVersion, App2.ResourceStrings.ahmz()))
                {
                    session.ged = false;
                    session.gen[App2.ResourceStrings.ahna()] = App2.ResourceStrings.ahmz();
                }
                else
                {
                    AppRuntime.fly(session, nx.gfv, false, true, App2.ResourceStrings.ahnb() + lines[0]);
                    return false;
                }
            }
            response.StatusText = lines[0];
            bool parsed = false;
            // With reason text, the code is whatever precedes the next space, so "200 OK" parses
            // to 200.
            spaceIndex = lines[0].IndexOf(' ');
            if (spaceIndex > 0)
            {
                parsed = int.TryParse(lines[0].Substring(0, spaceIndex).Trim(), NumberStyles.Integer, NumberFormatInfo.InvariantInfo, out response.StatusCode);
            }
            else
            {
                // Without a space the whole remainder must be the number; failing that, the
                // leading digits are tried. "200OK" stops at 'O', parses "200" and logs a warning,
                // which is why fly's fourth argument is false. "OK" tries an empty string and
                // fails. An all-digit overflow exits the loop unparsed.
                string statusText = lines[0].Trim();
                parsed = int.TryParse(statusText, NumberStyles.Integer, NumberFormatInfo.InvariantInfo, out response.StatusCode);
                if (!parsed)
                {
                    int digitCount = 0;
                    while (digitCount < statusText.Length)
                    {
                        if (char.IsDigit(statusText[digitCount]))
                        {
                            digitCount++;
                            continue;
                        }
                        parsed = int.TryParse(statusText.Substring(0, digitCount), NumberStyles.Integer, NumberFormatInfo.InvariantInfo, out response.StatusCode);
                        if (!parsed)
                        {
                            break;
                        }
                        AppRuntime.fly(session, nx.gfv, false, false, App2.ResourceStrings.ahnc() + statusText);
                        break;
                    }
                }
            }
            if (!parsed)
            {
                AppRuntime.fly(session, nx.gfv, false, true, App2.ResourceStrings.ahnd() + lines[0]);
                return false;
            }
            string parseError = string.Empty;
            // Header lines from index 1 on are parsed into response. A failure there is only
            // reported with parseError text, and the method still returns true.
            if (!HttpParser.fsk(response, lines, 1, ref parseError))
            {
                AppRuntime.fly(session, nx.gfv, false, true, App2.ResourceStrings.ahne() + parseError);
            }
            // A response that has both the ahtl header and the agjg header with token agjh is
            // kept, but flagged through fly with nx.gfw.
            if (response.Contains(App2.ResourceStrings.aftl()) && response.ContainsNameWithToken(App2.ResourceStrings.agjg(), App2.ResourceStrings.agjh()))
            {
                AppRuntime.fly(session, nx.gfw, false, false, App2.ResourceStrings.ahnf());
            }
            return true;
        }
        /// <summary>
        /// Returns false only while the header end has not arrived, which makes ReceiveLoop read
        /// again. True means either response is parsed or the parse failed and has been handled. In
        /// the failure case nx.gfv is set, the channel is aborted and a 500 has been sent to the
        /// client. Interim 1xx responses are stripped here, so the response left set is the next
        /// non-interim one or an upgrade.
        /// </summary>
        private bool ReadResponseHeaders()
        {
            if (!FindHeaderEnd())
            {
                return false;
            }
            if (!ParseResponseHeaders())
            {
                session.gfe(nx.gfv, true);
                AbortChannel();
                string detail;
                if (responseBuffer != null)
                {
                    // The 500 detail shows up to 2048 buffered bytes, passed through ByteUtil.gny
                    // starting at 24.
                    detail = App2.ResourceStrings.ahng() + ByteUtil.gny(responseBuffer.GetBuffer(), 24, (int)Math.Min(responseBuffer.Length, 2048L));
                }
                else
                {
                    detail = App2.ResourceStrings.agkz();
                }
                // The message template receives an extra resource string when session.gfe(nx.gfo)
                // is true.
                session.gem.SendErrorResponse(500, App2.ResourceStrings.ahnh(), string.Format(App2.ResourceStrings.ahni(), session.gfe(nx.gfo) ? App2.ResourceStrings.ahnj() : string.Empty, detail));
                return true;
            }
            // Status 100 to 199 is interim. A 101 whose ahnl header has token ahnm is kept as the
            // final response; any other interim response is handled here and the real one is
            // sought in the bytes that follow.
            if (response.StatusCode > 99 && response.StatusCode < 200)
            {
                if (response.Contains(App2.ResourceStrings.aftl()) && App2.ResourceStrings.afev() != response[App2.ResourceStrings.aftl()].Trim())
                {
                    AppRuntime.fly(session, nx.gfv, false, true, App2.ResourceStrings.ahnk());
                }
                bool isUpgrade = response.StatusCode == 101 && response.ContainsNameWithToken(App2.ResourceStrings.ahnl(), App2.ResourceStrings.ahnm());
                if (!isUpgrade)
                {
                    // Sending the interim response to the client is on by default (flag ahnn) and
                    // needs a client connection. Each code sent is appended to gen[ahno], and each
                    // code skipped to gen[ahnu].
                    if (AppRuntime.FeatureFlags.Get(App2.ResourceStrings.ahnn(), true) && session.gem.ClientConnection != null)
                    {
                        try
                        {
                            session.gem.ClientConnection.Send(response.GetBytes(true, true));
                            session.gen[App2.ResourceStrings.ahno()] = session.gen[App2.ResourceStrings.ahno()] + App2.ResourceStrings.ahnp() + response.StatusCode + App2.ResourceStrings.ahnq();
                        }
                        catch (Exception innerException)
                        {
                            // A send failure propagates only when flag ahnr is on. Otherwise it is
                            // logged through AppRuntime.aqgs.fsa and parsing goes on.
                            if (AppRuntime.FeatureFlags.Get(App2.ResourceStrings.ahnr(), false))
                            {
                                throw new Exception(App2.ResourceStrings.ahns(), innerException);
                            }
                            AppRuntime.aqgs.fsa(App2.ResourceStrings.ahnt(), session.aqht, innerException.Message);
                        }
                    }
                    else
                    {
                        session.gen[App2.ResourceStrings.ahnu()] = session.gen[App2.ResourceStrings.ahnu()] + App2.ResourceStrings.ahnv() + response.StatusCode + App2.ResourceStrings.ahnw();
                    }
                    // The recursion handles several interim blocks arriving in one read, for
                    // example 100 then 103 then 200. Each call strips one, and it stops with false
                    // once no further header end is buffered.
                    DiscardInterimResponse();
                    return ReadResponseHeaders();
                }
            }
            return true;
        }
        /// <summary>
        /// Decides after each read whether ReceiveLoop may stop. The tests run in a fixed order:
        /// session overrides, then statuses that carry no body, then the agjg/agjh body scan, then
        /// the length in header aftl. With none of these, the body runs until the connection
        /// closes, so false is returned.
        /// </summary>
        private bool IsResponseComplete()
        {
            if (session.gfe(App2.ResourceStrings.afal()))
            {
                return true;
            }
            if (session.gfe(App2.ResourceStrings.afjr()) && response.StatusCode == 200)
            {
                return true;
            }
            // A 200 while session flag nx.gfq is set ends immediately and also sets session.ged.
            if (response.StatusCode == 200 && session.gfe(nx.gfq))
            {
                session.ged = true;
                return true;
            }
            // Per HTTP, 204, 205, 304 and 1xx responses carry no body, so the response is complete
            // as soon as headers parse. An aftl header that differs from afev is reported but
            // changes nothing.
            if (response.StatusCode == 204 || response.StatusCode == 205 || response.StatusCode == 304 || (response.StatusCode > 99 && response.StatusCode < 200))
            {
                if (response.Contains(App2.ResourceStrings.aftl()) && App2.ResourceStrings.afev() != response[App2.ResourceStrings.aftl()].Trim())
                {
                    AppRuntime.fly(session, nx.gfv, false, true, App2.ResourceStrings.ahnx());
                    return true;
                }
                return true;
            }
            // Scanning resumes at chunkScanPosition, first raised to bodyOffset. ByteUtil.gny
            // writes the new position back through its out argument, so repeated calls do not
            // rescan earlier data.
            if (response.ContainsNameWithValue(App2.ResourceStrings.agjg(), App2.ResourceStrings.agjh()))
            {
                if (chunkScanPosition < bodyOffset)
                {
                    chunkScanPosition = bodyOffset;
                }
                long bodyLength;
                bool complete = ByteUtil.gny(session, responseBuffer, chunkScanPosition, out chunkScanPosition, out bodyLength);
                return complete;
            }
            if (response.Contains(App2.ResourceStrings.aftl()))
            {
                long contentLength;
                // A value that is not an integer, or is negative, is reported and treated as
                // complete, so the loop stops instead of waiting forever.
                if (!long.TryParse(response[App2.ResourceStrings.aftl()], NumberStyles.Integer, NumberFormatInfo.InvariantInfo, out contentLength) || contentLength < 0)
                {
                    AppRuntime.fly(session, nx.gfv, true, true, App2.ResourceStrings.ahny() + response[App2.ResourceStrings.aftl()]);
                    return true;
                }
                // For example, bodyOffset 200 and a value of 1000 means complete once TotalBytes
                // reaches 1200; any bytes beyond that stay in the buffer.
                return TotalBytes >= bodyOffset + contentLength;
            }
            // When any of these header or version conditions hold, reading to close is expected
            // and false is returned quietly. Otherwise the same false is returned after a report.
            if (response.ContainsNameWithValue(App2.ResourceStrings.agka(), App2.ResourceStrings.agkb()) || response.ContainsNameWithValue(App2.ResourceStrings.ahnz(), App2.ResourceStrings.agkb()) || (response.HttpVersion != App2.ResourceStrings.agme() && !response.ContainsNameWithToken(App2.ResourceStrings.agka(), App2.ResourceStrings.ahoa())))
            {
                return false;
            }
            AppRuntime.fly(session, nx.gfv, true, true, App2.ResourceStrings.ahob());
            return false;
        }
        /// <summary>
        /// Drops an interim response: the bytes after bodyOffset are copied into a new buffer and
        /// the header offsets return to zero, so FindHeaderEnd starts afresh. For example, Length
        /// 400 and bodyOffset 25 give a 375-byte buffer and TotalBytes 375.
        /// </summary>
        private void DiscardInterimResponse()
        {
            response = null;
            int remaining = (int)responseBuffer.Length - bodyOffset;
            MemoryBuffer rest = new MemoryBuffer(remaining);
            rest.Write(responseBuffer.GetBuffer(), bodyOffset, remaining);
            responseBuffer = rest;
            TotalBytes = responseBuffer.Length;
            bodyOffset = (headerScanPosition = 0);
        }
        /// <summary>
        /// Does nothing without a Channel. Otherwise ResponseMessage must be non-null, since its
        /// headers are read directly. The channel is tagged mt.hnh before FinishChannel when any of
        /// the same header or version conditions used by IsResponseComplete hold, or when
        /// Channel.fud() is false.
        /// </summary>
        internal void CloseChannel()
        {
            if (Channel == null)
            {
                return;
            }
            if (ResponseMessage().ContainsNameWithValue(App2.ResourceStrings.agka(), App2.ResourceStrings.agkb()) || ResponseMessage().ContainsNameWithValue(App2.ResourceStrings.ahnz(), App2.ResourceStrings.agkb()) || ((ResponseMessage().HttpVersion != App2.ResourceStrings.agme() && !ResponseMessage().ContainsNameWithToken(App2.ResourceStrings.agka(), App2.ResourceStrings.ahoa())) || !Channel.fud()))
            {
                Channel.fwi(mt.hnh);
            }
            FinishChannel();
        }
        /// <summary>
        /// Applies session.aqhh as a tag only when the channel's fwh() state is neither mt.hnh nor
        /// mt.hng, fwj() is true and fwk() is false. It then hands the channel to
        /// ChannelFactory.fyt.fvf and nulls the field, so a second call does nothing.
        /// </summary>
        internal void FinishChannel()
        {
            if (Channel == null)
            {
                return;
            }
            if (Channel.fwh() != mt.hnh && Channel.fwh() != mt.hng && Channel.fwj() && !Channel.fwk())
            {
                Channel.fwi(session.aqhh);
            }
            ChannelFactory.fyt.fvf(Channel);
            Channel = null;
        }
        /// <summary>
        /// Decides whether a held channel fits the new request line. It matches when the keys agree
        /// by PatternMatcher.gqr, or, for a nonzero processId, when the actual key matches template
        /// ahhp filled with that id and the expected key.
        /// </summary>
        private static bool IsSameConnection(int processId, string expected, string actual)
        {
            if (PatternMatcher.gqr(expected, actual))
            {
                return true;
            }
            if (processId != 0 && PatternMatcher.gqr(actual, string.Format(App2.ResourceStrings.ahhp(), processId, expected)))
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// For an aqhg session without flag nx.gfr, no connection is set up and the callback runs
        /// at once with null. ReceiveLoop later uses FetchFtpResponse under the same condition.
        /// </summary>
        internal void BeginTransfer(AsyncCallback asyncCallback)
        {
            if (session.aqhg && !session.gfe(nx.gfr))
            {
                asyncCallback(null);
                return;
            }
            State = new TransferState();
            State.Callback = asyncCallback;
            State.Phase = TransferPhase.Initial;
            RunStateMachine();
        }
        /// <summary>
        /// Loops over phases until one sets finished. Most phases advance with State.Phase++, so
        /// reordering TransferPhase changes the flow. When DNS resolution is pending, the loop
        /// returns and OnResolved re-enters it at Verify.
        /// </summary>
        internal void RunStateMachine()
        {
            bool finished = false;
            do
            {
                // A null State means the machine was already completed or never begun. It is
                // reported with session identifiers and thrown.
                if (State == null)
                {
                    Exception ex = new NullReferenceException(App2.ResourceStrings.ahoc() + session.aqht + App2.ResourceStrings.ahod() + session.aqho + App2.ResourceStrings.ahoe() + session.aqhm);
                    AppRuntime.fly(ex);
                    throw ex;
                }
                switch (State.Phase)
                {
                    // An entry in gen[ahof] is combined with session.aqhs into gen[ahog]. When
                    // gen[ahog] exists it becomes the target and Description records aqhq.
                    // Otherwise afjr sessions target aqhn and others target aqhq.
                    case TransferPhase.Initial:
                        State.Target = session.gen[App2.ResourceStrings.ahof()];
                        if (State.Target != null)
                        {
                            session.gen[App2.ResourceStrings.ahog()] = string.Format(App2.ResourceStrings.agui(), State.Target, session.aqhs);
                        }
                        State.Target = session.gen[App2.ResourceStrings.ahog()];
                        if (State.Target == null)
                        {
                            if (session.gfe(App2.ResourceStrings.afjr()))
                            {
                                State.Target = session.aqhn;
                            }
                            else
                            {
                                State.Target = session.aqhq;
                            }
                        }
                        else
                        {
                            State.Description = string.Format(App2.ResourceStrings.ahoh(), session.aqhq);
                        }
                        // A value in gen[ahoi] matching ahoj sets session.aqhk and no gateway is
                        // used. Any other value is a gateway: an ahok prefix sets State.Secure and
                        // Substring(6) drops the first six characters, and ByteUtil.gpb turns the
                        // rest into endpoints.
                        if (session.gen[App2.ResourceStrings.ahoi()] != null)
                        {
                            if (PatternMatcher.gqr(App2.ResourceStrings.ahoj(), session.gen[App2.ResourceStrings.ahoi()]))
                            {
                                session.aqhk = true;
                            }
                            else
                            {
                                string gateway = session.gen[App2.ResourceStrings.ahoi()];
                                if (PatternMatcher.gqs(gateway, App2.ResourceStrings.ahok()))
                                {
                                    State.Secure = true;
                                    gateway = gateway.Substring(6);
                                }
                                State.Endpoints = ByteUtil.gpb(gateway);
                                // An unusable gateway sends a 502 and aborts when State.Secure is
                                // set, or when flag ahop is off, as it is by default. With ahop
                                // on, the machine continues without endpoints and connects to the
                                // host itself.
                                if (State.Endpoints == null)
                                {
                                    AppRuntime.fly(App2.ResourceStrings.ahol(), gateway);
                                    if (State.Secure)
                                    {
                                        session.gem.SendErrorResponse(502, App2.ResourceStrings.ahom(), string.Format(App2.ResourceStrings.ahon(), ByteUtil.gon(gateway), NetworkInterface.GetIsNetworkAvailable() ? string.Empty : App2.ResourceStrings.ahoo()));
                                        State.Phase = TransferPhase.Aborted;
                                        break;
                                    }
                                    if (!AppRuntime.FeatureFlags.Get(App2.ResourceStrings.ahop(), false))
                                    {
                                        session.gem.SendErrorResponse(502, App2.ResourceStrings.ahoq(), string.Format(App2.ResourceStrings.ahor(), ByteUtil.gon(gateway), NetworkInterface.GetIsNetworkAvailable() ? string.Empty : App2.ResourceStrings.ahoo()));
                                        State.Phase = TransferPhase.Aborted;
                                        break;
                                    }
                                }
                            }
                        }
                        else if (!session.aqhk)
                        {
                            int tickCount = Environment.TickCount;
                            string scheme = session.gem.GetHeaders().Scheme;
                            if (scheme == App2.ResourceStrings.agkl() && session.gfe(App2.ResourceStrings.afjr()))
                            {
                                scheme = App2.ResourceStrings.agkk();
                            }
                            IPEndPoint gatewayEndPoint = AppRuntime.fla.fyz(scheme, State.Target);
                            if (gatewayEndPoint != null)
                            {
                                if (ProxySettings.EnableCompression)
                                {
                                    AppRuntime.fly(App2.ResourceStrings.ahos(), gatewayEndPoint.ToString(), session.aqho);
                                }
                                State.Endpoints = new IPEndPoint[1];
                                State.Endpoints[0] = gatewayEndPoint;
                            }
                            session.gee.gml = Environment.TickCount - tickCount;
                        }
                        State.Phase++;
                        break;
                    // Endpoints from the Initial phase make Connected true. Without them, an aqhg
                    // session jumps straight to Done with no channel.
                    case TransferPhase.Resolve:
                        if (State.Endpoints != null)
                        {
                            Connected = true;
                        }
                        else if (session.aqhg)
                        {
                            State.Phase = TransferPhase.Done;
                            break;
                        }
                        // The default port is 443 when aqhf is set, 21 when aqhg is set, and 80
                        // otherwise. ByteUtil.gny splits State.Target into State.Host and can
                        // replace the port by ref.
                        State.Port = ((!session.aqhf) ? (session.aqhg ? 21 : 80) : 443);
                        ByteUtil.gny(State.Target, out State.Host, ref State.Port);
                        // RequestLine is the reuse key for the channel. Through a gateway it is
                        // built from the gateway endpoint, plus scheme, host and port when aqhf or
                        // Secure; directly, it is built from host, port and Description.
                        if (State.Endpoints != null)
                        {
                            if (session.aqhf || State.Secure)
                            {
                                State.RequestLine = string.Format(App2.ResourceStrings.ahot(), State.Secure ? App2.ResourceStrings.ahov() : App2.ResourceStrings.ahou(), State.Endpoints[0], session.aqhf ? App2.ResourceStrings.agkk() : App2.ResourceStrings.agkl(), State.Host, State.Port);
                            }
                            else
                            {
                                State.RequestLine = string.Format(App2.ResourceStrings.ahow(), State.Endpoints[0]);
                            }
                        }
                        else
                        {
                            State.RequestLine = string.Format(App2.ResourceStrings.ahox(), session.aqhf ? App2.ResourceStrings.ahoy() : string.Empty, State.Host, State.Port, State.Description);
                        }
                        // A held channel whose key does not match is logged, recorded in gen[ahpb]
                        // and released, unless gen has ahoz. Then, unless gen has ahpd, a pooled
                        // channel for the key is requested from ChannelFactory.fyt.fvf.
                        if (Channel != null && !session.gen.ContainsKey(App2.ResourceStrings.ahoz()) && !IsSameConnection(session.aqhh, State.RequestLine, Channel.fwo()))
                        {
                            AppRuntime.aqgs.fsa(App2.ResourceStrings.ahpa(), session.aqht, Channel.fwo(), State.RequestLine);
                            session.gen[App2.ResourceStrings.ahpb()] = string.Format(App2.ResourceStrings.ahpc(), Channel.fwo(), State.RequestLine);
                            FinishChannel();
                        }
                        if (Channel == null && !session.gen.ContainsKey(App2.ResourceStrings.ahpd()))
                        {
                            Channel = ChannelFactory.fyt.fvf(State.RequestLine, session.aqhh, session.aqht);
                        }
                        // A reused channel skips connecting and goes to Done. Its timestamp fvy
                        // goes to session.gee.gmd, and its remote address is copied to session.ges
                        // when known and fwl() is false.
                        if (Channel != null)
                        {
                            session.gee.gmd = Channel.fvy;
                            session.gen[App2.ResourceStrings.ahpe()] = session.gen[App2.ResourceStrings.ahpe()] + App2.ResourceStrings.ahpf() + Channel.fub;
                            if (Channel.fui() != null && !Channel.fwl())
                            {
                                session.ges = Channel.fui().ToString();
                                session.gen[App2.ResourceStrings.ahpg()] = session.ges;
                            }
                            if (ProxySettings.EnableCompression)
                            {
                                AppRuntime.fly(App2.ResourceStrings.ahph(), session.aqht, session.aqhd, session.aqho, Channel.ToString());
                            }
                            State.Phase = TransferPhase.Done;
                        }
                        else
                        {
                            // No reusable channel: a marker is appended to gen[ahpe] if that entry
                            // exists, and the machine moves on to Connect.
                            if (session.gen.ContainsKey(App2.ResourceStrings.ahpe()))
                            {
                                session.gen[App2.ResourceStrings.ahpe()] = session.gen[App2.ResourceStrings.ahpe()] + App2.ResourceStrings.ahpi();
                            }
                            State.Phase++;
                        }
                        break;
                    // Gateway endpoints need no DNS lookup; they become the connect candidates and
                    // the machine goes straight to Secure. A port outside 0 to 65535, such as
                    // 70000, sends a 400 and aborts.
                    case TransferPhase.Connect:
                        if (State.Endpoints != null)
                        {
                            State.Candidates = State.Endpoints;
                            State.Phase = TransferPhase.Secure;
                            break;
                        }
                        if (State.Port < 0 || State.Port > 65535)
                        {
                            session.gem.SendErrorResponse(400, App2.ResourceStrings.aglb(), App2.ResourceStrings.ahpj());
                            State.Phase = TransferPhase.Aborted;
                            break;
                        }
                        // DnsCache.BeginResolve returning true means the result will arrive
                        // through OnResolved, so this loop stops and OnResolved resumes it at
                        // Verify. A false return or a thrown exception continues to Verify now,
                        // with any exception stored in State.Error.
                        try
                        {
                            bool pending = DnsCache.BeginResolve(State, session.gee, OnResolved);
                            if (pending)
                            {
                                finished = true;
                                break;
                            }
                        }
                        catch (Exception ex)
                        {
                            State.Error = ex;
                            State.Phase = TransferPhase.Verify;
                            break;
                        }
                        State.Phase = TransferPhase.Verify;
                        break;
                    // A stored resolve error becomes a 502 naming the host. The text gains ahoo
                    // when NetworkInterface reports no network.
                    case TransferPhase.Verify:
                        if (State.Error != null)
                        {
                            session.gem.SendErrorResponse(502, App2.ResourceStrings.ahpk(), string.Format(App2.ResourceStrings.ahpl(), ByteUtil.gon(State.Host), NetworkInterface.GetIsNetworkAvailable() ? string.Empty : App2.ResourceStrings.ahoo(), ByteUtil.gny(State.Error)));
                            State.Phase = TransferPhase.Aborted;
                        }
                        else
                        {
                            State.Phase++;
                        }
                        break;
                    // Opens the socket and wraps it in a new Channel. When aqhf and Connected are
                    // both set, the socket comes from a separate tunnel ProxySession. Otherwise
                    // ConnectToAny opens it, and ConnectThroughSocks runs over it when
                    // State.Secure is set. Any exception becomes a 502 through ReportConnectError
                    // and aborts.
                    case TransferPhase.Secure:
                        {
                            string failure;
                            try
                            {
                                if (session.aqhf && Connected)
                                {
                                    ResponseWaiter waiter = new ResponseWaiter();
                                    waiter.Owner = this;
                                    waiter.Signal = new ManualResetEvent(false);
                                    string clientHeaderValue = session.gem.GetHeader(App2.ResourceStrings.ahpm());
                                    // The value of flag ahpn, when set, is UTF-8 encoded and
                                    // Base64-encoded, then sent in header ahje after prefix agvn.
                                    string credentials = AppRuntime.FeatureFlags.Get(App2.ResourceStrings.ahpn(), null);
                                    if (!string.IsNullOrEmpty(credentials))
                                    {
                                        credentials = Convert.ToBase64String(Encoding.UTF8.GetBytes(credentials));
                                    }
                                    HttpRequest connectRequest = new HttpRequest();
                                    connectRequest.Method = App2.ResourceStrings.afjr();
                                    connectRequest.Path = State.Host + App2.ResourceStrings.afbi() + State.Port;
                                    connectRequest[App2.ResourceStrings.agiy()] = State.Host + App2.ResourceStrings.afbi() + State.Port;
                                    if (!string.IsNullOrEmpty(clientHeaderValue))
                                    {
                                        connectRequest[App2.ResourceStrings.ahpm()] = clientHeaderValue;
                                    }
                                    if (!string.IsNullOrEmpty(credentials))
                                    {
                                        connectRequest[App2.ResourceStrings.ahje()] = App2.ResourceStrings.agvn() + credentials;
                                    }
                                    // The tunnel session runs on the thread pool while this thread
                                    // blocks on waiter.Signal. Its completion handler,
                                    // ResponseWaiter.OnResponse, puts the established socket into
                                    // State.Socket.
                                    ProxySession tunnelSession = new ProxySession(connectRequest, null);
                                    tunnelSession.gfe(nx.gga, true);
                                    tunnelSession.gen[App2.ResourceStrings.ahpo()] = session.gfx(App2.ResourceStrings.ahpo());
                                    tunnelSession.gen[App2.ResourceStrings.ahpp()] = App2.ResourceStrings.ahpq();
                                    waiter.StatusCode = 0;
                                    tunnelSession.gfd(waiter.OnResponse);
                                    ThreadPool.UnsafeQueueUserWorkItem(tunnelSession.gff, null);
                                    // Three outcomes fail the tunnel: no signal within 30000 ms, a
                                    // status other than 200, or a 200 whose socket could not be
                                    // taken. Each throws into the catch below.
                                    if (!waiter.Signal.WaitOne(30000, false))
                                    {
                                        throw new Exception(App2.ResourceStrings.ahpr());
                                    }
                                    if (waiter.StatusCode != 200)
                                    {
                                        throw new Exception(App2.ResourceStrings.ahps() + waiter.StatusCode);
                                    }
                                    if (State.Socket == null)
                                    {
                                        throw new Exception(App2.ResourceStrings.ahpt());
                                    }
                                    session.gen[App2.ResourceStrings.ahpp()] = App2.ResourceStrings.ahpu();
                                }
                                else
                                {
                                    State.Socket = ConnectToAny(State.Candidates, session);
                                    if (State.Secure)
                                    {
                                        State.Socket = ConnectThroughSocks(State.Host, State.Port, State.Socket);
                                    }
                                }
                                // The channel is named from ahpv and session.aqht and keyed by
                                // RequestLine, so IsSameConnection can match it on a later
                                // request.
                                Channel = new ResponseChannel(State.Socket, App2.ResourceStrings.ahpv() + session.aqht, Connected, State.RequestLine);
                                if (State.Secure)
                                {
                                    Channel.fwi(true);
                                }
                                // For aqhf sessions, Channel.fwi receives the host, gen[ahpw] and
                                // the client connection's SslProtocols from fuf(), or None without
                                // a client. A false return throws SecurityException, with any
                                // session.gep text appended, and ReportConnectError treats that as
                                // not retryable.
                                if (session.aqhf)
                                {
                                    SslProtocols protocols = SslProtocols.None;
                                    if (session.gem != null && session.gem.ClientConnection != null)
                                    {
                                        protocols = session.gem.ClientConnection.fuf();
                                    }
                                    if (!Channel.fwi(session, State.Host, session.gen[App2.ResourceStrings.ahpw()], protocols, ref session.gee.gmo))
                                    {
                                        failure = App2.ResourceStrings.ahpx();
                                        if (!ByteUtil.got(session.gep))
                                        {
                                            failure += Encoding.UTF8.GetString(session.gep);
                                        }
                                        throw new SecurityException(failure);
                                    }
                                }
                                State.Phase = TransferPhase.Done;
                            }
                            catch (Exception x)
                            {
                                ReportConnectError(x);
                                State.Phase = TransferPhase.Aborted;
                            }
                            break;
                        }
                    // Ready only advances to Done.
                    case TransferPhase.Ready:
                        {
                            State.Phase++;
                            break;
                        }
                    // Done and Aborted both end through CompleteTransfer. The callback receives
                    // null either way, so success shows only as a non-null Channel and failure as
                    // the error response already sent.
                    case TransferPhase.Done:
                        CompleteTransfer();
                        finished = true;
                        break;
                    case TransferPhase.Aborted:
                        CompleteTransfer();
                        finished = true;
                        break;
                    // An unknown phase is reported and ends the loop without invoking the
                    // callback.
                    default:
                        {
                            Exception unexpected = new InvalidOperationException(App2.ResourceStrings.ahoc() + session.aqht + App2.ResourceStrings.ahpy() + State.Phase + App2.ResourceStrings.agkq() + session.aqho + App2.ResourceStrings.ahoe() + session.aqhm);
                            AppRuntime.fly(unexpected);
                            finished = true;
                            break;
                        }
                }
            }
            while (!finished);
        }
        /// <summary>
        /// State is cleared before the callback runs, so a callback that starts another transfer
        /// gets a fresh State.
        /// </summary>
        private void CompleteTransfer()
        {
            AsyncCallback callback = State.Callback;
            State = null;
            callback(null);
        }
        /// <summary>
        /// Builds the 502 for a connect failure. SecurityException and the socket errors
        /// AccessDenied, NetworkDown and InvalidArgument count as not retryable; other socket
        /// errors add their code. When Connected, the summary is fixed text and retryable errors
        /// get an extra wrapper; otherwise the summary names State.Host.
        /// </summary>
        private void ReportConnectError(Exception exception)
        {
            string socketDetail = string.Empty;
            bool mayRetry = true;
            if (exception is SecurityException)
            {
                mayRetry = false;
            }
            if (exception is SocketException)
            {
                SocketException socketError = (SocketException)exception;
                if (socketError.SocketErrorCode == SocketError.AccessDenied || socketError.SocketErrorCode == SocketError.NetworkDown || socketError.SocketErrorCode == SocketError.InvalidArgument)
                {
                    socketDetail = string.Format(App2.ResourceStrings.ahpz(), socketError.SocketErrorCode, (int)socketError.SocketErrorCode);
                    mayRetry = false;
                }
                else
                {
                    socketDetail = string.Format(App2.ResourceStrings.ahqa(), socketError.SocketErrorCode, (int)socketError.SocketErrorCode);
                }
            }
            string messageType;
            string summary;
            if (Connected)
            {
                messageType = App2.ResourceStrings.ahqb();
                summary = App2.ResourceStrings.ahqc();
                if (mayRetry)
                {
                    socketDetail = string.Format(App2.ResourceStrings.ahqd(), socketDetail);
                }
            }
            else
            {
                messageType = App2.ResourceStrings.ahqe();
                summary = string.Format(App2.ResourceStrings.ahqf(), ByteUtil.gon(State.Host));
            }
            session.gem.SendErrorResponse(502, messageType, string.Format(App2.ResourceStrings.ahqg(), summary, socketDetail, ByteUtil.gon(ByteUtil.gny(exception))));
        }
        /// <summary>
        /// Tries each endpoint in order with a new TCP socket that has NoDelay set, bound to
        /// AppRuntime.fla.fyr when that is set, and stops at the first success. After a failure it
        /// moves to the next endpoint only while flag ahkl is on, as it is by default, and each
        /// failure appends ahqk to gen[ahqj]. Timing goes to session.gee.gmd and gmn whether or not
        /// a connection succeeded.
        /// </summary>
        private static Socket ConnectToAny(IPEndPoint[] points, ProxySession owner)
        {
            Socket socket = null;
            bool connected = false;
            Stopwatch stopwatch = Stopwatch.StartNew();
            Exception lastError = null;
            foreach (IPEndPoint endPoint in points)
            {
                try
                {
                    socket = new Socket(endPoint.AddressFamily, SocketType.Stream, ProtocolType.Tcp)
                    {
                        NoDelay = true
                    };
                    if (AppRuntime.fla.fyr != null)
                    {
                        socket.Bind(AppRuntime.fla.fyr);
                    }
                    socket.Connect(endPoint);
                    owner.ges = endPoint.Address.ToString();
                    owner.gen[App2.ResourceStrings.ahpg()] = owner.ges;
                    // The buffer sizes are applied after Connect, and only when they are
                    // non-negative.
                    if (ReceiveBufferSize >= 0)
                    {
                        socket.ReceiveBufferSize = ReceiveBufferSize;
                    }
                    if (SendBufferSize >= 0)
                    {
                        socket.SendBufferSize = SendBufferSize;
                    }
                    AppRuntime.fly(owner, socket);
                    if (ProxySettings.EnableCompression)
                    {
                        AppRuntime.fly(App2.ResourceStrings.ahqh(), socket.SendBufferSize, socket.ReceiveBufferSize, socket.SendTimeout, socket.ReceiveTimeout, socket.NoDelay, (AppRuntime.fla.fyr == null) ? App2.ResourceStrings.ahqi() : AppRuntime.fla.fyr.ToString());
                    }
                    connected = true;
                    break;
                }
                catch (Exception ex)
                {
                    lastError = ex;
                    if (!AppRuntime.FeatureFlags.Get(App2.ResourceStrings.ahkl(), true))
                    {
                        break;
                    }
                    owner.gen[App2.ResourceStrings.ahqj()] = owner.gen[App2.ResourceStrings.ahqj()] + App2.ResourceStrings.ahqk();
                }
            }
            owner.gee.gmd = DateTime.Now;
            owner.gee.gmn = (int)stopwatch.ElapsedMilliseconds;
            // When nothing connects, the last exception is rethrown. With an empty array,
            // lastError is null and throw null raises a NullReferenceException.
            if (!connected)
            {
                throw lastError;
            }
            return socket;
        }
        /// <summary>
        /// Relays the rest of the client's request body from session.gem.ClientConnection to
        /// Channel. The amount still expected is the gem header aftl minus the bytes already in
        /// session.geo: 5000 with 1200 in geo leaves 3800. With the agjg/agjh token instead, a
        /// ChunkDecoder primed with geo decides the end. With neither, or nothing left, it returns
        /// true at once.
        /// </summary>
        internal bool ReadBody()
        {
            long remaining = 0L;
            long totalRead = 0L;
            ChunkDecoder decoder = null;
            if (long.TryParse(session.gem.GetHeader(App2.ResourceStrings.aftl()), NumberStyles.Integer, NumberFormatInfo.InvariantInfo, out remaining))
            {
                remaining -= session.geo.Length;
            }
            else if (session.gem.GetHeaders().ContainsNameWithToken(App2.ResourceStrings.agjg(), App2.ResourceStrings.agjh()))
            {
                decoder = new ChunkDecoder();
                decoder.fss(session.geo, 0, session.geo.Length);
            }
            else
            {
                remaining = 0L;
            }
            if (remaining < 1 && decoder == null)
            {
                return true;
            }
            // Unless gen has ahql, the body is also collected and stored back in session.geo at
            // the end. With ahql, geo is emptied, nx.gfp is set and only a byte count is kept,
            // which ends up in gen[ahqx].
            bool bufferBody = !session.gen.ContainsKey(App2.ResourceStrings.ahql());
            MemoryBuffer body = null;
            if (bufferBody)
            {
                body = new MemoryBuffer(true);
                body.Write(session.geo, 0, session.geo.Length);
            }
            else
            {
                if (!ByteUtil.got(session.geo))
                {
                    totalRead = session.geo.Length;
                }
                session.geo = ByteUtil.gnu;
                session.gfe(nx.gfp, true);
            }
            // Without a client connection nothing can be read, so the method returns false.
            ClientSocket client = session.gem.ClientConnection;
            if (client == null)
            {
                return false;
            }
            bool failed = false;
            bool done = false;
            byte[] chunk = new byte[ClientRequest.ReadBufferSize];
            int read = 0;
            LookupTiming.ReadTimer timer = LookupTiming.ReadTimer.gmv(session.gee.gmq());
            Stopwatch stopwatch = Stopwatch.StartNew();
            // In this do-while loop, continue jumps to the condition, so setting failed or done
            // before it ends the loop. A socket timeout instead sends a 408 and returns false,
            // with the byte count recorded in gen[aglj].
            do
            {
                try
                {
                    read = client.fux(chunk);
                    timer.gmv(stopwatch.ElapsedMilliseconds, read);
                }
                catch (SocketException ex)
                {
                    failed = true;
                    if (ProxySettings.EnableCompression)
                    {
                        AppRuntime.fly(App2.ResourceStrings.ahqm(), client.ToString(), ex.ErrorCode, ex.Message);
                    }
                    if (ex.SocketErrorCode == SocketError.TimedOut)
                    {
                        session.gen[App2.ResourceStrings.aglj()] = string.Format(App2.ResourceStrings.ahqn(), bufferBody ? body.Length : totalRead);
                        session.gem.SendErrorResponse(408, App2.ResourceStrings.agll(), App2.ResourceStrings.ahqo());
                        return false;
                    }
                    continue;
                }
                catch (Exception ex2)
                {
                    failed = true;
                    if (ProxySettings.EnableCompression)
                    {
                        AppRuntime.fly(App2.ResourceStrings.ahqp(), client.ToString(), ex2.Message);
                    }
                    continue;
                }
                // A zero-length read means the client closed. done is set and AppRuntime.flz still
                // receives the chunk with length 0.
                if (read < 1)
                {
                    done = true;
                    AppRuntime.flz(session, chunk, 0);
                    if (ProxySettings.EnableCompression)
                    {
                        AppRuntime.fly(App2.ResourceStrings.ahqq(), client.ToString(), read);
                    }
                    continue;
                }
                if (ProxySettings.EnableCompression)
                {
                    AppRuntime.fly(App2.ResourceStrings.ahqr(), client, ByteUtil.gny(chunk, 32, read));
                }
                // A false result from AppRuntime.flz stops the upload and returns false at once.
                if (!AppRuntime.flz(session, chunk, read))
                {
                    AppRuntime.flz(App2.ResourceStrings.agls());
                    return false;
                }
                if (decoder != null)
                {
                    decoder.fss(chunk, 0, read);
                }
                // Bytes past the end of the body are cut from read so they are not sent upstream.
                // With the decoder, decoder.fst() gives their count; otherwise it is anything
                // beyond remaining. For example, remaining 100 and read 150 means 50 bytes are
                // copied out and logged, and 100 are sent.
                if (decoder != null)
                {
                    if (decoder.fss() == mk.hlz)
                    {
                        byte[] excess = new byte[decoder.fst()];
                        AppRuntime.aqgs.fsa(App2.ResourceStrings.agjl(), excess.Length, session.aqht);
                        Buffer.BlockCopy(chunk, read - excess.Length, excess, 0, excess.Length);
                        read -= excess.Length;
                    }
                }
                else if (read > remaining)
                {
                    byte[] excess = new byte[read - remaining];
                    AppRuntime.aqgs.fsa(App2.ResourceStrings.agjl(), excess.Length, session.aqht);
                    Buffer.BlockCopy(chunk, (int)remaining, excess, 0, excess.Length);
                    read = (int)remaining;
                }
                if (bufferBody)
                {
                    body.Write(chunk, 0, read);
                }
                // A send failure to the upstream channel is logged and sets failed, which ends the
                // loop. That read's bytes are not added to totalRead.
                if (Channel != null)
                {
                    try
                    {
                        Channel.Send(chunk, 0, read);
                    }
                    catch (SocketException ex3)
                    {
                        failed = true;
                        AppRuntime.aqgs.fsa(App2.ResourceStrings.ahqs(), Channel.ToString(), ex3.ErrorCode, ex3.Message);
                        if (ProxySettings.EnableCompression)
                        {
                            AppRuntime.fly(App2.ResourceStrings.ahqs(), Channel.ToString(), ex3.ErrorCode, ex3.Message);
                        }
                        continue;
                    }
                    catch (Exception ex4)
                    {
                        failed = true;
                        AppRuntime.aqgs.fsa(App2.ResourceStrings.ahqt(), Channel.ToString(), ex4.Message);
                        if (ProxySettings.EnableCompression)
                        {
                            AppRuntime.fly(App2.ResourceStrings.ahqt(), Channel.ToString(), ex4.Message);
                        }
                        continue;
                    }
                }
                totalRead += read;
                // Without the decoder, the loop ends when the expected count reaches zero or
                // below; with it, the decoder's fss() state is compared with 12.
                if (decoder == null)
                {
                    remaining -= read;
                    AppRuntime.fly(App2.ResourceStrings.ahqu(), session.aqht, read, remaining);
                    done = remaining < 1;
                }
                else
                {
                    done = (int)decoder.fss() >= 12;
                }
            }
            while (!done && !failed);
            chunk = null;
            stopwatch = null;
            session.gee.gmq(timer);
            session.gee.gmc = DateTime.Now;
            // The decoder's fsu() value is stored through session.gfh, and a final state of mk.hma
            // counts as failure.
            if (decoder != null)
            {
                session.gfh(App2.ResourceStrings.ahqv(), decoder.fsu().ToString());
                if (decoder.fss() == mk.hma)
                {
                    failed = true;
                }
            }
            if (failed)
            {
                AppRuntime.flz(App2.ResourceStrings.ahqw());
                return false;
            }
            if (bufferBody)
            {
                session.geo = body.ToArray();
            }
            else
            {
                session.gen[App2.ResourceStrings.ahqx()] = totalRead.ToString(App2.ResourceStrings.agtp());
            }
            return true;
        }
        /// <summary>
        /// Writes the request to Channel. It is skipped for aqhg sessions without nx.gfr, the same
        /// case as BeginTransfer, and throws InvalidOperationException without a Channel.
        /// Channel.fud(aqht) and fwn() run before the channel's state is read.
        /// </summary>
        internal void SendRequestBody()
        {
            if (session.aqhg && !session.gfe(nx.gfr))
            {
                return;
            }
            if (Channel == null)
            {
                throw new InvalidOperationException(App2.ResourceStrings.ahqy());
            }
            Channel.fud(session.aqht);
            Channel.fwn();
            session.gee.gmd = Channel.fvy;
            // Connected is taken from the channel itself here. nx.gfo is set when Channel.ftz
            // exceeds 1, and nx.gfr mirrors Connected.
            Connected = Channel.fwl();
            session.gfe(nx.gfo, Channel.ftz > 1);
            session.gfe(nx.gfr, Connected);
            if (Channel.fwm())
            {
                session.gfe(nx.gfu, true);
            }
            // For requests that are neither Connected nor aqhf, header ahnz is renamed to agka
            // before sending.
            if (!Connected && !session.aqhf)
            {
                session.gem.GetHeaders().RenameHeader(App2.ResourceStrings.ahnz(), App2.ResourceStrings.agka());
            }
            // When fwk() is false and request header agvm starts with ahqz, the channel gets
            // session.aqhh as a tag, the same value FinishChannel can apply.
            if (!Channel.fwk())
            {
                string headerValue = session.gem.GetHeaders()[App2.ResourceStrings.agvm()];
                if (headerValue != null && PatternMatcher.gqs(headerValue, App2.ResourceStrings.ahqz()))
                {
                    Channel.fwi(session.aqhh);
                }
            }
            // gen[ahra] gives a receive timeout in milliseconds; int.Parse throws FormatException
            // if the value is not an integer.
            if (session.gen.ContainsKey(App2.ResourceStrings.ahra()))
            {
                int timeout = int.Parse(session.gen[App2.ResourceStrings.ahra()]);
                Channel.SetReceiveTimeout(timeout);
            }
            // gme is stamped before sending; ConnectMilliseconds and TotalMilliseconds both
            // measure from it.
            session.gee.gme = DateTime.Now;
            // For an afjr session that is not Connected, nothing is written here. Otherwise the
            // headers go out, in absolute-URI form only when Connected and not aqhf. A non-empty
            // session.geo follows, after an optional pause in milliseconds taken from gen[ahrc].
            if (Connected || !session.gfe(App2.ResourceStrings.afjr()))
            {
                bool absoluteUri = Connected && !session.aqhf;
                byte[] requestBytes = session.gem.GetHeaders().GetRequestBytes(true, true, absoluteUri, session.gen[App2.ResourceStrings.ahrb()]);
                Channel.Send(requestBytes);
                if (!ByteUtil.got(session.geo))
                {
                    if (session.gen.ContainsKey(App2.ResourceStrings.ahrc()))
                    {
                        int millisecondsTimeout = int.Parse(session.gen[App2.ResourceStrings.ahrc()]);
                        Thread.Sleep(millisecondsTimeout);
                    }
                    Channel.Send(session.geo);
                }
            }
            // The channel's fuh() value is recorded in gen[ahrd] whether or not anything was sent.
            session.gen[App2.ResourceStrings.ahrd()] = Channel.fuh().ToString();
        }
        /// <summary>
        /// True only when the retry flag is set and session.aqhm is not nw.aqhw. ReceiveLoop sets
        /// aqhm to nw.aqhw when AppRuntime.fly rejects a chunk and on OperationCanceledException or
        /// OutOfMemoryException, which rules out a retry.
        /// </summary>
        internal bool ShouldRetry()
        {
            if (HasRetryFlag())
            {
                return session.aqhm != nw.aqhw;
            }
            return false;
        }
        /// <summary>
        /// Sends a SOCKS4a CONNECT over an already connected socket and reads the reply with a
        /// single Receive into 64 bytes. A reply starting with 0 and 90 (granted) keeps the socket,
        /// and with at least 8 bytes, bytes 4 to 7 are formatted into session.ges as an IPv4
        /// address. Connected is cleared first, so ReportConnectError names the host on failure.
        /// </summary>
        private Socket ConnectThroughSocks(string host, int port, Socket socket)
        {
            Connected = false;
            AppRuntime.fly(App2.ResourceStrings.ahre(), host, port);
            byte[] request = BuildSocksRequest(host, port);
            socket.Send(request);
            byte[] reply = new byte[64];
            int received = socket.Receive(reply);
            if (received > 1 && reply[0] == 0 && reply[1] == 90)
            {
                if (received > 7)
                {
                    string address = (session.ges = string.Format(App2.ResourceStrings.ahrf(), reply[4], reply[5], reply[6], reply[7]));
                    session.gen[App2.ResourceStrings.ahpg()] = address;
                }
                return socket;
            }
            // Any other reply closes the socket, ignoring errors from Close, and throws
            // InvalidDataException with a reason.
            try
            {
                socket.Close();
            }
            catch
            {
            }
            string failure = string.Empty;
            // Per SOCKS4, codes 91, 92 and 93 are rejections and each gets its own text. A reply
            // whose first byte is not 0 is shown as raw bytes, and an empty reply gets fixed text.
            if (received > 1 && reply[0] == 0)
            {
                int code = reply[1];
                failure = string.Format(App2.ResourceStrings.ahrg(), code);
                switch (code)
                {
                    case 91:
                        failure += App2.ResourceStrings.ahrh();
                        break;
                    case 92:
                        failure += App2.ResourceStrings.ahri();
                        break;
                    case 93:
                        failure += App2.ResourceStrings.ahrj();
                        break;
                    default:
                        failure += App2.ResourceStrings.ahrk();
                        break;
                }
            }
            else if (received > 0)
            {
                failure = App2.ResourceStrings.ahrl() + ByteUtil.gny(reply, 8, received);
            }
            else
            {
                failure = App2.ResourceStrings.ahrm();
            }
            throw new InvalidDataException(App2.ResourceStrings.ahrn() + failure);
        }
        private static byte[] BuildSocksRequest(string hostName, int port)
        {
            byte[] hostBytes = Encoding.ASCII.GetBytes(hostName);
            byte[] request = new byte[10 + hostBytes.Length];
            request[0] = 4;
            request[1] = 1;
            request[2] = (byte)(port >> 8);
            request[3] = (byte)(port & 0xFF);
            request[7] = 127;
            Buffer.BlockCopy(hostBytes, 0, request, 9, hostBytes.Length);
            return request;
        }
        /// <summary>
        /// Replaces any response with a synthetic 404. detailedMessage is used when session.aqhh is
        /// above 0 or nx.gga is set, and shortMessage otherwise. The text is padded with spaces to
        /// 512 characters, UTF-8 encoded into session.gep, and the aftl header is set from that
        /// byte count.
        /// </summary>
        private void SetErrorResponse(string shortMessage, string detailedMessage)
        {
            Reset(false);
            string message;
            if (session.aqhh > 0 || session.gfe(nx.gga))
            {
                message = detailedMessage;
            }
            else
            {
                message = shortMessage;
            }
            message = message.PadRight(512, ' ');
            session.gep = Encoding.UTF8.GetBytes(message);
            response = new HttpResponse(ProxySettings.DefaultEncoding);
            response.SetStatus2(404, App2.ResourceStrings.ahro());
            response.Add(App2.ResourceStrings.aftl(), session.gep.Length.ToString());
            response.Add(App2.ResourceStrings.agkc(), App2.ResourceStrings.ahrp());
        }
        /// <summary>
        /// Builds 200 headers for a file without reading its contents. FileInfo is created before
        /// Reset, so a bad path throws before any state changes, and FileInfo.Length throws
        /// FileNotFoundException for a missing file. The content type is set only when ByteUtil.gov
        /// returns non-null.
        /// </summary>
        internal void SetFileResponse(string file)
        {
            FileInfo fileInfo = new FileInfo(file);
            Reset(false);
            response = new HttpResponse(ProxySettings.DefaultEncoding);
            response.SetStatus2(200, App2.ResourceStrings.ahrq());
            response[App2.ResourceStrings.agjx()] = DateTime.UtcNow.ToString(App2.ResourceStrings.agjy());
            response[App2.ResourceStrings.aftl()] = fileInfo.Length.ToString();
            response[App2.ResourceStrings.agkc()] = App2.ResourceStrings.ahrp();
            string contentType = ByteUtil.gov(file);
            if (contentType != null)
            {
                response[App2.ResourceStrings.afcz()] = contentType;
            }
        }
        /// <summary>
        /// Treats data as either a complete HTTP response or a bare body. If it starts with a
        /// status line and the headers parse, session.gep gets the part after them. Otherwise a 200
        /// response wraps the whole array. It returns true in both cases.
        /// </summary>
        private bool LoadFromBytes(byte[] data, bool bypassBOM, string contentType)
        {
            Reset(true);
            int length = data.Length;
            int offset = 0;
            bool hasBom = false;
            if (bypassBOM)
            {
                // With bypassBOM, a leading UTF-8 byte order mark (239, 187, 191) is skipped, but
                // only when what follows looks like HTTP; otherwise the mark is put back into the
                // copied bytes.
                hasBom = data.Length > 3 && data[0] == 239 && data[1] == 187 && data[2] == 191;
                if (hasBom)
                {
                    offset = 3;
                    length -= 3;
                }
            }
            // The five compared values are the ASCII codes of HTTP/, and more than five bytes must
            // exist from offset onward.
            bool looksLikeHttp = data.Length > 5 + offset && data[offset] == 72 && data[offset + 1] == 84 && data[offset + 2] == 84 && data[offset + 3] == 80 && data[offset + 4] == 47;
            if (hasBom && !looksLikeHttp)
            {
                length += 3;
                offset = 0;
            }
            responseBuffer.Capacity = length;
            responseBuffer.Write(data, offset, length);
            // FindHeaderEnd and ParseResponseHeaders work on the copied bytes exactly as on
            // network data, and TakeBody then disposes the buffer.
            if (looksLikeHttp && FindHeaderEnd() && ParseResponseHeaders())
            {
                session.gep = TakeBody();
            }
            else
            {
                // Reset(false) drops the partly used buffer. The aftl header counts
                // data.LongLength, the full array including any byte order mark.
                Reset(false);
                response = new HttpResponse(ProxySettings.DefaultEncoding);
                response.SetStatus2(200, App2.ResourceStrings.ahrq());
                response[App2.ResourceStrings.agjx()] = DateTime.UtcNow.ToString(App2.ResourceStrings.agjy());
                response[App2.ResourceStrings.aftl()] = data.LongLength.ToString();
                response[App2.ResourceStrings.agkc()] = App2.ResourceStrings.ahrp();
                if (contentType != null)
                {
                    response[App2.ResourceStrings.afcz()] = contentType;
                }
                session.gep = data;
            }
            return true;
        }
        /// <summary>
        /// A missing file or a failed read produces a synthetic 404 through SetErrorResponse and
        /// returns false. Otherwise the bytes go to LoadFromBytes with byte order mark skipping on.
        /// </summary>
        internal bool LoadFromFile(string file, string contentType)
        {
            if (!File.Exists(file))
            {
                SetErrorResponse(App2.ResourceStrings.ahrr(), App2.ResourceStrings.ahrs() + file + App2.ResourceStrings.ahrt());
                return false;
            }
            byte[] bytes;
            try
            {
                bytes = File.ReadAllBytes(file);
            }
            catch (Exception exception)
            {
                SetErrorResponse(App2.ResourceStrings.ahru(), App2.ResourceStrings.ahrv() + ByteUtil.gny(exception));
                return false;
            }
            return LoadFromBytes(bytes, true, contentType);
        }
        /// <summary>
        /// Reads s to its end in 32768-byte pieces, then calls LoadFromBytes without byte order
        /// mark skipping. The stream is not closed here.
        /// </summary>
        internal bool LoadFromStream(Stream s, string contentType)
        {
            MemoryStream memoryStream = new MemoryStream();
            byte[] chunk = new byte[32768];
            int read = 0;
            while ((read = s.Read(chunk, 0, chunk.Length)) > 0)
            {
                memoryStream.Write(chunk, 0, read);
            }
            byte[] bytes = memoryStream.ToArray();
            return LoadFromBytes(bytes, false, contentType);
        }
        /// <summary>
        /// Reads the upstream response until the connection closes, an error occurs, or
        /// IsResponseComplete agrees. Each read is appended to responseBuffer. While response is
        /// null, ReadResponseHeaders is retried, and the first parsed headers trigger one-time
        /// decisions about size, a 407 and per-read forwarding. It returns false on failure; if
        /// bytes arrived but no headers parsed, it builds a placeholder 200 and returns true.
        /// </summary>
        internal bool ReceiveLoop()
        {
            if (Channel == null)
            {
                return FetchFtpResponse();
            }
            int read = 0;
            bool closed = false;
            bool failed = false;
            bool streaming = false;
            bool forwardFailed = false;
            byte[] chunk = new byte[BufferSize];
            LookupTiming.ReadTimer timer = new LookupTiming.ReadTimer();
            Stopwatch stopwatch = Stopwatch.StartNew();
            do
            {
                try
                {
                    read = Channel.fud(chunk);
                    timer.gmv(stopwatch.ElapsedMilliseconds, read);
                    // gmg is stamped only once: a Ticks value of 0 means it is still unset.
                    if (0L == session.gee.gmg.Ticks)
                    {
                        session.gee.gmg = DateTime.Now;
                    }
                    // A zero-length read means the server closed; closed is set and the loop
                    // condition ends the loop.
                    if (read < 1)
                    {
                        closed = true;
                        AppRuntime.fly(session, chunk, 0);
                        if (ProxySettings.EnableCompression)
                        {
                            AppRuntime.fly(App2.ResourceStrings.ahrw(), Channel, read);
                        }
                        continue;
                    }
                    if (ProxySettings.EnableCompression)
                    {
                        AppRuntime.fly(App2.ResourceStrings.ahrx(), read, Channel, ByteUtil.gny(chunk, 32, read));
                    }
                    // If AppRuntime.fly rejects the chunk, aqhm becomes nw.aqhw and false is
                    // returned before the bytes are buffered.
                    if (!AppRuntime.fly(session, chunk, read))
                    {
                        AppRuntime.flz(App2.ResourceStrings.ahry());
                        session.aqhm = nw.aqhw;
                        return false;
                    }
                    responseBuffer.Write(chunk, 0, read);
                    TotalBytes += read;
                    if (response == null)
                    {
                        if (!ReadResponseHeaders())
                        {
                            continue;
                        }
                        session.gee.gmh = DateTime.Now;
                        // A header parse failure that has already sent an error, seen through aqhm
                        // and gff(nx.gfv), stops here.
                        if (session.aqhm == nw.aqhw && session.gff(nx.gfv))
                        {
                            return false;
                        }
                        // When gfe(afal) is false and a positive length is known,
                        // responseBuffer.fvn receives bodyOffset plus that length, capped at
                        // ProxySettings.MaxTimeout. For example, bodyOffset 300 and length 5000
                        // under a larger cap give 5300.
                        uint contentLength = 0u;
                        if (!session.gfe(App2.ResourceStrings.afal()) && response.TryGetContentLength(out contentLength) && contentLength > 0)
                        {
                            contentLength = (uint)(bodyOffset + Math.Min(ProxySettings.MaxTimeout, contentLength));
                            responseBuffer.fvn(contentLength);
                        }
                        AppRuntime.fma(session);
                        // A 407 becomes a 500 to the client when flag ahrz is on, as it is by
                        // default, and gff(nx.gfr) is false or aqhf is set. The channel is aborted
                        // first.
                        if (407 == response.StatusCode && (!session.gff(nx.gfr) || session.aqhf) && AppRuntime.FeatureFlags.Get(App2.ResourceStrings.ahrz(), true))
                        {
                            session.gfe(nx.gfv, true);
                            AbortChannel();
                            string message = App2.ResourceStrings.ahsa();
                            session.gem.SendErrorResponse(500, App2.ResourceStrings.ahsb(), message);
                            return false;
                        }
                        CheckStreamingMode();
                        // contentLength now holds the value computed above, not the raw header.
                        // With a cap of 1000, bodyOffset 300 and a header of 800 it is 1100, which
                        // exceeds the cap and marks gen[ahna].
                        if (contentLength > ProxySettings.MaxTimeout)
                        {
                            session.gen[App2.ResourceStrings.ahna()] = App2.ResourceStrings.ahsc();
                            session.ged = false;
                        }
                        if (session.gff(nx.gfq) && 200 == response.StatusCode)
                        {
                            session.ged = true;
                        }
                        // nx.gfk is set from !session.ged, and each later read is passed to
                        // ForwardToClient only while session.gfe(nx.gfk) is true.
                        session.gfe(nx.gfk, !session.ged);
                        // When ged is false, gen[ahsd] can set a client receive timeout, and
                        // streaming starts when gen has ahna or flag ahse is on.
                        if (!session.ged)
                        {
                            if (session.gen.ContainsKey(App2.ResourceStrings.ahsd()))
                            {
                                int millisecondsTimeout = int.Parse(session.gen[App2.ResourceStrings.ahsd()]);
                                session.gem.ClientConnection.SetReceiveTimeout(millisecondsTimeout);
                            }
                            if (session.gen.ContainsKey(App2.ResourceStrings.ahna()) || AppRuntime.FeatureFlags.Get(App2.ResourceStrings.ahse(), false))
                            {
                                streaming = true;
                            }
                        }
                    }
                    // A response not yet streaming whose buffered body exceeds
                    // ProxySettings.MaxTimeout switches to forwarding mid-read. With a cap of
                    // 1000, 1100 body bytes trigger it.
                    if (!streaming && responseBuffer.Length - bodyOffset > ProxySettings.MaxTimeout)
                    {
                        if (ProxySettings.EnableCompression)
                        {
                            AppRuntime.fly(App2.ResourceStrings.ahsf(), responseBuffer.Length);
                        }
                        session.gfe(nx.gfk, true);
                        session.gen[App2.ResourceStrings.ahna()] = App2.ResourceStrings.ahsc();
                        session.ged = false;
                        streaming = true;
                        if (session.gen.ContainsKey(App2.ResourceStrings.ahsd()))
                        {
                            int streamingTimeout = int.Parse(session.gen[App2.ResourceStrings.ahsd()]);
                            session.gem.ClientConnection.SetReceiveTimeout(streamingTimeout);
                        }
                    }
                    if (!session.gfe(nx.gfk))
                    {
                        continue;
                    }
                    // After one failed forward, ForwardToClient is not called again, but reading
                    // continues so the upstream response is still read in full.
                    if (!forwardFailed && !ForwardToClient())
                    {
                        forwardFailed = true;
                    }
                    // While streaming, bytes already forwarded are dropped from the buffer. A
                    // started or agjg/agjh body scan keeps only the unscanned tail through
                    // TrimParsedChunks; otherwise ResetBodyBuffer empties the buffer.
                    if (streaming)
                    {
                        session.gfe(nx.gfs, true);
                        if (chunkScanPosition > -1)
                        {
                            TrimParsedChunks();
                            continue;
                        }
                        if (response.ContainsNameWithToken(App2.ResourceStrings.agjg(), App2.ResourceStrings.agjh()))
                        {
                            TrimParsedChunks();
                            continue;
                        }
                        ResetBodyBuffer();
                    }
                    continue;
                }
                catch (SocketException ex)
                {
                    failed = true;
                    if (ProxySettings.EnableCompression)
                    {
                        AppRuntime.fly(App2.ResourceStrings.ahsg(), ByteUtil.gny(ex));
                    }
                    if (ex.SocketErrorCode == SocketError.TimedOut)
                    {
                        session.gen[App2.ResourceStrings.ahsh()] = App2.ResourceStrings.ahsi();
                    }
                    else
                    {
                        AppRuntime.aqgs.fsa(App2.ResourceStrings.ahsj(), session.aqht, ByteUtil.gny(ex));
                    }
                    continue;
                }
                catch (Exception ex2)
                {
                    failed = true;
                    if (ProxySettings.EnableCompression)
                    {
                        AppRuntime.fly(App2.ResourceStrings.ahsk(), ByteUtil.gny(ex2), ByteUtil.gny(responseBuffer.ToArray(), 32));
                    }
                    // ForwardToClient throws OperationCanceledException when flag ahnr is on. This
                    // and OutOfMemoryException set aqhm to nw.aqhw, which blocks ShouldRetry.
                    if (ex2 is OperationCanceledException)
                    {
                        session.aqhm = nw.aqhw;
                        AppRuntime.aqgs.fsa(App2.ResourceStrings.ahsl(), session.aqht, ByteUtil.gny(ex2));
                        continue;
                    }
                    if (ex2 is OutOfMemoryException)
                    {
                        AppRuntime.fly(ex2);
                        session.aqhm = nw.aqhw;
                        AppRuntime.aqgs.fsa(App2.ResourceStrings.ahsm(), session.aqht);
                    }
                    else
                    {
                        AppRuntime.aqgs.fsa(App2.ResourceStrings.ahsj(), session.aqht, ByteUtil.gny(ex2));
                    }
                    continue;
                }
            }
            while (!closed && !failed && (response == null || !IsResponseComplete()));
            session.gee.gmi = DateTime.Now;
            if (session.gfe(nx.gfk))
            {
                session.gee.gmk = session.gee.gmi;
            }
            chunk = null;
            stopwatch = null;
            session.gee.gmr(timer);
            AppRuntime.fly(App2.ResourceStrings.ahsn(), TotalBytes);
            // No bytes read and no response counts as failure.
            if (0L == TotalBytes && response == null)
            {
                failed = true;
            }
            if (failed)
            {
                if (headersForwarded)
                {
                    AppRuntime.fly(App2.ResourceStrings.ahso(), session.aqht);
                }
                AppRuntime.fly(App2.ResourceStrings.ahsp(), session.aqht);
                return false;
            }
            // Bytes arrived but no headers: a placeholder 200 with version ahsr is built and
            // nx.gfk is cleared. bodyOffset 0 makes TakeBody return the whole buffer, although
            // GetBufferedBody returns empty while bodyOffset is below 1.
            if (response == null)
            {
                AppRuntime.fly(session, nx.gfv, true, true, App2.ResourceStrings.ahsq());
                session.gfe(nx.gfk, false);
                response = new HttpResponse(ProxySettings.DefaultEncoding);
                response.HttpVersion = App2.ResourceStrings.ahsr();
                response.SetStatus2(200, App2.ResourceStrings.ahss());
                bodyOffset = 0;
                return true;
            }
            // After a server close the channel is aborted. A close with the agjg/agjh header
            // present is also reported through fly with nx.gfv.
            if (closed)
            {
                AppRuntime.fly(App2.ResourceStrings.ahst(), session.aqht);
                AbortChannel();
                if (response.ContainsNameWithValue(App2.ResourceStrings.agjg(), App2.ResourceStrings.agjh()))
                {
                    AppRuntime.fly(App2.ResourceStrings.ahsu(), session.aqht);
                    AppRuntime.fly(session, nx.gfv, true, true, App2.ResourceStrings.ahsv());
                }
            }
            // For a streamed response, the total byte count is stored through session.gfh.
            if (streaming)
            {
                session.gfh(App2.ResourceStrings.ahsw(), TotalBytes.ToString(App2.ResourceStrings.agtp()));
            }
            return true;
        }
        /// <summary>
        /// Clears session.ged for content types matching ahsx or ahsy (flag ahsz, on by default),
        /// or, when ProxySettings.TrackHistory is on, ahta, ahtb or ahtc. Whenever ged ends up
        /// false, including when it was already false, it is set again for afjr sessions, 101
        /// responses, sessions without a client connection, and 401 or 407 responses when gen has
        /// agvo.
        /// </summary>
        private void CheckStreamingMode()
        {
            string contentType = response[App2.ResourceStrings.afcz()];
            if (PatternMatcher.gqq(contentType, App2.ResourceStrings.ahsx(), App2.ResourceStrings.ahsy()) && AppRuntime.FeatureFlags.Get(App2.ResourceStrings.ahsz(), true))
            {
                session.ged = false;
            }
            else if (ProxySettings.TrackHistory && PatternMatcher.gqq(contentType, App2.ResourceStrings.ahta(), App2.ResourceStrings.ahtb(), App2.ResourceStrings.ahtc()))
            {
                session.ged = false;
            }
            if (!session.ged)
            {
                if (session.gfe(App2.ResourceStrings.afjr()))
                {
                    session.ged = true;
                }
                else if (101 == response.StatusCode)
                {
                    session.ged = true;
                }
                else if (session.gem.ClientConnection == null)
                {
                    session.ged = true;
                }
                else if ((401 == response.StatusCode || 407 == response.StatusCode) && session.gen.ContainsKey(App2.ResourceStrings.agvo()))
                {
                    session.ged = true;
                }
            }
        }
        /// <summary>
        /// Used when ReceiveLoop has no Channel. For an aqhg session without nx.gfr,
        /// FtpFetcher.Download fills responseBuffer and response; an exception is stored in
        /// gen[ahsh] and logged. Any other session without a channel gets false.
        /// </summary>
        private bool FetchFtpResponse()
        {
            bool fetched;
            if (session.aqhg && !session.gfe(nx.gfr))
            {
                try
                {
                    FtpFetcher.Download(session, responseBuffer, out response);
                    fetched = true;
                }
                catch (Exception ex)
                {
                    session.gen[App2.ResourceStrings.ahsh()] = ByteUtil.gny(ex);
                    AppRuntime.aqgs.fsa(App2.ResourceStrings.ahtd(), session.aqht, ByteUtil.gny(ex));
                    fetched = false;
                }
            }
            else
            {
                fetched = false;
            }
            return fetched;
        }
        /// <summary>
        /// Empties the buffer, headers included. TotalBytes loses bodyOffset once; for example,
        /// 5300 with bodyOffset 300 becomes 5000, and bodyOffset is then 0, so later resets
        /// subtract nothing more.
        /// </summary>
        private void ResetBodyBuffer()
        {
            responseBuffer = new MemoryBuffer(false);
            forwardedBytes = 0L;
            if (bodyOffset > 0)
            {
                TotalBytes -= bodyOffset;
                bodyOffset = 0;
            }
        }
        /// <summary>
        /// Advances the scan with ByteUtil.gny and keeps only the bytes from chunkScanPosition on
        /// in a new buffer. forwardedBytes becomes the kept length because ForwardToClient has
        /// already sent those bytes. For example, Length 9000 with the scan ending at 8800 keeps
        /// 200 bytes, and all offsets then start from 0.
        /// </summary>
        private void TrimParsedChunks()
        {
            if (bodyOffset > chunkScanPosition)
            {
                chunkScanPosition = bodyOffset;
            }
            long bodyLength;
            ByteUtil.gny(session, responseBuffer, chunkScanPosition, out chunkScanPosition, out bodyLength);
            int remaining = (int)(responseBuffer.Length - chunkScanPosition);
            MemoryBuffer rest = new MemoryBuffer(remaining);
            rest.Write(responseBuffer.GetBuffer(), (int)chunkScanPosition, remaining);
            responseBuffer = rest;
            forwardedBytes = remaining;
            chunkScanPosition = 0L;
            bodyOffset = 0;
        }
        /// <summary>
        /// The first call sends the headers, stamps gmj, and sets forwardedBytes to bodyOffset so
        /// header bytes in the buffer are not sent again. For a 401 or 407 whose challenge header
        /// starts with ahqz, ahtf is first set to ahtg. Each call then sends the buffer from
        /// forwardedBytes to the end.
        /// </summary>
        private bool ForwardToClient()
        {
            try
            {
                if (session.gem.ClientConnection == null)
                {
                    return false;
                }
                if (!headersForwarded)
                {
                    if ((401 == response.StatusCode && PatternMatcher.gqs(response[App2.ResourceStrings.agvs()], App2.ResourceStrings.ahqz())) || (407 == response.StatusCode && PatternMatcher.gqs(response[App2.ResourceStrings.ahte()], App2.ResourceStrings.ahqz())))
                    {
                        response[App2.ResourceStrings.ahtf()] = App2.ResourceStrings.ahtg();
                    }
                    session.gee.gmj = DateTime.Now;
                    // headersForwarded is set before the send, so it stays true even if that send
                    // throws.
                    headersForwarded = true;
                    session.gem.ClientConnection.Send(response.GetBytes(true, true));
                    forwardedBytes = bodyOffset;
                }
                session.gem.ClientConnection.Send(responseBuffer.GetBuffer(), (int)forwardedBytes, (int)(responseBuffer.Length - forwardedBytes));
                forwardedBytes = responseBuffer.Length;
                return true;
            }
            catch (Exception ex)
            {
                session.ggl();
                AppRuntime.aqgs.fsa(App2.ResourceStrings.ahth(), session.aqht, ex.Message);
                if (AppRuntime.FeatureFlags.Get(App2.ResourceStrings.ahnr(), false))
                {
                    throw new OperationCanceledException(App2.ResourceStrings.ahti(), ex);
                }
                return false;
            }
        }
        /// <summary>
        /// Only tags the channel with mt.hnh and keeps it in place. FinishChannel skips its own tag
        /// for a channel in that state.
        /// </summary>
        internal void AbortChannel()
        {
            if (Channel != null)
            {
                Channel.fwi(mt.hnh);
            }
        }
        /// <summary>
        /// Completion path for DnsCache.BeginResolve. It resumes at Verify, where State.Error is
        /// reported, or creates an Aborted state if State is already null, and re-enters
        /// RunStateMachine.
        /// </summary>
        private void OnResolved(IAsyncResult result)
        {
            if (State == null)
            {
                State = new TransferState();
                State.Phase = TransferPhase.Aborted;
            }
            else
            {
                State.Phase = TransferPhase.Verify;
            }
            RunStateMachine();
        }
        static HttpTransfer()
        {
            BufferSize = 32768;
            SendBufferSize = -1;
            ReceiveBufferSize = -1;
            ConnectTimeout = AppRuntime.FeatureFlags.Get(App2.ResourceStrings.ahtj(), 300000);
        }
        /// <summary>
        /// Links the tunnel ProxySession back to the blocked Secure phase through Signal and
        /// StatusCode, and moves the socket into Owner.State.
        /// </summary>
        private sealed class ResponseWaiter
        {
            public ManualResetEvent Signal;
            public int StatusCode;
            public HttpTransfer Owner;
            public void OnResponse(object sender, EventArgs args)
            {
                ProxySession completed = sender as ProxySession;
                if (completed == null)
                {
                    // A sender that is not a ProxySession throws before Signal is set, so the
                    // waiting side times out after 30000 ms.
                    throw new InvalidDataException(App2.ResourceStrings.aojh());
                }
                StatusCode = completed.aqhv;
                // On 200, the socket is taken from the tunnel session's transfer channel via
                // fuk(). That transfer's Channel is nulled, so its FinishChannel does nothing with
                // it.
                if (200 == StatusCode)
                {
                    HttpTransfer transfer = completed.gel;
                    if (transfer != null)
                    {
                        ResponseChannel channel = transfer.Channel;
                        if (channel != null)
                        {
                            Owner.State.Socket = channel.fuk();
                            transfer.Channel = null;
                        }
                    }
                }
                Signal.Set();
            }
        }
        /// <summary>
        /// Member order matters: RunStateMachine advances with ++, so each phase leads to the next
        /// one listed.
        /// </summary>
        internal enum TransferPhase : byte
        {
            Initial,
            Resolve,
            Connect,
            Verify,
            Secure,
            Ready,
            Done,
            Aborted
        }
        /// <summary>
        /// Per-attempt data for RunStateMachine. Endpoints are gateway addresses, Candidates are
        /// what ConnectToAny tries, Error carries a resolve failure to Verify, and Port stays -1
        /// until the Resolve phase assigns it.
        /// </summary>
        internal class TransferState
        {
            internal TransferPhase Phase;
            internal AsyncCallback Callback;
            internal string Description;
            internal string Target;
            internal bool Secure;
            internal IPEndPoint[] Endpoints;
            internal IPEndPoint[] Candidates;
            internal string Host;
            internal string RequestLine;
            internal Socket Socket;
            internal Exception Error;
            internal int Port = -1;
        }
    }
}
