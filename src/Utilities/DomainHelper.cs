/*
 * Rewrites links inside HTML text against a page URL or a base found in that text, and derives
 * hosts, registrable domains and normalized forms from URL strings. RewriteRelativeLinks and
 * RewriteLinkTargets test hasLinkRegex first, build a LinkRewriter whose constructor computes a
 * base through ResolveUrl, and hand its methods to Regex.Replace as match evaluators.
 * ResolveMatchAgainstBase calls ResolveRelativePath, which calls ConsumePathPrefix repeatedly
 * until the link is used up. The only shared mutable state is the suffix set, which
 * GetRegistrableDomain loads on first use under suffixesLock.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Web;

using System.Text.RegularExpressions;

using System.Diagnostics;

namespace Utilities {

	public class DomainHelper {
		/// <summary>
		/// Carries the page URL and its resolved base for one document. Its three public methods
		/// are MatchEvaluator callbacks that read the groups named by aomh, aomi and aghm and
		/// rebuild the match with the aomk format as head, quote, new link and tail.
		/// </summary>
		public class LinkRewriter {
			public string baseUrl = string.Empty;
			/// <summary>
			/// Computed once in the constructor and used only by ResolveMatchAgainstBase;
			/// PrependBaseToMatch and ReplaceMatchWithBase use baseUrl exactly as given.
			/// </summary>
			public string resolvedBase = string.Empty;

			/// <summary>
			/// An unparsable url leaves uri null, so ResolveUrl starts from an empty string and the
			/// result depends only on a base found in the text. The whole html is passed as
			/// ResolveUrl's baseUrl argument.
			/// </summary>
			public LinkRewriter(string url , string html) {
				this.baseUrl = url;

				Uri uri = null;
				try {
					uri = new Uri(this.baseUrl);
				}
				catch {
				}
				this.resolvedBase = DomainHelper.ResolveUrl(uri , html);
			}

			public string ResolveMatchAgainstBase(Match m) {
				string head = m.Groups[App2.ResourceStrings.aomh()].Value;
				string tail = m.Groups[App2.ResourceStrings.aomi()].Value;
				string link = m.Groups[App2.ResourceStrings.aghm()].Value;

				string quote = string.Empty;
				// The first character of the link becomes the quote only if it equals afbn or
				// afkc. Otherwise no quote is written back, and no quote characters are trimmed
				// from the link.
				if(!string.IsNullOrEmpty(link)) {
					quote = link[0].ToString();
				}
				if(quote != App2.ResourceStrings.afbn() && quote != App2.ResourceStrings.afkc()) {
					quote = string.Empty;
				}
				else {
					// Trim drops every leading and trailing single or double quote character, not
					// just one matching pair, so a link wrapped in mixed quotes loses both.
					link = link.Trim(new char[]{'\'' , '"'});
				}
				// Whitespace inside the quotes is removed only on this path; PrependBaseToMatch
				// keeps it.
				link = link.Trim();
				// The resolved form is computed first. It is then discarded for links starting
				// with aomj or alcz, which are written back unchanged.
				string resolved = DomainHelper.ResolveRelativePath(link , this.resolvedBase);
				if(link.StartsWith(App2.ResourceStrings.aomj()) || link.StartsWith(App2.ResourceStrings.alcz())) {
					resolved = link;
				}

				string result = string.Format(App2.ResourceStrings.aomk() , head , quote , resolved , tail);
				return result;
			}

			public string PrependBaseToMatch(Match m) {
				string head = m.Groups[App2.ResourceStrings.aomh()].Value;
				string tail = m.Groups[App2.ResourceStrings.aomi()].Value;
				string link = m.Groups[App2.ResourceStrings.aghm()].Value;

				string quote = string.Empty;
				if(!string.IsNullOrEmpty(link)) {
					quote = link[0].ToString();
				}
				if(quote != App2.ResourceStrings.afbn() && quote != App2.ResourceStrings.afkc()) {
					quote = string.Empty;
				}
				else {
					link = link.Trim(new char[]{'\'' , '"'});
				}
				// This is plain concatenation of the raw baseUrl and the link, with no separator
				// and no whitespace trim. A baseUrl of u and a link of p give up.
				string resolved = this.baseUrl + link;

				if(link.StartsWith(App2.ResourceStrings.aomj()) || link.StartsWith(App2.ResourceStrings.alcz())) {
					resolved = link;
				}

				string result = string.Format(App2.ResourceStrings.aomk() , head , quote , resolved , tail);
				return result;
			}

			public string ReplaceMatchWithBase(Match m) {
				string head = m.Groups[App2.ResourceStrings.aomh()].Value;
				string tail = m.Groups[App2.ResourceStrings.aomi()].Value;
				string link = m.Groups[App2.ResourceStrings.aghm()].Value;

				string quote = string.Empty;
				if(!string.IsNullOrEmpty(link)) {
					quote = link[0].ToString();
				}
				if(quote != App2.ResourceStrings.afbn() && quote != App2.ResourceStrings.afkc()) {
					quote = string.Empty;
				}
				else {
					link = link.Trim(new char[]{'\'' , '"'});
				}

				// The link itself is dropped. Its leading character only decides whether a quote
				// is written around baseUrl.
				string result = string.Format(App2.ResourceStrings.aomk() , head , quote , this.baseUrl , tail);
				return result;
			}
		}

		/// <summary>
		/// Trims and lower-cases before the prefix test, so leading spaces and capitals in target
		/// do not prevent a match with akou.
		/// </summary>
		public static bool HasUrlScheme(string target) {
			bool result = target.Trim().ToLower().StartsWith(App2.ResourceStrings.akou());
			return result;
		}

		#region URL成形系
		/// <summary>
		/// URL成形を行うメソッドです。
		/// </summary>
		public static string GetNormalizedUrl(string url) {
			// StripQuery keeps only the scheme, authority and path, dropping any query and
			// fragment. For a URL that Uri cannot parse it returns an empty string, and the akov
			// replacement then runs on that empty string.
			string path = StripQuery(url);
			// A path not already ending in agvh is rewritten by the cached akov pattern.
			if(!path.EndsWith(App2.ResourceStrings.agvh())) {
				path = App.Xml.RegexCache.xph()[App2.ResourceStrings.akov()].Replace(path , App2.ResourceStrings.agvh());
			}

			string result = path;
			return result;
		}
		#endregion
	
		#region URLドメイン取得
		/// <summary>
		/// ドメインのサフィックス一覧を読み込み済みかどうかです。
		/// </summary>
		private static volatile bool suffixesLoaded = false;

		/// <summary>
		/// Starts empty. GetRegistrableDomain reads it only after suffixesLoaded is true, and
		/// LoadSuffixes swaps in a new instance rather than filling this one.
		/// </summary>
		private static UniqueSet<string> suffixes = new UniqueSet<string>();

		/// <summary>
		/// Serializes the first load; GetRegistrableDomain takes this lock only while
		/// suffixesLoaded is still false.
		/// </summary>
		private static readonly object suffixesLock = new object();

		/// <summary>
		/// ドメインのサフィックス一覧をメモリー上に展開します。
		/// </summary>
		private static void LoadSuffixes() {
			// Rechecked inside the lock, so a thread that waited while another thread loaded the
			// set returns without loading it again.
			if(suffixesLoaded) {
				return;
			}

			// A new set is filled locally and published only once it is complete.
			UniqueSet<string> loaded = new UniqueSet<string>();
			string src = App2.ResourceStrings.akow().ToLower();
			// Splitting on both CR and LF with empty entries removed accepts CRLF and LF line ends
			// alike, and blank lines add nothing.
			string[] data = src.Split(new char[]{'\r' , '\n'} , StringSplitOptions.RemoveEmptyEntries);
            var e = data.GetEnumerator();
            while (e.MoveNext()) {
                string suffix = (string)e.Current;
				// A suffix that appears on several lines is stored once.
				if(!loaded.Contains(suffix)) {
					loaded.Add(suffix);
				}
			}

			// The set is assigned before the volatile flag is written, so a thread that reads
			// suffixesLoaded as true also sees the complete set.
			suffixes = loaded;
			suffixesLoaded = true;
		}

		/// <summary>
		/// ホスト名を取得するメソッドです。
		/// </summary>
		/// <param name="url">url</param>
		public static string GetHost(string url) {
			// A url that does not match akox, compared case-insensitively, gets the ahhc prefix
			// first. If Uri.TryCreate still fails, the host is an empty string rather than an
			// exception.
			if(!System.Text.RegularExpressions.Regex.IsMatch(url , App2.ResourceStrings.akox() , System.Text.RegularExpressions.RegexOptions.IgnoreCase)) {
				url = App2.ResourceStrings.ahhc() + url;
			}
			Uri uri = null;
			string host = (Uri.TryCreate(url , UriKind.Absolute , out uri)) ? uri.Host : string.Empty;

			return host;
		}

		/// <summary>
		/// ドメイン名を取得するメソッドです。
		/// </summary>
		public static string GetRegistrableDomain(string url) {
			// Blank input, and any exception later in the method, both give an empty string.
			if(App.Xml.TextHelper.IsNullOrBlank(url)) {
				return string.Empty;
			}
			if(!suffixesLoaded) {
				lock(suffixesLock) {
					LoadSuffixes();
				}
			}

			try {
				System.Text.StringBuilder builder = new System.Text.StringBuilder();

				// Input without the ahhc or ahhd prefix, compared ignoring case, gets ahhc in
				// front so that Uri can parse it.
				if(!url.StartsWith(App2.ResourceStrings.ahhc() , StringComparison.OrdinalIgnoreCase) && !url.StartsWith(App2.ResourceStrings.ahhd() , StringComparison.OrdinalIgnoreCase)) {
					url = App2.ResourceStrings.ahhc() + url;
				}
				// A url that equals akoy after prefixing returns an empty string.
				if(url == App2.ResourceStrings.akoy()) {
					return string.Empty;
				}

				Uri uri = new Uri(url);
				string host = uri.Host;
				// A host matching akoz is returned whole, without any suffix lookup.
				Match m = Regex.Match(host , App2.ResourceStrings.akoz());

				if(m.Success) {
					return host;
				}

				string[] arr = host.Split(new char[]{'.'} , StringSplitOptions.RemoveEmptyEntries);

				// Walks the labels from the right. The last label is always kept, each further
				// label found in suffixes is prepended with afps between, and then one label not
				// in the set is added. For host a.b.c.d with c in the set and b not, the steps
				// give d, then c afps d, then b afps c afps d.
				if(arr.Length != 0) {
					builder.Append(arr[arr.Length - 1]);
				}
				int suffix = arr.Length - 2;
				// The set is queried one label at a time, so only single-label entries can ever
				// match.
				while (suffix >= 0 && suffixes.Contains(arr[suffix])) {
					if(builder.Length > 0) {
						builder.Insert(0 , App2.ResourceStrings.afps());
					}
					builder.Insert(0 , arr[suffix]);

					suffix--;
				}

				// When every label is in the set, suffix ends at -1 and the result is just the
				// chain of suffix labels.
				if(suffix >= 0) {
					if(builder.Length > 0) {
						builder.Insert(0 , App2.ResourceStrings.afps());
					}
					builder.Insert(0 , arr[suffix]);
				}

				return builder.ToString();
			}
			catch {
				return string.Empty;
			}
		}

		/// <summary>
		/// クエリを除いたURLを取得します。
		/// </summary>
		public static string StripQuery(string url) {
			// Only absolute URLs parse. Relative or malformed input falls to the catch and yields
			// an empty string.
			try {
				Uri uri = new Uri(url);
                return uri.GetLeftPart(UriPartial.Path);
            }
			catch {
				return string.Empty;
			}
		}
		#endregion
	
		#region 成形メソッド
		/// <summary>
		/// 成形を行うメソッドです。
		/// </summary>
		/// <param name="uri">URL</param>
		/// <param name="baseUrl">baseタグ</param>
		public static string ResolveUrl(Uri uri , string baseUrl) {
			// Starts from the page URI's scheme, authority and path, then lets a base taken from
			// the text override it.
			string url = string.Empty;

			// With a null uri this stays empty, so the result is empty unless the text supplies a
			// base.
			if(uri != null) {
				url = uri.GetLeftPart(UriPartial.Path);
				if(!url.EndsWith(App2.ResourceStrings.agvh())) {
					url = App.Xml.RegexCache.xph()[App2.ResourceStrings.akov()].Replace(url , App2.ResourceStrings.agvh());
				}
			}

			if(baseUrl != null) {
				// When akpa does not match, the URI-derived value is returned as it stands.
				Match uricheck = App.Xml.RegexCache.xph()[App2.ResourceStrings.akpa()].Match(baseUrl);
				if(!uricheck.Success) {
					return url;
				}

				try {
					// The aghg group must hold an absolute URI. A relative or malformed one throws
					// UriFormatException, which is only written to the debug output and leaves the
					// URI-derived value in place.
					Uri litmus = new Uri(uricheck.Groups[App2.ResourceStrings.aghg()].Value);

					url = litmus.GetLeftPart(UriPartial.Path);

					if(!url.EndsWith(App2.ResourceStrings.agvh())) {
						url = App.Xml.RegexCache.xph()[App2.ResourceStrings.akov()].Replace(url , App2.ResourceStrings.agvh());
					}
				}
				catch(UriFormatException) {
					Debug.WriteLine(string.Format(App2.ResourceStrings.akpb() , uricheck.Groups[App2.ResourceStrings.aghg()].Value));
				}
			}

			return url;
		}
		#endregion
	
		#region http経路必要チェック系
		/// <summary>
		/// http経路必要チェック系を行うメソッドです。
		/// </summary>
		/// <param name="url">url</param>
		public static string EnsureScheme(string url) {
			// Input not matching akpc, ignoring case, is returned with ahhc in front; otherwise it
			// is returned unchanged.
			if(!System.Text.RegularExpressions.Regex.IsMatch(url , App2.ResourceStrings.akpc() , System.Text.RegularExpressions.RegexOptions.IgnoreCase)) {
				return App2.ResourceStrings.ahhc() + url;
			}
			else {
				return url;
			}
		}
		#endregion
	
		#region HTMLエンコード変換
		/// <summary>
		/// HTMLエンコード変換を行うメソッドです。
		/// </summary>
		public static string EncodeNonAscii(string target , bool nonEncode) {
			// With nonEncode true the text is not HTML-encoded first. In both cases each char
			// above 0x7F is written through the akpd format with its numeric value.
			char[] chars = (nonEncode) ? target.ToCharArray() : HttpUtility.HtmlEncode(target).ToCharArray();
			// The capacity is the length plus ten percent, which is only a starting size; the
			// builder grows as needed.
			System.Text.StringBuilder builder = new System.Text.StringBuilder(target.Length + (int)(target.Length * 0.1));

			foreach (char c in chars) {
				// Iteration is per UTF-16 char, so a character outside the Basic Multilingual
				// Plane is written as two codes, one per surrogate.
				int code = Convert.ToInt32(c);
				if(code > 0x7F) {
					builder.AppendFormat(App2.ResourceStrings.akpd() , code);
				}
				else {
					builder.Append(c);
				}
			}

			string result = builder.ToString();
			return result;
		}

		/// <summary>
		/// HTML内の相対リンクを書き換えるメソッドです。
		/// </summary>
		/// <param name="url">url</param>
		/// <param name="html">html</param>
		public static string RewriteRelativeLinks(string url , string html) {
			// Text without any hasLinkRegex match is returned as the same string, and no
			// LinkRewriter is built.
			if(!hasLinkRegex.IsMatch(html)) {
				return html;
			}

			// The rewriter is built before stripRegex runs, so ResolveUrl searches the text as it
			// was, including anything stripRegex removes next.
			LinkRewriter uh = new LinkRewriter(url , html);
			string baseless = stripRegex.Replace(html , App2.ResourceStrings.afav());

			// If prefixedLinkRegex matches anywhere, only its matches are rewritten, by prepending
			// baseUrl. In that case linkRegex and base resolution are not applied at all.
			return prefixedLinkRegex.IsMatch(baseless) ? prefixedLinkRegex.Replace(baseless , new MatchEvaluator(uh.PrependBaseToMatch)) : linkRegex.Replace(baseless , new MatchEvaluator(uh.ResolveMatchAgainstBase));
		}

		/// <summary>
		/// 除去対象の正規表現を生成するメソッドです。
		/// </summary>
		private static Regex BuildStripRegex() {
			// Joins the three pattern parts, each followed by akjg. TrimEnd then removes every
			// trailing pipe character from the result.
			string pattern = string.Empty;
			List<string> patterns = new List<string>();
			patterns.Add(App2.ResourceStrings.akpe());
			patterns.Add(App2.ResourceStrings.akpf());
			patterns.Add(App2.ResourceStrings.akpg());
            foreach (string part in patterns) {
				pattern = pattern + part + App2.ResourceStrings.akjg();
			}
			pattern = pattern.TrimEnd(new char[]{'|'});

			// Built without options, so unlike the other pattern fields it is case-sensitive and
			// not compiled.
			Regex result = new Regex(pattern);

			return result;
		}

		/// <summary>
		/// URLを修正するメソッドです。
		/// </summary>
		/// <param name="basehref">basehref</param>
		/// <param name="html">html</param>
		public static string ResolveRelativePath(string basehref , string html) {
			// The first argument is the link and the second is the base it is resolved against, as
			// ResolveMatchAgainstBase passes them. An empty link, or one matching akph, is
			// returned unchanged without looking at the base.
			if(basehref.Length == 0 || System.Text.RegularExpressions.Regex.IsMatch(basehref , App2.ResourceStrings.akph() , System.Text.RegularExpressions.RegexOptions.IgnoreCase)) {
				return basehref;
			}

            var domain = basehref;
            // Each ConsumePathPrefix call either removes leading characters from domain or empties
            // it, which is what ends this loop; the base accumulates the result.
            while (domain.Length > 0) {
                ConsumePathPrefix(ref domain, ref html);
            }

            return html;
		}

		/// <summary>
		/// HTML内のリンク先を書き換えるメソッドです。
		/// </summary>
		/// <param name="url">url</param>
		/// <param name="html">html</param>
		public static string RewriteLinkTargets(string url , string html) {
			if(!hasLinkRegex.IsMatch(html)) {
				return html;
			}

			LinkRewriter uh = new LinkRewriter(url , html);

			// Every link matched by linkRegex is replaced by baseUrl, keeping head, quote and
			// tail. Unlike RewriteRelativeLinks, no stripping is done first.
			return linkRegex.Replace(html , new MatchEvaluator(uh.ReplaceMatchWithBase));
		}
		#endregion
	
		/// <summary>
		/// URL修正系を行うメソッドです。
		/// </summary>
		/// <param name="basehref">basehref</param>
		/// <param name="url">url</param>
		public static void ConsumePathPrefix(ref string basehref , ref string url) {
			// One step of resolution: inspects the start of basehref, adjusts url, and consumes
			// part or all of basehref.
			if(basehref.StartsWith(App2.ResourceStrings.aiad())) {
				// Replace acts on every occurrence of aiad in basehref, not only the leading one.
				basehref = basehref.Replace(App2.ResourceStrings.aiad() , App2.ResourceStrings.agvh());
			}
			if(basehref.StartsWith(App2.ResourceStrings.akpi())) {
				// url is trimmed with akpk only when it does not match akpj. Three characters of
				// basehref are consumed either way.
				if(!System.Text.RegularExpressions.Regex.IsMatch(url , App2.ResourceStrings.akpj() , System.Text.RegularExpressions.RegexOptions.IgnoreCase)) {
					url = Regex.Replace(url , App2.ResourceStrings.akpk() , App2.ResourceStrings.afav());
				}

				basehref = basehref.Remove(0 , 3);
			}
			else if(basehref.StartsWith(App2.ResourceStrings.akpl())) {
				basehref = basehref.Remove(0 , 2);
			}
			else if(basehref.StartsWith(App2.ResourceStrings.ajrv())) {
				// url is cut to its leadingPartRegex match and the whole remaining basehref is
				// appended, which ends the loop. If that pattern does not match, Value is empty
				// and url becomes basehref alone.
				url = leadingPartRegex.Match(url).Value;

				url = url + basehref;

				basehref = string.Empty;
			}
			else if(basehref.StartsWith(App2.ResourceStrings.agvh())) {
				// url is reduced to its rootRegex match, which is empty if there is none, and one
				// character of basehref is consumed.
				url = rootRegex.Match(url).Value;

				basehref = basehref.Remove(0 , 1);
			}
			else {
				// For any other start, the rest of basehref is appended as is and the loop ends.
				url = url + basehref;

				basehref = string.Empty;
			}
		}

		#region 正規表現宣言
		/// <summary>
		/// These patterns are built once, when the type initializes, from resource strings and with
		/// case-insensitive matching.
		/// </summary>
		private static Regex hasLinkRegex = new Regex(App2.ResourceStrings.akpm() , RegexOptions.IgnoreCase | RegexOptions.Compiled);

		private static Regex linkRegex = new Regex(App2.ResourceStrings.akpn() , RegexOptions.IgnoreCase | RegexOptions.Compiled);

		private static Regex prefixedLinkRegex = new Regex(App2.ResourceStrings.akpo() , RegexOptions.IgnoreCase | RegexOptions.Compiled);

		private static Regex stripRegex = BuildStripRegex();

		private static Regex leadingPartRegex = new Regex(App2.ResourceStrings.akpp() , RegexOptions.IgnoreCase | RegexOptions.Compiled);

		private static Regex rootRegex = new Regex(App2.ResourceStrings.akpq() , RegexOptions.IgnoreCase | RegexOptions.Compiled);
		#endregion
	}
}
