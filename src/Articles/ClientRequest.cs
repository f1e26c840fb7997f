/*
 * Reads one HTTP request from a client socket into an in-memory buffer, parses its request line
 * and headers, works out how much body to wait for and returns that body as a byte array.
 * ReadRequest runs the read loop: each socket read is appended to the RequestBuffer, and
 * IsRequestComplete is called after every chunk. IsRequestComplete parses the headers once,
 * through TryReadHeaders and ParseRequestLine, and later calls only check whether enough body
 * bytes have arrived. ReadRequestBody then cuts the body out of the buffer, reconciles it with the
 * declared length and releases the buffer. The order is ReadRequest first, then ReadRequestBody,
 * because ReadRequest refuses to start while a buffer is still held. Protocol errors are answered
 * with locally built error responses through SendErrorResponse.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using App.Networking;
using Relay;
using ResourceStrings = App2.ResourceStrings;

namespace Articles
{
	[DefaultMember("Item")]
	public class ClientRequest
	{
		internal ClientRequest(ProxySession oSession)
		{
			this.session = oSession;
		}

		/// <summary>
		/// Builds the headers from a request string instead of reading a socket. If HttpParser.fsl
		/// returns null, a fallback request made from resource strings is used and the method check
		/// below is skipped.
		/// </summary>
		internal ClientRequest(ProxySession oSession, string sRequestURI)
		{
			this.session = oSession;
			this.SetHeaders(HttpParser.fsl(sRequestURI));
			if (this.GetHeaders() == null)
			{
				this.SetHeaders(new HttpRequest(ResourceStrings.agjc(), new string[] { ResourceStrings.agjd() }));
				return;
			}
			if (ResourceStrings.afjr() == this.headers.Method)
			{
				this.session.gfd(true);
			}
		}

		/// <summary>
		/// Loads the whole file into session.aqhc in one read. A missing file logs the path through
		/// session.gfu and returns false, leaving the current body untouched.
		/// </summary>
		internal bool LoadBodyFromFile(string c)
		{
			if (File.Exists(c))
			{
				session.aqhc = File.ReadAllBytes(c);
				return true;
			}
			session.gfu(ResourceStrings.agje() + c);
			return false;
		}

		[TagAttribute("Returns the port on which Fiddler read the request (typically 8888). Only available while the request is alive.")]
		public int LocalPort
		{
			// Any exception from the socket query is swallowed, and 0 also means there is no
			// connection.
			get
			{
				try
				{
					if (this.ClientConnection != null)
					{
						return this.ClientConnection.fuh();
					}
				}
				catch
				{
				}
				return 0;
			}
		}

		/// <summary>
		/// Gives the number of body bytes the headers promise, counted from BufferOffset. If header
		/// agjg carries value agjh, the length comes from decoding the buffer; otherwise it comes
		/// from parsing the length header aftl.
		/// </summary>
		private long GetExpectedBodyLength()
		{
			if (this.headers == null)
			{
				throw new InvalidDataException(ResourceStrings.agjf());
			}
			long contentLength = 0L;
			if (this.headers.ContainsNameWithValue(ResourceStrings.agjg(), ResourceStrings.agjh()))
			{
				// A streamed or pass-through request is not decoded; everything buffered after the
				// headers counts as body.
				if (this.session.gff(ExtendedFlags.RequestStreamed | ExtendedFlags.PassThrough))
				{
					return this.requestBuffer.Buffer.Length - (long)this.requestBuffer.BufferOffset;
				}
				RequestBuffer buffer = this.requestBuffer;
				if (buffer.BufferOffset >= buffer.Buffer.Length)
				{
					throw new InvalidDataException(ResourceStrings.agji());
				}
				long decodedEnd;
				long messageEnd;
				// ByteUtil.gny scans the encoded body from BufferOffset and reports where the
				// message ends. For example, BufferOffset 200 and messageEnd 350 give a body
				// length of 150.
				if (!ByteUtil.gny(this.session, buffer.Buffer, (long)buffer.BufferOffset, out decodedEnd, out messageEnd))
				{
					throw new InvalidDataException(ResourceStrings.agjj());
				}
				if (messageEnd < (long)buffer.BufferOffset)
				{
					throw new InvalidDataException(ResourceStrings.agjk());
				}
				return messageEnd - (long)buffer.BufferOffset;
			}
			else
			{
				// Invariant culture parsing. A missing, non-numeric or negative value yields 0, so
				// the body is treated as empty rather than raising an error.
				if (!long.TryParse(this.headers[ResourceStrings.aftl()], NumberStyles.Integer, NumberFormatInfo.InvariantInfo, out contentLength) || contentLength < 0L)
				{
					return 0L;
				}
				return contentLength;
			}
		}

		/// <summary>
		/// The field is cleared before Dispose, so a later call finds null and does nothing, and
		/// GetBufferedLength reports -1.
		/// </summary>
		private void ReleaseRequestBuffer()
		{
			RequestBuffer buffer = this.requestBuffer;
			this.requestBuffer = null;
			if (buffer != null)
			{
				buffer.Dispose();
			}
		}

		/// <summary>
		/// Returns the body bytes after BufferOffset, trimmed or flagged against
		/// GetExpectedBodyLength. Every path that reaches the end, including an empty buffer,
		/// releases the request buffer, so this can only be called once per read.
		/// </summary>
		internal byte[] ReadRequestBody()
		{
			if (this.requestBuffer == null)
			{
				return ByteUtil.gnu;
			}
			if (this.requestBuffer.Buffer.Length < 1L)
			{
				this.ReleaseRequestBuffer();
				return ByteUtil.gnu;
			}
			long bufferedLength = this.requestBuffer.Buffer.Length - (long)this.requestBuffer.BufferOffset;
			long expectedLength = this.GetExpectedBodyLength();
			byte[] extraBytes;
			if (bufferedLength != expectedLength)
			{
				// Surplus case: buffered 120 and expected 100 copy the last 20 bytes into
				// extraBytes, log the count, pass them to ClientConnection.Send, and shorten the
				// body to 100.
				if (bufferedLength > expectedLength)
				{
					try
					{
						extraBytes = new byte[bufferedLength - expectedLength];
						AppRuntime.aqgs.fsa(ResourceStrings.agjl(), new object[]
						{
							extraBytes.Length,
							this.session.aqht
						});
						Buffer.BlockCopy(this.requestBuffer.Buffer.GetBuffer(), this.requestBuffer.BufferOffset + (int)expectedLength, extraBytes, 0, extraBytes.Length);
						this.ClientConnection.Send(extraBytes);
					}
					catch (OutOfMemoryException ex)
					{
						// If the surplus copy runs out of memory, session.ggl() is called, the
						// failure is logged, and the body is still truncated to the expected
						// length.
						this.session.ggl();
						AppRuntime.aqgs.fsa(ResourceStrings.agjm() + ByteUtil.gny(ex), new object[0]);
					}
					bufferedLength = expectedLength;
				}
				else if (!this.session.gff(ExtendedFlags.RequestStreamed | ExtendedFlags.PassThrough))
				{
					AppRuntime.fly(this.session, ExtendedFlags.ProtocolViolationInRequest, true, true, string.Format(ResourceStrings.agjn(), expectedLength, bufferedLength));
					// The fixes below apply only to requests that came from a client, not to ones
					// generated locally.
					if (!this.session.gff(ExtendedFlags.RequestGeneratedLocally))
					{
						// With setting agjo (default true), a short body is answered with 408 and
						// the read is aborted by an exception.
						if (AppRuntime.aqgt.Get(ResourceStrings.agjo(), true))
						{
							this.SendErrorResponse(408, ResourceStrings.agjp(), string.Format(ResourceStrings.agjq(), bufferedLength, expectedLength));
							throw new InvalidDataException(string.Format(ResourceStrings.agjq(), bufferedLength, expectedLength));
						}
						// Otherwise, with setting agjr, the original length header is kept under a
						// new name and the length becomes the bytes actually received. For
						// example, expected 100 with 60 received sets it to "60".
						if (AppRuntime.aqgt.Get(ResourceStrings.agjr(), true))
						{
							this.headers.RenameHeader(ResourceStrings.aftl(), ResourceStrings.agjs());
							((HttpHeaderCollection)this.headers)[ResourceStrings.aftl()] = bufferedLength.ToString();
						}
					}
				}
			}
			byte[] body;
			try
			{
				// Copies straight from the MemoryBuffer's backing array, so the copy starts at
				// BufferOffset rather than 0.
				body = new byte[bufferedLength];
				Buffer.BlockCopy(this.requestBuffer.Buffer.GetBuffer(), this.requestBuffer.BufferOffset, body, 0, body.Length);
			}
			catch (OutOfMemoryException ex2)
			{
				// If the allocation fails, a fixed ASCII placeholder replaces the body and the
				// session is flagged through ggl().
				AppRuntime.flz(ex2, ResourceStrings.agjt());
				body = Encoding.ASCII.GetBytes(ResourceStrings.agju());
				this.session.ggl();
			}
			this.ReleaseRequestBuffer();
			return body;
		}

		/// <summary>
		/// Returns the agiy header, or an empty string when no headers have been parsed.
		/// </summary>
		public string GetHostHeader()
		{
			if (this.headers != null)
			{
				return this.headers[ResourceStrings.agiy()];
			}
			return string.Empty;
		}

		/// <summary>
		/// Has no effect before headers exist. A null value is treated as an empty string.
		/// </summary>
		internal void SetRequestUrl(string c)
		{
			if (this.headers == null)
			{
				return;
			}
			if (c == null)
			{
				c = string.Empty;
			}
			// When the value ends with agiz and the scheme matches agja, the last three characters
			// are dropped before the value is stored.
			if (c.EndsWith(ResourceStrings.agiz()) && PatternMatcher.gqr(ResourceStrings.agja(), this.headers.Scheme))
			{
				c = c.Substring(0, c.Length - 3);
			}
			((HttpHeaderCollection)this.headers)[ResourceStrings.agiy()] = c;
			// For requests whose method matches afjr, the path mirrors the same value.
			if (PatternMatcher.gqr(ResourceStrings.afjr(), this.headers.Method))
			{
				this.headers.Path = c;
			}
		}

		/// <summary>
		/// -1 means there is no buffer, either because no read has started or because
		/// ReadRequestBody already released it. This differs from the 0 that GetAvailableLength
		/// returns for a buffer with no MemoryBuffer.
		/// </summary>
		internal long GetBufferedLength()
		{
			RequestBuffer buffer = this.requestBuffer;
			if (buffer != null)
			{
				return buffer.GetAvailableLength();
			}
			return -1L;
		}

		public string GetHeader(string c)
		{
			if (this.headers == null)
			{
				return string.Empty;
			}
			return this.headers[c];
		}

		public HttpRequest GetHeaders()
		{
			return this.headers;
		}

		/// <summary>
		/// Returns the same object as GetHeaders; this is an internal alias.
		/// </summary>
		internal HttpRequest fbt()
		{
			return this.headers;
		}

		public ClientSocket ClientPipe
		{
			get { return this.ClientConnection; }
			set { this.ClientConnection = value; }
		}

		/// <summary>
		/// Internal alias of ClientPipe; both read and write the public ClientConnection field.
		/// </summary>
		internal ClientSocket fbo
		{
			get { return this.ClientConnection; }
			set { this.ClientConnection = value; }
		}

		/// <summary>
		/// Throws when no headers exist, unlike GetHeader, which returns an empty string in that
		/// case.
		/// </summary>
		public void SetHeader(string c, string m)
		{
			if (this.headers == null)
			{
				throw new InvalidDataException(ResourceStrings.agjv());
			}
			((HttpHeaderCollection)this.headers)[c] = m;
		}

		public void SetHeaders(HttpRequest c)
		{
			this.headers = c;
		}

		/// <summary>
		/// Reflects the ClientPipeReused flag, which ReadRequest sets from ClientConnection.ftz
		/// before resetting that counter.
		/// </summary>
		public bool CanReuseConnection()
		{
			return this.session.gfe(ExtendedFlags.ClientPipeReused);
		}

		[TagAttribute("Controls whether the request body is streamed to the server as it is read from the client.")]
		public bool StreamRequestBody
		{
			get
			{
				return this.session.gfe(ExtendedFlags.RequestStreamed);
			}
			set
			{
				// Once the session is past the ReadingRequest state, the choice can no longer
				// change how the body is read, so the setter throws.
				if (this.session.aqhm > IndexKind.ReadingRequest)
				{
					throw new InvalidOperationException(ResourceStrings.agjb());
				}
				this.session.gfe(ExtendedFlags.RequestStreamed, value);
			}
		}

		public void SendErrorResponse(int c, string m, string p)
		{
			// Records the session state under agjw before the response is built, then delegates
			// with no callback.
			this.session.ghy();
			this.session.gen[ResourceStrings.agjw()] = this.session.aqhm.ToString();
			this.SendErrorResponseWith(c, m, p, null);
		}

		/// <summary>
		/// Replaces any response with a locally generated one: status c, reason m and UTF-8 body p.
		/// It then marks the session Aborted, runs the optional callback t and passes the session
		/// to AppRuntime.fmc. The callback therefore sees the finished headers and the Aborted
		/// state.
		/// </summary>
		internal void SendErrorResponseWith(int c, string m, string p, Action<ProxySession> t)
		{
			this.session.gfe(ExtendedFlags.ResponseGeneratedLocally, true);
			// Error bodies shorter than 512 characters are padded with spaces to exactly 512;
			// success codes and longer bodies are left as they are.
			if (c >= 400 && p.Length < 512)
			{
				p = p.PadRight(512, ' ');
			}
			this.session.gep = Encoding.UTF8.GetBytes(p);
			this.session.gel.gbu(new HttpResponse(ProxySettings.DefaultEncoding));
			this.session.gel.gcb().SetStatus2(c, m);
			this.session.gel.gcb().Add(ResourceStrings.agjx(), DateTime.UtcNow.ToString(ResourceStrings.agjy()));
			this.session.gel.gcb().Add(ResourceStrings.afcz(), ResourceStrings.agjz());
			this.session.gel.gcb().Add(ResourceStrings.agka(), ResourceStrings.agkb());
			this.session.gel.gcb().Add(ResourceStrings.agkc(), ResourceStrings.agkd());
			this.session.gel.gcb().Add(ResourceStrings.agke(), DateTime.Now.ToString(ResourceStrings.agkf()));
			this.session.aqhm = IndexKind.Aborted;
			if (t != null)
			{
				t(this.session);
			}
			AppRuntime.fmc(this.session);
			this.session.gfk(false);
		}

		/// <summary>
		/// Splits the buffered header block into method, URL, version and header lines. It returns
		/// false only for an unusable request line; other oddities are flagged as protocol
		/// violations and parsing continues. BufferOffset must already point past the header block.
		/// </summary>
		private bool ParseRequestLine()
		{
			if (this.requestBuffer.Buffer == null || this.requestBuffer.BufferOffset < 4)
			{
				return false;
			}
			this.headers = new HttpRequest(ProxySettings.DefaultEncoding);
			byte[] data = this.requestBuffer.Buffer.GetBuffer();
			// Yields the offset and length of the URL, the start of the header lines, and an
			// optional warning, all as byte offsets into data.
			HttpParser.fsk(data, out var urlStart, out var urlLength, out var headersStart, out var parseWarning);
			if (urlStart < 1 || urlLength < 1)
			{
				AppRuntime.fly(this.session, ExtendedFlags.ProtocolViolationInRequest, true, false, ResourceStrings.agkg());
				AppRuntime.aqgs.fsa(ResourceStrings.agkh(), new object[]
				{
					ByteUtil.gny(data, 16, 256, true)
				});
				return false;
			}
			if (!string.IsNullOrEmpty(parseWarning))
			{
				AppRuntime.fly(this.session, ExtendedFlags.ProtocolViolationInRequest, true, false, parseWarning);
				AppRuntime.aqgs.fsa(ResourceStrings.agki(), new object[]
				{
					parseWarning,
					ByteUtil.gny(data, 16, 256, true)
				});
			}
			// The method is taken from the bytes before the separator that precedes the URL. For
			// "GET /x HTTP/1.1", urlStart is 4, so the method is bytes 0 to 2.
			string method = Encoding.ASCII.GetString(data, 0, urlStart - 1);
			this.headers.Method = method.ToUpperInvariant();
			if (method != this.headers.Method)
			{
				AppRuntime.fly(this.session, ExtendedFlags.ProtocolViolationInRequest, false, false, string.Format(ResourceStrings.agkj(), method, this.headers.Method));
			}
			// The version lies between the URL's end plus one and the header start, less the line
			// break; it is measured with the original URL offsets.
			this.headers.HttpVersion = Encoding.ASCII.GetString(data, urlStart + urlLength + 1, headersStart - urlLength - urlStart - 2).Trim().ToUpperInvariant();
			int schemeEnd = 0;
			// 47 is '/'. A URL that does not start with a slash is checked for a 4-, 5- or
			// 3-letter scheme followed by "://" (58, 47, 47).
			if (data[urlStart] != 47)
			{
				if (urlLength > 7 && data[urlStart + 4] == 58 && data[urlStart + 5] == 47 && data[urlStart + 6] == 47)
				{
					this.headers.Scheme = Encoding.ASCII.GetString(data, urlStart, 4);
					schemeEnd = urlStart + 6;
					urlStart += 7;
					urlLength -= 7;
				}
				else if (urlLength > 8 && data[urlStart + 5] == 58 && data[urlStart + 6] == 47 && data[urlStart + 7] == 47)
				{
					this.headers.Scheme = Encoding.ASCII.GetString(data, urlStart, 5);
					schemeEnd = urlStart + 7;
					urlStart += 8;
					urlLength -= 8;
				}
				else if (urlLength > 6 && data[urlStart + 3] == 58 && data[urlStart + 4] == 47 && data[urlStart + 5] == 47)
				{
					this.headers.Scheme = Encoding.ASCII.GetString(data, urlStart, 3);
					schemeEnd = urlStart + 5;
					urlStart += 6;
					urlLength -= 6;
				}
			}
			// With no scheme in the URL, the scheme comes from the connection: agkk if
			// ClientConnection.fue() is true, otherwise agkl.
			if (schemeEnd == 0)
			{
				if (this.ClientConnection != null && this.ClientConnection.fue())
				{
					this.headers.Scheme = ResourceStrings.agkk();
				}
				else
				{
					this.headers.Scheme = ResourceStrings.agkl();
				}
			}
			if (schemeEnd > 0)
			{
				// A scheme with nothing after it is rejected.
				if (urlLength == 0)
				{
					AppRuntime.fly(this.session, ExtendedFlags.ProtocolViolationInRequest, true, false, ResourceStrings.agkm() + Encoding.ASCII.GetString(data, 0, headersStart));
					return false;
				}
				// Moves past the authority up to the first '/' (47) or '?' (63). In the example,
				// urlStart moves from 11 to 12, so the host is the one byte "a" and the path is
				// "/b".
				while (urlLength > 0 && data[urlStart] != 47 && data[urlStart] != 63)
				{
					urlStart++;
					urlLength--;
				}
				int hostStart = schemeEnd + 1;
				int hostLength = urlStart - hostStart;
				if (hostLength > 0)
				{
					this.requestBuffer.Host = ProxySettings.DefaultEncoding.GetString(data, hostStart, hostLength);
					// For scheme agkn, everything up to and including the last agko is moved into
					// UserInfo, and only the rest is kept as the host.
					if (this.headers.Scheme == ResourceStrings.agkn() && this.requestBuffer.Host.Contains(ResourceStrings.agko()))
					{
						int userInfoLength = this.requestBuffer.Host.LastIndexOf(ResourceStrings.agko()) + 1;
						this.headers.UserInfo = this.requestBuffer.Host.Substring(0, userInfoLength);
						this.requestBuffer.Host = this.requestBuffer.Host.Substring(userInfoLength);
					}
				}
			}
			// The remaining URL bytes become the raw path. An empty result is only flagged, not
			// rejected.
			byte[] pathBytes = new byte[urlLength];
			Buffer.BlockCopy(data, urlStart, pathBytes, 0, urlLength);
			this.headers.PathBytes = pathBytes;
			if (string.IsNullOrEmpty(this.headers.Path))
			{
				AppRuntime.fly(this.session, ExtendedFlags.ProtocolViolationInRequest, false, false, ResourceStrings.agkp());
			}
			// Header text runs from headersStart to BufferOffset. It is trimmed and normalised by
			// replacing agfc with agkq, then split on '\n' for HttpParser.
			string headerText = ProxySettings.DefaultEncoding.GetString(data, headersStart, this.requestBuffer.BufferOffset - headersStart).Trim();
			data = null;
			if (headerText.Length >= 1)
			{
				string[] headerLines = headerText.Replace(ResourceStrings.agfc(), ResourceStrings.agkq()).Split(new char[] { '\n' });
				string headerError = string.Empty;
				if (!HttpParser.fsk(this.headers, headerLines, 0, ref headerError))
				{
					AppRuntime.fly(this.session, ExtendedFlags.ProtocolViolationInRequest, true, false, ResourceStrings.agkr() + headerError);
				}
			}
			// A request that carries both the aftl header and the agjg token is flagged but still
			// accepted.
			if (this.headers.Contains(ResourceStrings.aftl()) && this.headers.ContainsNameWithToken(ResourceStrings.agjg(), ResourceStrings.agjh()))
			{
				AppRuntime.fly(this.session, ExtendedFlags.ProtocolViolationInRequest, false, false, ResourceStrings.agks());
			}
			return true;
		}

		/// <summary>
		/// Called after each socket read. It returns true when reading should stop: the body is
		/// complete, streaming has begun, or an error response was sent. Header parsing happens
		/// only while headers is null; later calls only check the body.
		/// </summary>
		private bool IsRequestComplete()
		{
			if (this.headers == null)
			{
				if (!this.requestBuffer.TryReadHeaders(this.session))
				{
					// Headers are still incomplete. Once the buffer exceeds ClientSocket.fur, a
					// placeholder request is built so a 414 response can be sent.
					if (this.requestBuffer.Buffer.Length > (long)ClientSocket.fur)
					{
						this.headers = new HttpRequest();
						this.headers.Method = ResourceStrings.agkt();
						((HttpHeaderCollection)this.headers)[ResourceStrings.agiy()] = ResourceStrings.agku();
						this.headers.Path = ResourceStrings.agkv();
						this.SendErrorResponse(414, ResourceStrings.agkw(), ResourceStrings.agkx() + this.requestBuffer.Buffer.Length.ToString() + ResourceStrings.agky());
						return true;
					}
					return false;
				}
				else if (!this.ParseRequestLine())
				{
					// For the 400 response, up to 2048 buffered bytes are formatted into the
					// message, or agkz is used when no buffer exists.
					string c = ((this.requestBuffer.Buffer != null) ? ByteUtil.gny(this.requestBuffer.Buffer.GetBuffer(), 24, (int)Math.Min(this.requestBuffer.Buffer.Length, 2048L)) : ResourceStrings.agkz());
					if (this.headers == null)
					{
						this.headers = new HttpRequest();
						this.headers.Method = ResourceStrings.agkt();
						((HttpHeaderCollection)this.headers)[ResourceStrings.agiy()] = ResourceStrings.agku();
						this.headers.Path = ResourceStrings.agla();
					}
					this.SendErrorResponse(400, ResourceStrings.aglb(), ResourceStrings.aglc() + c);
					return true;
				}
				else
				{
					// Headers parsed: the time is stamped and session.ghx and AppRuntime.fmb are
					// called before any body is read.
					this.session.gee.gmb = DateTime.Now;
					this.session.ghx();
					AppRuntime.fmb(this.session);
					if (this.session.gfe(ExtendedFlags.RequestStreamed))
					{
						// Streaming is turned off when the method is afjr, when aftl equals afev,
						// or when neither body header is present. In every other case the read
						// ends now and the body is streamed.
						if (ResourceStrings.afjr() == this.headers.Method || this.headers.ContainsNameWithValue(ResourceStrings.aftl(), ResourceStrings.afev()) || (!this.headers.Contains(ResourceStrings.aftl()) && !this.headers.Contains(ResourceStrings.agjg())))
						{
							this.session.gfe(ExtendedFlags.RequestStreamed, false);
						}
						else
						{
							return true;
						}
					}
					// Methods accepted by ByteUtil.gpf are marked PassThrough and complete
					// immediately, unless aftl equals afev.
					if (ByteUtil.gpf(this.headers.Method) && !this.headers.ContainsNameWithValue(ResourceStrings.aftl(), ResourceStrings.afev()))
					{
						this.session.gfe(ExtendedFlags.PassThrough, true);
						return true;
					}
					if (this.headers.ContainsNameWithValue(ResourceStrings.agjg(), ResourceStrings.agjh()))
					{
						// The encoded body is checked incrementally below instead of being
						// compared with a fixed length.
						this.requestBuffer.ReadUntilClose = true;
					}
					else if (this.headers.Contains(ResourceStrings.aftl()))
					{
						long contentLength = 0L;
						if (!long.TryParse(this.headers[ResourceStrings.aftl()], NumberStyles.Integer, NumberFormatInfo.InvariantInfo, out contentLength) || contentLength < 0L)
						{
							AppRuntime.fly(this.session, ExtendedFlags.ProtocolViolationInRequest, true, true, ResourceStrings.agld() + this.headers[ResourceStrings.aftl()]);
							this.SendErrorResponse(400, ResourceStrings.aglb(), ResourceStrings.agle() + this.headers[ResourceStrings.aftl()]);
							return true;
						}
						this.requestBuffer.ContentLength = contentLength;
						if (contentLength > 0L)
						{
							// Reserves room for the whole request up front. For example,
							// BufferOffset 200 and a length of 5000 reserve 5200 bytes.
							this.requestBuffer.Buffer.fvn((uint)(contentLength + (long)this.requestBuffer.BufferOffset));
						}
					}
				}
			}
			if (this.requestBuffer.ReadUntilClose)
			{
				// ParsedOffset never trails BufferOffset, so decoding starts at the first body
				// byte. Each call then resumes from where the previous one stopped.
				if (this.requestBuffer.ParsedOffset < (long)this.requestBuffer.BufferOffset)
				{
					this.requestBuffer.ParsedOffset = (long)this.requestBuffer.BufferOffset;
				}
				bool result = ByteUtil.gny(this.session, this.requestBuffer.Buffer, this.requestBuffer.ParsedOffset, out this.requestBuffer.ParsedOffset, out _);
				return result;
			}
			// Fixed-length completion: BufferOffset 200 and ContentLength 50 need at least 250
			// buffered bytes. With no length header ContentLength stays 0, so the request ends
			// with its headers.
			return this.requestBuffer.Buffer.Length >= (long)(this.requestBuffer.BufferOffset + this.requestBuffer.ContentLength);
		}

		/// <summary>
		/// Fills a new RequestBuffer from ClientConnection until IsRequestComplete, a read failure
		/// or a client close ends the loop. It returns true only if headers were parsed, the
		/// session is not finished, and a agiy header ends up present.
		/// </summary>
		internal bool ReadRequest()
		{
			// A buffer that is still held means the previous body was never taken by
			// ReadRequestBody, so the read is refused.
			if (this.requestBuffer != null)
			{
				AppRuntime.fly(new InvalidOperationException(ResourceStrings.aglf()));
				return false;
			}
			if (this.ClientConnection == null)
			{
				AppRuntime.fly(new InvalidOperationException(ResourceStrings.aglg()));
				return false;
			}
			this.requestBuffer = new ClientRequest.RequestBuffer();
			// The reuse flag is taken from ClientConnection.ftz before fud(0) resets it.
			this.session.gfe(ExtendedFlags.ClientPipeReused, this.ClientConnection.ftz != 0U);
			this.ClientConnection.fud(0U);
			// The first read uses SetReadTimeout(true); after the first data arrives it is
			// switched to false.
			this.ClientConnection.SetReadTimeout(true);
			bool readFailed = false;
			bool clientClosed = false;
			byte[] readBuffer = new byte[ClientRequest.ReadBufferSize];
			int bytesRead = 0;
			ny.ReadTimer timer = new ny.ReadTimer();
			Stopwatch stopwatch = Stopwatch.StartNew();
			do
			{
				try
				{
					// Each read is fed to the ReadTimer with the elapsed milliseconds, and the
					// timer is saved to session.gee after the loop.
					bytesRead = this.ClientConnection.fux(readBuffer);
					timer.gmv(stopwatch.ElapsedMilliseconds, bytesRead);
				}
				catch (SocketException ex)
				{
					readFailed = true;
					if (ProxySettings.EnableCompression)
					{
						AppRuntime.fly(ResourceStrings.aglh(), new object[]
						{
							(this.ClientConnection != null) ? this.ClientConnection.ToString() : ResourceStrings.agli(),
							ex.ErrorCode,
							ex.Message
						});
					}
					// Only a timeout gets a 408 response. Its message depends on
					// ClientConnection.ftz and fue(), and it records how many bytes had arrived.
					if (ex.SocketErrorCode == SocketError.TimedOut)
					{
						this.session.gen[ResourceStrings.aglj()] = string.Format(ResourceStrings.aglk(), this.requestBuffer.Buffer.Length);
						this.SendErrorResponse(408, ResourceStrings.agll(), string.Format(ResourceStrings.aglm(), (this.ClientConnection.ftz >= 2U && (!this.ClientConnection.fue() || this.ClientConnection.ftz >= 3U)) ? ResourceStrings.agln() : ResourceStrings.aglo(), this.requestBuffer.Buffer.Length));
					}
					// The continue jumps to the loop condition, which exits because readFailed is
					// now true.
					continue;
				}
				catch (Exception ex2)
				{
					readFailed = true;
					if (ProxySettings.EnableCompression)
					{
						AppRuntime.fly(ResourceStrings.aglp(), new object[]
						{
							(this.ClientConnection != null) ? this.ClientConnection.ToString() : ResourceStrings.agli(),
							ex2.Message
						});
					}
					continue;
				}
				// A read of zero bytes means the client closed the connection; the loop ends after
				// this pass.
				if (bytesRead < 1)
				{
					clientClosed = true;
					AppRuntime.flz(this.session, readBuffer, 0);
					if (ProxySettings.EnableCompression)
					{
						AppRuntime.fly(ResourceStrings.aglq(), new object[]
						{
							(this.ClientConnection != null) ? this.ClientConnection.ToString() : ResourceStrings.agli(),
							bytesRead
						});
					}
				}
				else
				{
					if (ProxySettings.EnableCompression)
					{
						AppRuntime.fly(ResourceStrings.aglr(), new object[]
						{
							bytesRead,
							this.ClientConnection,
							ByteUtil.gny(readBuffer, 32, bytesRead)
						});
					}
					// If AppRuntime.flz rejects the chunk, the read stops without a response.
					if (!AppRuntime.flz(this.session, readBuffer, bytesRead))
					{
						AppRuntime.flz(ResourceStrings.agls());
						return false;
					}
					// First data of this request: it is timestamped, and on a connection whose ftz
					// is 1 a first byte of 4 or 5 is logged and the read ends.
					if (0L == this.requestBuffer.Buffer.Length)
					{
						this.session.gee.gma = DateTime.Now;
						if (1U == this.ClientConnection.ftz && bytesRead > 2)
						{
							if (readBuffer[0] == 4 || readBuffer[0] == 5)
							{
								AppRuntime.aqgs.fsa(ResourceStrings.aglt(), new object[]
								{
									this.session.gfx(ResourceStrings.aglu()),
									ByteUtil.gny(readBuffer, 16, Math.Min(bytesRead, 256))
								});
								return false;
							}
						}
						int skipped = 0;
						// Leading CR (13) and LF (10) bytes are not stored. For example, "\r\nGET"
						// stores from index 2, so offsets start at the method.
						while (skipped < bytesRead && (readBuffer[skipped] == 13 || readBuffer[skipped] == 10))
						{
							skipped++;
						}
						this.requestBuffer.Buffer.Write(readBuffer, skipped, bytesRead - skipped);
						this.ClientConnection.SetReadTimeout(false);
					}
					else
					{
						this.requestBuffer.Buffer.Write(readBuffer, 0, bytesRead);
					}
				}
			}
			while (!clientClosed && (!readFailed && !this.IsRequestComplete()));
			readBuffer = null;
			stopwatch = null;
			this.session.gee.gmq(timer);
			// A failure or an empty buffer ends the read. The session details are logged only
			// while ClientConnection.ftz is below 2, or below 3 when fue() is true.
			if (readFailed || this.requestBuffer.Buffer.Length == 0L)
			{
				AppRuntime.flz(ResourceStrings.aglv());
				if (this.ClientConnection != null && (this.ClientConnection.ftz < 2U || (this.ClientConnection.fue() && this.ClientConnection.ftz < 3U)))
				{
					AppRuntime.aqgs.fsa(ResourceStrings.aglw(), new object[]
					{
						this.ClientConnection.fue() ? ResourceStrings.aglx() : ResourceStrings.agja(),
						this.session.gen[ResourceStrings.aglu()],
						this.session.gen[ResourceStrings.agly()]
					});
				}
				return false;
			}
			// The client sent some bytes but closed before the header block was complete.
			if (this.headers == null)
			{
				AppRuntime.flz(ResourceStrings.aglz());
				return false;
			}
			// A session already Done, for example after an error response was sent during the
			// loop, is not processed further.
			if (this.session.aqhm >= IndexKind.Done)
			{
				AppRuntime.flz(ResourceStrings.agma());
				return false;
			}
			// For methods matching afjr, session.gfd(true) is called and the URL host is replaced
			// by session.aqhn.
			if (ResourceStrings.afjr() == this.headers.Method)
			{
				this.session.gfd(true);
				this.requestBuffer.Host = this.session.aqhn;
			}
			this.EnsureHostHeader();
			return this.headers.Contains(ResourceStrings.agiy());
		}

		/// <summary>
		/// Reconciles the agiy header with the host taken from an absolute URL; it does nothing
		/// when the URL had no host.
		/// </summary>
		private void EnsureHostHeader()
		{
			if (this.requestBuffer.Host == null)
			{
				return;
			}
			if (this.headers.Contains(ResourceStrings.agiy()))
			{
				// The comparison uses a default port of 443 when aqhf is set, 21 when aqhg is set,
				// otherwise 80. When session.gfe() is true, a match against 443 is also accepted.
				if (!ByteUtil.gny(this.requestBuffer.Host, this.headers[ResourceStrings.agiy()], this.session.aqhf ? 443 : (this.session.aqhg ? 21 : 80)) && (!this.session.gfe() || !ByteUtil.gny(this.requestBuffer.Host, this.headers[ResourceStrings.agiy()], 443)))
				{
					// On a mismatch both values are recorded, and with setting agmd (default true)
					// the URL host replaces the header.
					this.session.gen[ResourceStrings.agmb()] = this.headers[ResourceStrings.agiy()];
					this.session.gen[ResourceStrings.agmc()] = this.requestBuffer.Host;
					if (AppRuntime.aqgt.Get(ResourceStrings.agmd(), true))
					{
						((HttpHeaderCollection)this.headers)[ResourceStrings.agiy()] = this.requestBuffer.Host;
					}
				}
				return;
			}
			// When there is no header, the absence is recorded if the version matches agme; the
			// URL host is then always written into the header.
			if (PatternMatcher.gqr(ResourceStrings.agme(), this.headers.HttpVersion))
			{
				this.session.gen[ResourceStrings.agmb()] = string.Empty;
			}
			((HttpHeaderCollection)this.headers)[ResourceStrings.agiy()] = this.requestBuffer.Host;
		}

		private ProxySession session;

		/// <summary>
		/// Created by ReadRequest and disposed by ReadRequestBody. While it is non-null, no new
		/// read can start.
		/// </summary>
		private ClientRequest.RequestBuffer requestBuffer;

		/// <summary>
		/// Size of the scratch array used for each socket read.
		/// </summary>
		internal static int ReadBufferSize = 8192;

		internal static int TimeoutMilliseconds = -1;

		internal static int MaxLength = -1;

		/// <summary>
		/// Shared by ClientPipe, fbo and all reads and error responses.
		/// </summary>
		public ClientSocket ClientConnection;

		private HttpRequest headers;

		/// <summary>
		/// Holds the raw bytes of one request and the parse positions that carry over from one
		/// IsRequestComplete call to the next.
		/// </summary>
		private class RequestBuffer : IDisposable
		{
			internal RequestBuffer()
			{
				this.Buffer = new MemoryBuffer(true);
			}

			/// <summary>
			/// Bytes past the header block. If the length does not exceed BufferOffset, the whole
			/// length is returned rather than zero.
			/// </summary>
			internal long GetAvailableLength()
			{
				MemoryBuffer memoryStream = this.Buffer;
				if (memoryStream == null)
				{
					return 0L;
				}
				long length = memoryStream.Length;
				if (length > (long)this.BufferOffset)
				{
					return length - (long)this.BufferOffset;
				}
				return length;
			}

			/// <summary>
			/// Needs at least 16 bytes before scanning. ScanIndex is passed by reference, so each
			/// call resumes where the last one stopped, and on success the body offset becomes
			/// ScanIndex + 1.
			/// </summary>
			internal bool TryReadHeaders(ProxySession oSession)
			{
				if (this.Buffer.Length < 16L)
				{
					return false;
				}
				long length = this.Buffer.Length;
				byte[] data = this.Buffer.GetBuffer();
				OptionFlags warning;
				if (HttpParser.fsk(data, ref this.ScanIndex, length, out warning))
				{
					this.BufferOffset = this.ScanIndex + 1;
					// A missing HTTP version and an unexpected status-style line are flagged as
					// non-fatal protocol violations; other warnings are ignored.
					if (warning != OptionFlags.valHTTPVersionMissing)
					{
						if (warning == OptionFlags.valUnexpectedServerHTTPStatus)
						{
							AppRuntime.fly(oSession, ExtendedFlags.ProtocolViolationInRequest, false, false, ResourceStrings.aodu());
						}
					}
					else
					{
						AppRuntime.fly(oSession, ExtendedFlags.ProtocolViolationInRequest, false, false, ResourceStrings.aodt());
					}
					return true;
				}
				return false;
			}

			public void Dispose()
			{
				if (this.Buffer != null)
				{
					this.Buffer.Dispose();
					this.Buffer = null;
				}
			}

			/// <summary>
			/// Host taken from an absolute URL, or from session.aqhn for afjr methods; null when
			/// the URL had none.
			/// </summary>
			internal string Host;

			internal MemoryBuffer Buffer;

			/// <summary>
			/// Index of the first body byte, just past the header block.
			/// </summary>
			internal int BufferOffset;

			/// <summary>
			/// Position the incremental body decoder reached; used only while ReadUntilClose is
			/// true.
			/// </summary>
			internal long ParsedOffset;

			internal int ScanIndex;

			/// <summary>
			/// Set for requests whose agjg header carries agjh. Completion is then decided by
			/// decoding the body rather than by ContentLength.
			/// </summary>
			internal bool ReadUntilClose;

			internal long ContentLength;
		}
	}
}
