/*
 * Wraps HttpWebRequest in a reusable client that keeps state between calls. Callers set the
 * target, cookies, headers, proxy, timeout and body through properties, then call SendRequest,
 * Execute or GetImage. Each of these builds a fresh request through CreateRequest and stores the
 * outcome (final URL, headers, status, cookies, error text) on the same instance. SendRequest also
 * reads the body through ReadResponseBody, which decompresses it according to two response
 * headers, chooses a text encoding and decodes only some content types. Static helpers handle gzip
 * and deflate, hex parsing, and serializing, parsing and merging cookie collections, while
 * HttpRequestSettings separately holds named parameters and connection settings.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using ResourceStrings = App2.ResourceStrings;

namespace App.Model {
    /// <summary>
    /// One instance carries state across calls: Encoding, once detected, stays for later requests,
    /// and response fields keep their previous values whenever a call fails before any response
    /// arrives.
    /// </summary>
    public class HttpRequestClient {
		private bool keepAlive;

		private WebHeaderCollection responseHeaders;

		private string url;

		private Uri proxyUri;

		private string referer;

		private string bodyText;

		private byte[] bodyBytes;

		/// <summary>
		/// Public field behind ResponseBytes; ReadResponseBody fills it with the decompressed body,
		/// so SendRequest sets it but Execute and GetImage never do.
		/// </summary>
		public byte[] responseData;

		private CookieCollection cookies;

		private IWebProxy webProxy;

		/// <summary>
		/// Null leaves the HttpWebRequest defaults in place; a value is applied alike to the
		/// request, read/write and stream timeouts.
		/// </summary>
		private int? timeoutMs;

		private string responseText;

		/// <summary>
		/// Zero after an IOException in SendRequest; otherwise the HTTP status of the last response
		/// received, including error statuses taken from WebException.Response.
		/// </summary>
		private int statusCode;

		private string errorMessage;

		/// <summary>
		/// Null until set or until ReadResponseBody detects one; after that it is reused for every
		/// later response and for encoding a text body.
		/// </summary>
		private Encoding encoding;

		public bool KeepAlive {
			get { return this.keepAlive; }
			set { this.keepAlive = value; }
		}

		public string HttpMethod {
			get { return this.httpMethod; }
			set { this.httpMethod = value; }
		}

		public string ResponseUrl {
			get { return this.responseUrl; }
			set { this.responseUrl = value; }
		}

		public WebHeaderCollection ResponseHeaders {
			get { return this.responseHeaders; }
			private set { this.responseHeaders = value; }
		}

		/// <summary>
		/// Runs once per process before first use; these ServicePointManager settings are global
		/// and affect every ServicePoint created afterward, not only this class's requests.
		/// </summary>
		static HttpRequestClient() {
			ServicePointManager.Expect100Continue = false;
			ServicePointManager.DefaultConnectionLimit = 512;
		}

		/// <summary>
		/// Builds a new request from the current property values; when a body is set it also opens
		/// the request stream and writes the body, so the connection starts here and GetResponse
		/// must follow.
		/// </summary>
		private HttpWebRequest CreateRequest() {
			HttpWebRequest httpWebRequest = (HttpWebRequest)WebRequest.Create(new Uri(this.url, this.KeepAlive));
			httpWebRequest.Method = this.HttpMethod;
			httpWebRequest.Referer = this.referer;
			httpWebRequest.Accept = ResourceStrings.anjs();
			httpWebRequest.UserAgent = this.userAgent;
			httpWebRequest.Headers.Add(ResourceStrings.anjt(), ResourceStrings.anju());
			httpWebRequest.AllowAutoRedirect = this.AllowAutoRedirect;
			// A fresh container per request means only the cookies in Cookies are sent; cookies
			// the server returns are not fed back automatically and must be copied from
			// ResponseCookies by the caller.
			httpWebRequest.CookieContainer = new CookieContainer();
			if (this.TimeoutMs.HasValue) {
				httpWebRequest.Timeout = this.TimeoutMs.Value;
				httpWebRequest.ReadWriteTimeout = this.TimeoutMs.Value;
			}
			if (this.Cookies != null && this.Cookies.Count > 0) {
				// Each cookie in the caller's collection is changed in place: its domain is forced
				// to the request host, Secure is cleared and Path is reset, so reusing the same
				// objects with another URL rewrites them again.
				Uri uri = new Uri(this.url);
				foreach (Cookie cookie in this.Cookies) {
					cookie.Domain = uri.Host;
					cookie.Secure = false;
					cookie.Path = ResourceStrings.agvh();
				}
				httpWebRequest.CookieContainer.Add(this.Cookies);
			}
			// Custom headers are applied after the defaults, so they override Referer, UserAgent
			// and Accept set above; names this chain recognises go to request properties, and
			// every other name goes through the header indexer.
			foreach (KeyValuePair<string, string> header in this.customHeaders) {
				string headerName = header.Key.ToString().ToLower();
				string headerValue = header.Value.ToString();
				// Names equal to any of these three strings are dropped and never sent.
				if (headerName == ResourceStrings.anjv() || headerName == ResourceStrings.anjw() || headerName == ResourceStrings.anjx()) {
					continue;
				}
				if (headerName == ResourceStrings.anjy()) {
					// KeepAlive becomes true only when the value equals ResourceStrings.anke()
					// ignoring case; any other value switches it off.
					httpWebRequest.KeepAlive = headerValue.Equals(ResourceStrings.anke(), StringComparison.OrdinalIgnoreCase);
				} else if (headerName == ResourceStrings.albv()) {
					httpWebRequest.UserAgent = headerValue;
				} else if (headerName == ResourceStrings.anjz()) {
					httpWebRequest.Referer = headerValue;
				} else if (headerName == ResourceStrings.albw()) {
					httpWebRequest.ContentType = headerValue;
				} else if (headerName == ResourceStrings.anka()) {
					long contentLength;
					// Unparsable lengths are ignored, and any parsed value is overwritten further
					// down if a body is written.
					if (long.TryParse(headerValue, out contentLength)) {
						httpWebRequest.ContentLength = contentLength;
					}
				} else if (headerName == ResourceStrings.albx()) {
					httpWebRequest.Expect = headerValue;
				} else if (headerName == ResourceStrings.ankb()) {
					httpWebRequest.Accept = headerValue;
				} else if (headerName == ResourceStrings.ankd()) {
					DateTime ifModifiedSince;
					if (DateTime.TryParse(headerValue, out ifModifiedSince)) {
						httpWebRequest.IfModifiedSince = ifModifiedSince;
					}
				} else if (headerName == ResourceStrings.ankc()) {
					// Clearing the container means the cookies added above are not sent, and only
					// this raw header value goes out.
					httpWebRequest.CookieContainer = null;
					((NameValueCollection)httpWebRequest.Headers)[header.Key] = headerValue;
				} else {
					((NameValueCollection)httpWebRequest.Headers)[header.Key] = headerValue;
				}
			}
			// ProxyUri takes precedence over WebProxy; when neither is set, the request keeps its
			// default proxy.
			if (this.proxyUri != null) {
				httpWebRequest.Proxy = new System.Net.WebProxy(this.proxyUri);
				// Sets a non-public ServicePoint field, named by ResourceStrings.ankf(), to false
				// through reflection; GetField returns null when no such field exists, and
				// SetValue would then throw.
				typeof(ServicePoint).GetField(ResourceStrings.ankf(), BindingFlags.Instance | BindingFlags.NonPublic).SetValue(httpWebRequest.ServicePoint, false);
			} else if (this.WebProxy != null) {
				httpWebRequest.Proxy = this.WebProxy;
			}
			// A text body wins over BodyBytes; the two setters clear each other, but the
			// constructors only set bodyText.
			if (this.bodyText != null && this.bodyText.Length > 0) {
				// Custom headers ran first, so this default applies only when none of them
				// supplied a content type.
				if (string.IsNullOrEmpty(httpWebRequest.ContentType)) {
					httpWebRequest.ContentType = ResourceStrings.aiiu();
				}
				// The method is forced to this value whenever a body exists, overriding
				// HttpMethod.
				httpWebRequest.Method = ResourceStrings.aiib();
				// Requires Encoding to be set beforehand; it starts null, and a null here throws
				// before anything is written.
				byte[] bytes = this.encoding.GetBytes(this.bodyText);
				httpWebRequest.ContentLength = (long)bytes.Length;
				Stream requestStream = httpWebRequest.GetRequestStream();
				if (this.TimeoutMs.HasValue) {
					requestStream.WriteTimeout = this.TimeoutMs.Value;
				}
				requestStream.Write(bytes, 0, bytes.Length);
			} else if (this.bodyBytes != null && this.bodyBytes.Length != 0) {
				httpWebRequest.Method = ResourceStrings.aiib();
				httpWebRequest.ContentLength = (long)this.bodyBytes.Length;
				Stream requestStream2 = httpWebRequest.GetRequestStream();
				if (this.TimeoutMs.HasValue) {
					requestStream2.WriteTimeout = this.TimeoutMs.Value;
				}
				requestStream2.Write(this.bodyBytes, 0, this.bodyBytes.Length);
			}
			return httpWebRequest;
		}

		public void SetCustomHeader(string name, string value) {
			if (this.customHeaders.ContainsKey(name)) {
				this.customHeaders[name] = value;
				return;
			}
			this.customHeaders.Add(name, value);
		}

		public string SendRequest() {
			try {
				HttpWebResponse httpWebResponse = (HttpWebResponse)this.CreateRequest().GetResponse();
				this.ResponseUrl = httpWebResponse.ResponseUri.ToString();
				this.ResponseHeaders = httpWebResponse.Headers;
				// Reading the body also sets ResponseBytes and, if it is still null, Encoding.
				this.responseText = this.ReadResponseBody(httpWebResponse);
				this.statusCode = (int)httpWebResponse.StatusCode;
				// ResponseCookies is replaced only when the response carried cookies, so a reply
				// without cookies leaves the previous collection in place.
				if (httpWebResponse.Cookies.Count > 0) {
					this.responseCookies = httpWebResponse.Cookies;
				}
			} catch (WebException ex) {
				// HTTP error statuses arrive as a WebException with a Response and are recorded
				// exactly like a success; without a Response, only ErrorMessage changes, and
				// status, headers and text keep their earlier values.
				if (ex.Response != null) {
					HttpWebResponse httpWebResponse2 = (HttpWebResponse)ex.Response;
					this.ResponseUrl = httpWebResponse2.ResponseUri.ToString();
					this.ResponseHeaders = httpWebResponse2.Headers;
					this.responseText = this.ReadResponseBody(httpWebResponse2);
					this.statusCode = (int)httpWebResponse2.StatusCode;
					if (httpWebResponse2.Cookies.Count > 0) {
						this.responseCookies = httpWebResponse2.Cookies;
					}
				}
				this.errorMessage = ex.Message;
			} catch (IOException ex2) {
				// Status 0 marks an IO failure, so callers can tell it apart from an HTTP error
				// status.
				this.statusCode = 0;
				this.errorMessage = ex2.Message;
			} catch (Exception) {
				throw;
			}
			return this.ResponseText;
		}

		/// <summary>
		/// Like SendRequest but never reads the body, so ResponseText and ResponseBytes
		/// keep earlier values on success. Only a WebException is caught here, and an IOException
		/// propagates.
		/// </summary>
		public void Execute() {
			try {
				HttpWebResponse httpWebResponse = (HttpWebResponse)this.CreateRequest().GetResponse();
				this.ResponseUrl = httpWebResponse.ResponseUri.ToString();
				this.ResponseHeaders = httpWebResponse.Headers;
				this.statusCode = (int)httpWebResponse.StatusCode;
				if (httpWebResponse.Cookies.Count > 0) {
					this.responseCookies = httpWebResponse.Cookies;
				}
				// The body is never read, so closing the response here is what releases the
				// connection.
				httpWebResponse.Close();
			} catch (WebException ex) {
				if (ex.Response != null) {
					HttpWebResponse httpWebResponse2 = (HttpWebResponse)ex.Response;
					this.ResponseUrl = httpWebResponse2.ResponseUri.ToString();
					this.ResponseHeaders = httpWebResponse2.Headers;
					this.statusCode = (int)httpWebResponse2.StatusCode;
					if (httpWebResponse2.Cookies.Count > 0) {
						this.responseCookies = httpWebResponse2.Cookies;
					}
					httpWebResponse2.Close();
				}
				this.errorMessage = ex.Message;
				// After a WebException, ResponseText is reset to ResourceStrings.afav(); on
				// success it is left untouched.
				this.responseText = ResourceStrings.afav();
			}
		}

		/// <summary>
		/// Buffers the whole stream in memory in 10240-byte chunks, decompresses it, stores the
		/// bytes, then decodes the text only for some content types.
		/// </summary>
		private string ReadResponseBody(HttpWebResponse response) {
			MemoryStream memoryStream = new MemoryStream();
			byte[] buffer = new byte[10240];
			using (Stream responseStream = response.GetResponseStream()) {
				if (this.TimeoutMs.HasValue) {
					responseStream.ReadTimeout = this.TimeoutMs.Value;
				}
				int read = responseStream.Read(buffer, 0, buffer.Length);
				while (read > 0) {
					memoryStream.Write(buffer, 0, read);
					read = responseStream.Read(buffer, 0, buffer.Length);
				}
			}

			byte[] body = new byte[memoryStream.Length];
			memoryStream.Seek(0L, SeekOrigin.Begin);
			memoryStream.Read(body, 0, body.Length);
			// DecompressBody may replace body through the ref parameter with a longer decompressed
			// array.
			this.DecompressBody(response.Headers, ref body);
			this.ResponseBytes = body;
			if (this.encoding == null) {
				this.encoding = this.DetectEncoding(response.Headers, body);
			}
			string contentType = response.Headers[ResourceStrings.afcz()];
			// Content-Type must contain one of three markers for the body to be decoded; other or
			// unlabelled responses give an empty string, while ResponseBytes still holds the data.
			if (contentType != null && (contentType.Contains(ResourceStrings.ajhm()) || contentType.Contains(ResourceStrings.akmu()) || contentType.Contains(ResourceStrings.akod()))) {
				return this.Encoding.GetString(body, 0, body.Length);
			}
			return string.Empty;
		}

		/// <summary>
		/// Tries a marker in Content-Type first, then a regex over the start of the body, and
		/// otherwise returns Encoding.Default; a name that GetEncodingByName rejects is swallowed
		/// and the next source is tried.
		/// </summary>
		public Encoding DetectEncoding(WebHeaderCollection headers, byte[] body) {
			string contentType = headers[ResourceStrings.afcz()];
			if (contentType != null) {
				int index = contentType.LastIndexOf(ResourceStrings.ankg());
				if (index > -1) {
					try {
						// Everything from 8 characters past the start of the last marker to the
						// end of the header is taken as the encoding name.
						return HttpRequestClient.GetEncodingByName(contentType.Substring(index + 8));
					} catch (Exception) {
					}
				}
			}
			Encoding result = Encoding.Default;
			if (body != null && body.Length >= 2) {
				// The body is decoded with Encoding.Default only to search for a declared name,
				// and only its first 4096 bytes; a 10000-byte body is scanned from byte 0 through
				// 4095, and bodies under 2 bytes are not scanned at all.
				string head = result.GetString(body, 0, Math.Min(4096, body.Length));
				MatchCollection matchCollection = new Regex(ResourceStrings.aiiw(), RegexOptions.IgnoreCase).Matches(head);
				if (matchCollection.Count > 0 && matchCollection[0].Groups.Count > 0) {
					try {
						// Only group 1 of the first match is used as the name.
						result = HttpRequestClient.GetEncodingByName(matchCollection[0].Groups[1].Value);
					} catch (Exception) {
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Names containing ResourceStrings.aica() anywhere, ignoring case, are replaced by
		/// ResourceStrings.aiiq() before lookup; Encoding.GetEncoding throws for unknown names, and
		/// both calls in DetectEncoding catch that.
		/// </summary>
		public static Encoding GetEncodingByName(string name) {
			if (name.IndexOf(ResourceStrings.aica(), StringComparison.OrdinalIgnoreCase) > -1) {
				name = ResourceStrings.aiiq();
			}
			return Encoding.GetEncoding(name);
		}

		/// <summary>
		/// Compares two response headers for exact, case-sensitive matches; the Gunzip step runs
		/// before the Inflate step, and null or empty bodies are left alone.
		/// </summary>
		public void DecompressBody(WebHeaderCollection headers, ref byte[] body) {
			if (body != null && body.Length > 0L) {
				if (headers[ResourceStrings.agjg()] == ResourceStrings.ahxs() || headers[ResourceStrings.ahtm()] == ResourceStrings.ahxs()) {
					body = HttpRequestClient.Gunzip(body);
				}
				if (headers[ResourceStrings.agjg()] == ResourceStrings.ahxt() || headers[ResourceStrings.ahtm()] == ResourceStrings.ahxt()) {
					body = HttpRequestClient.Inflate(body);
				}
			}
		}

		/// <summary>
		/// Null or empty input yields an empty array instead of throwing. A leading pair of bytes
		/// 120 and 156 is skipped before the rest goes to DeflateStream; any other input is
		/// decompressed from byte 0.
		/// </summary>
		public static byte[] Inflate(byte[] data) {
			if (data == null || data.Length == 0) {
				return new byte[0];
			}
			int offset = 0;
			if (data.Length > 2 && data[0] == 120 && data[1] == 156) {
				offset = 2;
			}
			MemoryStream memoryStream = new MemoryStream(data, offset, data.Length - offset);
			MemoryStream memoryStream2 = new MemoryStream(data.Length);
			using (DeflateStream deflateStream = new DeflateStream(memoryStream, CompressionMode.Decompress)) {
				byte[] array = new byte[32768];
				int read;
				while ((read = deflateStream.Read(array, 0, array.Length)) > 0) {
					memoryStream2.Write(array, 0, read);
				}
			}

			return memoryStream2.ToArray();
		}

		/// <summary>
		/// Same copy loop as Inflate, but over a GZipStream; the output buffer starts at the input
		/// size and grows as needed, and corrupt data throws from Read.
		/// </summary>
		public static byte[] Gunzip(byte[] data) {
			if (data == null || data.Length == 0) {
				return new byte[0];
			}
			MemoryStream memoryStream = new MemoryStream(data);
			MemoryStream memoryStream2 = new MemoryStream(data.Length);
			using (GZipStream gzipStream = new GZipStream(memoryStream, CompressionMode.Decompress)) {
				byte[] array = new byte[32768];
				int read;
				while ((read = gzipStream.Read(array, 0, array.Length)) > 0) {
					memoryStream2.Write(array, 0, read);
				}
			}

			return memoryStream2.ToArray();
		}

		/// <summary>
		/// Accepts hex digits only, without a 0x prefix; for example "ff" gives 255, and invalid
		/// text returns false with value 0.
		/// </summary>
		public static bool TryParseHex(string text, out int value) {
			return int.TryParse(text, NumberStyles.HexNumber, NumberFormatInfo.InvariantInfo, out value);
		}

		/// <summary>
		/// Only a WebException is caught: it is written to the console and the result is null.
		/// Status, headers and URL are never updated, and decoding errors from Image.FromStream
		/// propagate.
		/// </summary>
		public Image GetImage() {
			Image result = null;
			HttpWebRequest httpWebRequest = this.CreateRequest();
			try {
				HttpWebResponse httpWebResponse = (HttpWebResponse)httpWebRequest.GetResponse();
				result = Image.FromStream(httpWebResponse.GetResponseStream());
				if (httpWebResponse.Cookies.Count > 0) {
					this.responseCookies = httpWebResponse.Cookies;
				}
			} catch (WebException ex) {
				Console.WriteLine(ex.Message);
			}
			return result;
		}

		/// <summary>
		/// Writes each cookie as name, ResourceStrings.aiqe(), value, ResourceStrings.agcu(), in
		/// collection order; a null collection returns ResourceStrings.afav(), and an empty one
		/// returns an empty string.
		/// </summary>
		public static string SerializeCookies(CookieCollection cookies) {
			StringBuilder stringBuilder = new StringBuilder();
			if (cookies != null) {
				foreach (Cookie cookie in cookies) {
					stringBuilder.Append(cookie.Name);
					stringBuilder.Append(ResourceStrings.aiqe());
					stringBuilder.Append(cookie.Value);
					stringBuilder.Append(ResourceStrings.agcu());
				}
				return stringBuilder.ToString();
			}
			return ResourceStrings.afav();
		}

		/// <summary>
		/// Splits the header into entries on commas and each entry into parts on semicolons; parts
		/// starting with ankh() or anki() set that entry's path or domain, parts starting with
		/// ankj() are skipped, and any other part containing aiqe() becomes a name-value pair.
		/// </summary>
		public static CookieCollection ParseCookies(string cookieHeader) {
			if (cookieHeader == ResourceStrings.afav()) {
				return new CookieCollection();
			}
			CookieCollection cookieCollection = new CookieCollection();
			string[] entries = cookieHeader.Trim().Split(new char[] { ',' });
			foreach (string entry in entries) {
				string path = ResourceStrings.agvh();
				string domain = ResourceStrings.afav();
				string[] parts = entry.Split(new char[] { ';' });
				Dictionary<string, string> dictionary = new Dictionary<string, string>();
				for (int i = 0; i < parts.Length; i++) {
					string part = parts[i].Trim();
					if (part.StartsWith(ResourceStrings.ankh(), StringComparison.OrdinalIgnoreCase)) {
						// Takes the text between the first '=' and any second one; a part with no
						// '=' throws IndexOutOfRangeException at index 1.
						path = part.Split(new char[] { '=' })[1];
					} else if (part.StartsWith(ResourceStrings.anki(), StringComparison.OrdinalIgnoreCase)) {
						domain = part.Split(new char[] { '=' })[1];
					} else if (!part.StartsWith(ResourceStrings.ankj(), StringComparison.OrdinalIgnoreCase) && part.IndexOf(ResourceStrings.aiqe()) > -1) {
						string[] pair = part.Split(new char[] { '=' });
						if (!dictionary.ContainsKey(pair[0])) {
							// The value is everything after the first '=', so "a=b=c" gives name a
							// and value b=c; for a duplicate name within one entry, the first
							// occurrence wins.
							dictionary.Add(pair[0], part.Remove(0, pair[0].Length + 1));
						}
					}
				}
				// Each cookie gets the path and domain found anywhere in its own entry, whatever
				// order the parts came in.
				foreach (KeyValuePair<string, string> keyValuePair in dictionary) {
					if (domain != ResourceStrings.afav()) {
						cookieCollection.Add(new Cookie(keyValuePair.Key, keyValuePair.Value, path, domain));
					} else {
						cookieCollection.Add(new Cookie(keyValuePair.Key, keyValuePair.Value, path));
					}
				}
			}
			return cookieCollection;
		}

		/// <summary>
		/// Returns new Cookie copies: an old cookie is kept only when no new cookie has the same
		/// name and a domain ending with the old domain, and then every new cookie is added after
		/// the kept ones.
		/// </summary>
		public static CookieCollection MergeCookies(CookieCollection oldCookies, CookieCollection newCookies) {
			CookieCollection cookieCollection = new CookieCollection();
			if (oldCookies == null && newCookies == null) {
				return cookieCollection;
			}
			if (oldCookies == null) {
				oldCookies = new CookieCollection();
			}
			if (newCookies == null) {
				newCookies = new CookieCollection();
			}
			foreach (Cookie cookie in oldCookies) {
				bool flag = false;
				foreach (Cookie cookie2 in newCookies) {
					if (cookie2.Name == cookie.Name && cookie2.Domain.EndsWith(cookie.Domain)) {
						flag = true;
					}
				}
				if (!flag) {
					cookieCollection.Add(new Cookie(cookie.Name, cookie.Value, cookie.Path, cookie.Domain));
				}
			}
			foreach (Cookie cookie3 in newCookies) {
				cookieCollection.Add(new Cookie(cookie3.Name, cookie3.Value, cookie3.Path, cookie3.Domain));
			}
			return cookieCollection;
		}

		private string httpMethod = ResourceStrings.afad();
		private string responseUrl = ResourceStrings.afav();
		/// <summary>
		/// Case-insensitive, so SetCustomHeader with a name in different casing replaces the
		/// existing entry rather than adding a second one.
		/// </summary>
		private Dictionary<string, string> customHeaders = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
		private string userAgent = ResourceStrings.ankk();
		private bool allowAutoRedirect = true;
		/// <summary>
		/// Starts empty rather than null, so ResponseCookies can be enumerated before any request.
		/// </summary>
		private CookieCollection responseCookies = new CookieCollection();

		public HttpRequestClient() {
		}

		public HttpRequestClient(string url) {
			this.url = url;
		}

		public HttpRequestClient(string url, CookieCollection cookies) {
			this.url = url;
			this.cookies = cookies;
		}

		public HttpRequestClient(string url, string bodyText) {
			this.url = url;
			this.bodyText = bodyText;
		}

		public HttpRequestClient(string url, string bodyText, CookieCollection cookies) {
			this.url = url;
			this.bodyText = bodyText;
			this.cookies = cookies;
		}

		public string Url {
			get { return this.url; }
			set { this.url = value; }
		}

		public Uri ProxyUri {
			get { return this.proxyUri; }
			set { this.proxyUri = value; }
		}

		public string UserAgent {
			get { return this.userAgent; }
			set { this.userAgent = value; }
		}

		public string Referer {
			get { return this.referer; }
			set { this.referer = value; }
		}

		public bool AllowAutoRedirect {
			get { return this.allowAutoRedirect; }
			set { this.allowAutoRedirect = value; }
		}

		public string BodyText {
			get { return this.bodyText; }
			set {
				// Setting either body clears the other, so CreateRequest sends only the body
				// assigned last.
				this.bodyText = value;
				this.bodyBytes = null;
			}
		}

		public byte[] BodyBytes {
			get { return this.bodyBytes; }
			set {
				this.bodyText = null;
				this.bodyBytes = value;
			}
		}

		public byte[] ResponseBytes {
			get { return this.responseData; }
			set { this.responseData = value; }
		}

		public CookieCollection Cookies {
			get { return this.cookies; }
			set { this.cookies = value; }
		}

		public IWebProxy WebProxy {
			get { return this.webProxy; }
			set { this.webProxy = value; }
		}

		public CookieCollection ResponseCookies {
			get { return this.responseCookies; }
		}

		public int? TimeoutMs {
			get { return this.timeoutMs; }
			set { this.timeoutMs = value; }
		}

		public string ResponseText {
			get { return this.responseText; }
		}

		public int StatusCode {
			get { return this.statusCode; }
			set { this.statusCode = value; }
		}

		public string ErrorMessage {
			get { return this.errorMessage; }
			set { this.errorMessage = value; }
		}

		public Encoding Encoding {
			get { return this.encoding; }
			set { this.encoding = value; }
		}
    }

    /// <summary>
    /// Holds settings and named parameters; the constructor creates both dictionaries
    /// case-insensitive, so replacing them through the setters can change how keys match.
    /// </summary>
    public class HttpRequestSettings {
		public Dictionary<string, object> ObjectParameters
		{
			get { return this.objectParameters; }
			set { this.objectParameters = value; }
		}

		public Dictionary<string, string> StringParameters
		{
			get { return this.stringParameters; }
			set { this.stringParameters = value; }
		}

		public string BaseAddress
		{
			get { return this.baseAddress; }
			set { this.baseAddress = value; }
		}

		public string Identifier
		{
			get { return this.identifier; }
			set { this.identifier = value; }
		}

		public string Category
		{
			get { return this.category; }
			set { this.category = value; }
		}

		public string Label
		{
			get { return this.label; }
			set { this.label = value; }
		}

		public byte[] Payload
		{
			get { return this.payload; }
			set { this.payload = value; }
		}

		public Encoding TextEncoding
		{
			get { return this.textEncoding; }
			set { this.textEncoding = value; }
		}

		public IWebProxy Proxy
		{
			get { return this.proxy; }
			set { this.proxy = value; }
		}

		public NetworkCredential Credentials
		{
			get { return this.credentials; }
			set { this.credentials = value; }
		}

		public CallbackHandler Handler
		{
			get { return this.handler; }
			set { this.handler = value; }
		}

		private Dictionary<string, object> objectParameters;

		private Dictionary<string, string> stringParameters;

		private string baseAddress;

		private string identifier;

		private string category;

		private string label;

		private byte[] payload;

		private Encoding textEncoding;

		private IWebProxy proxy;

		private NetworkCredential credentials;

		private CallbackHandler handler;

		public HttpRequestSettings() : this(ResourceStrings.afav()) {
		}

		public HttpRequestSettings(string name) {
			this.ObjectParameters = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
			this.StringParameters = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
			this.BaseAddress = ResourceStrings.afad();
		}

		/// <summary>
		/// Reads ObjectParameters and converts the value with ToString before parsing, so a stored
		/// 42 or "42" both give 42, while "4.2" gives defaultValue.
		/// </summary>
		public int GetIntParameter(string key, int defaultValue) {
			int result;
			if (this.ObjectParameters.ContainsKey(key) && int.TryParse(this.ObjectParameters[key].ToString(), out result)) {
				return result;
			}
			return defaultValue;
		}

		/// <summary>
		/// Also reads ObjectParameters, not StringParameters; a key that is present returns its
		/// ToString result even when that is empty.
		/// </summary>
		public string GetStringParameter(string key, string defaultValue) {
			if (this.ObjectParameters.ContainsKey(key)) {
				return this.ObjectParameters[key].ToString();
			}
			return defaultValue;
		}
	}

}
