using System;
using System.Data.SQLite;
using System.Text.RegularExpressions;
using System.Diagnostics;
using System.Collections.Generic;
using System.Windows.Forms;
using System.ComponentModel;
using System.Reflection;
using SD = System.Drawing;
using System.Text;
using System.Web;

namespace Theme {
	public class RuntimeInfo {
		#region Constants
		public const string EngineName = "Gecko";
		#endregion

		#region Variables
		/// <summary>
		/// When set, EnsureInitialized reads from this assembly instead of resolving one itself.
		/// </summary>
		static private Assembly configuredAssembly = null;
		/// <summary>
		/// Becomes true only after a complete, successful read, so a failed read is retried by the
		/// next getter.
		/// </summary>
		static private bool initialized = false;

		static private string copyrightYear = String.Empty;
		static private string productName = App2.ResourceStrings.ajmi();
		static private string assemblyTitle = App2.ResourceStrings.ajmj();
		static private string versionText = App2.ResourceStrings.ajmk();
		static private string assemblyDescription = App2.ResourceStrings.ajml();
		static private string buildLabel = App2.ResourceStrings.ajmm();
		static private string processName = App2.ResourceStrings.ajmn();
		static private int processId = 0;
		static private bool customLabelActive = false;
		static private string labelPrimary = App2.ResourceStrings.ajmo();
		static private string labelSecondary = App2.ResourceStrings.ajmp();
		static private string labelTertiary = App2.ResourceStrings.ajmq();
		static private bool forcedMode = false;
		static private string sessionLabel;
		static private string overrideName;
		static private int instanceNumber = 0;
		/// <summary>
		/// Guards sessionLabel, instanceNumber and the two flags below. Monitor locks are
		/// re-entrant, so GetSessionLabel can call BuildSessionLabel while holding it.
		/// </summary>
		static private object syncRoot = new object();
		static private bool sessionLabelBuilt = false;
		static private bool instanceNumberSet = false;


		/// <summary>
		/// Exclusive upper bound for RollRandomValue; the default 5 yields values 1 to 4.
		/// </summary>
		static private int randomUpperBound = 5;
		static private Regex machineNumberRegex
			= new Regex(App2.ResourceStrings.ajmr(), RegexOptions.Compiled);
		static private Regex machinePrefixRegex
			= new Regex(App2.ResourceStrings.ajms(), RegexOptions.Compiled);
		public static string LabelSuffix = App2.ResourceStrings.ajmt();
		/// <summary>
		/// Each thread has its own copy, so a value rolled on one thread reads as 0 on another
		/// until that thread rolls too.
		/// </summary>
		[ThreadStatic]
		static private int randomValue = 0;
		#endregion

		#region Properties
		static public string GetCopyrightYear() {
			EnsureInitialized();
			return copyrightYear;
		}
		static public void SetProductName(string c) {
			EnsureInitialized();
			productName = c;
		}
		static public string GetProductName() {
			EnsureInitialized();
			return productName;
		}
		static public string GetDisplayName() {
			EnsureInitialized();
			return productName;
		}
		static public string GetBuildLabel() {
			EnsureInitialized();
			return buildLabel;
		}
		/// <summary>
		/// Builds the label once and caches it until SetInstanceNumber clears sessionLabelBuilt.
		/// </summary>
		static public string GetSessionLabel() {
			lock (syncRoot) {
				if (!sessionLabelBuilt)
					BuildSessionLabel();
				return sessionLabel;
			}
		}
		static public string GetOverrideOrDefaultName() {
			return String.IsNullOrEmpty(overrideName) ? GetAssemblyTitle() : overrideName;
		}
		static public void SetOverrideName(string c) {
			overrideName = c;
		}
		static public int GetInstanceNumber() {
			lock (syncRoot) {
				return instanceNumber;
			}
		}
		/// <summary>
		/// Only the first call has an effect; after it instanceNumberSet stays true and later
		/// values are ignored.
		/// </summary>
		static public void SetInstanceNumber(int c) {
			lock (syncRoot) {
				if (!instanceNumberSet)
					ApplyInstanceNumber(c);
			}
		}
		/// <summary>
		/// Returns the text before the first dot, so title A.B.C gives A. A title made only of dots
		/// leaves the split empty, the indexing throws, and the whole title is returned.
		/// </summary>
		static public string GetAssemblyShortName() {
			EnsureInitialized();
			try {
				return assemblyTitle.Split(new char[] { '.' },
					StringSplitOptions.RemoveEmptyEntries)[0];
			}
			catch {
				return assemblyTitle;
			}
		}
		static public string GetProcessName() {
			EnsureInitialized();
			return processName;
		}
		static public int GetProcessId() {
			EnsureInitialized();
			return processId;
		}
		/// <summary>
		/// Reads the per-request value stored by SetRequestItem; outside a web request, or before
		/// it is set, this returns an empty string.
		/// </summary>
		static public string GetRequestItemText() {
			if (HttpContext.Current != null && HttpContext.Current.Items.
				Contains(App2.ResourceStrings.ajln())) {
				return HttpContext.Current.Items[App2.ResourceStrings.ajln()].ToString();
			}
			else {
				return String.Empty;
			}
		}
		/// <summary>
		/// Outside a web request the value is dropped.
		/// </summary>
		static public void SetRequestItem(string c) {
			if (HttpContext.Current != null) {
				HttpContext.Current.Items[App2.ResourceStrings.ajln()] = c;
			}
		}
		static public string GetAssemblyTitle() {
			EnsureInitialized();
			return assemblyTitle;
		}
		static public void SetVersionText(string c) {
			EnsureInitialized();
			versionText = c;
		}
		static public string GetVersionText() {
			EnsureInitialized();
			return versionText;
		}
		static public string GetAssemblyDescription() {
			EnsureInitialized();
			return assemblyDescription;
		}
		static public string GetFullVersionLabel() {
			return GetVersionText() + App2.ResourceStrings.afem() + GetBuildLabel();
		}
		/// <summary>
		/// Capitalizes the first character and lowercases the rest, so WEBSRV01 becomes Websrv01.
		/// The regex and prefix checks below all work on this form.
		/// </summary>
		static public string GetFormattedMachineName() {
			string cb = Environment.MachineName;
			return cb[0].ToString().ToUpper() + cb.Substring(1).ToLower();
		}
		/// <summary>
		/// Returns 0 when the pattern doesn't match; Int32.Parse throws if the matched text isn't a
		/// valid int.
		/// </summary>
		static public int GetMachineNumber() {
			int cb = 0;
			Match m = machineNumberRegex.Match(GetFormattedMachineName());
			if (m.Success)
				cb = Int32.Parse(m.Value);
			return cb;
		}
		static public string GetMachineNamePrefix() {
			string cb = String.Empty;
			Match m = machinePrefixRegex.Match(GetFormattedMachineName());
			if (m.Success)
				cb = m.Value;
			return cb;
		}
		static public bool IsCustomLabelActive() {
			return customLabelActive;
		}
		static public string GetLabelPrimary() {
			return labelPrimary;
		}
		static public string GetLabelSecondary() {
			return labelSecondary;
		}
		static public string GetLabelTertiary() {
			return labelTertiary;
		}
		/// <summary>
		/// Returns true in forced mode; otherwise true when the formatted machine name starts,
		/// ignoring case, with any of eight resource prefixes.
		/// </summary>
		static public bool IsKnownHostName() {
			if (forcedMode) {
				return true;
			}
			else if (GetFormattedMachineName().StartsWith(App2.ResourceStrings.ainp(),
				StringComparison.OrdinalIgnoreCase) ||
				GetFormattedMachineName().StartsWith(App2.ResourceStrings.afdc(),
				StringComparison.OrdinalIgnoreCase) ||
				GetFormattedMachineName().StartsWith(App2.ResourceStrings.ajlo(),
				StringComparison.OrdinalIgnoreCase) ||
				GetFormattedMachineName().StartsWith(App2.ResourceStrings.ajlp(),
				StringComparison.OrdinalIgnoreCase) ||
				GetFormattedMachineName().StartsWith(App2.ResourceStrings.ajlq(),
				StringComparison.OrdinalIgnoreCase) ||
				GetFormattedMachineName().StartsWith(App2.ResourceStrings.ajlr(),
				StringComparison.OrdinalIgnoreCase) ||
				GetFormattedMachineName().StartsWith(App2.ResourceStrings.aifo(),
				StringComparison.OrdinalIgnoreCase) ||
				GetFormattedMachineName().StartsWith(App2.ResourceStrings.ajls(),
				StringComparison.OrdinalIgnoreCase))
				return true;
			else
				return false;
		}
		static public string GetLabelWithSuffix() {
			return GetFormattedMachineName() + App2.ResourceStrings.afps() + LabelSuffix;
		}
		#endregion

		#region Methods
		/// <summary>
		/// Clearing initialized makes the next getter reread everything from asm rather than keep
		/// values from an earlier assembly.
		/// </summary>
		static public void InitializeFromAssembly(System.Reflection.Assembly asm) {
			configuredAssembly = asm;
			initialized = false;
		}
		static public void DoNothing() {
		}
		static private void EnsureInitialized() {
			if (initialized)
				return;
			try {
				var asm = configuredAssembly;
				// Fallback order: the configured assembly; else the entry assembly, replaced by
				// the web application's assembly during a web request; else the executing
				// assembly.
				if (asm == null) {
					asm = Assembly.GetEntryAssembly();
					if (HttpContext.Current != null) {
						asm = GetWebApplicationAssembly();
					}
					if (asm == null) {
						asm = Assembly.GetExecutingAssembly();
					}
				}
				FileVersionInfo vi = null;
				if (asm != null) {
					vi
						= FileVersionInfo.GetVersionInfo(asm.Location);
				}
				// A failure in any step jumps to the catch before initialized is set. Fields
				// already read keep their new values and the rest keep their previous contents.
				ResolveProductName(asm, vi);
				ReadAssemblyTitle(asm, vi);
				ReadVersionText(asm, vi);
				ReadAssemblyDescription(asm, vi);
				ReadBuildLabel(asm, vi);
				ReadProcessInfo();
				InitializeCopyrightYear();
				initialized = true;
			}
			catch (Exception eek) {
				// Shows the error and returns; the calling getter then returns whatever its field
				// holds.
				MessageBox.Show(App2.ResourceStrings.ajlx() + eek.ToString());
			}
		}
		/// <summary>
		/// Takes the base type because ASP.NET runs an instance of a type it generates from the
		/// application class, and that base class lives in the application's own assembly. Any
		/// failure yields null.
		/// </summary>
		static private Assembly GetWebApplicationAssembly() {
			Assembly asm = null;
			try {
				HttpApplication app = HttpContext.Current.ApplicationInstance;
				Type appType = app.GetType();
				Type t = appType.BaseType;
				asm = t.Assembly;
			}
			catch {
			}
			return asm;
		}
		/// <summary>
		/// Replaces two resource substrings in the process name with a third. On failure the name
		/// becomes empty while processId keeps its last value.
		/// </summary>
		static private void ReadProcessInfo() {
			try {
				processName = Process.GetCurrentProcess().ProcessName.Replace(
					App2.ResourceStrings.ajly(), App2.ResourceStrings.afav()).Replace(App2.ResourceStrings.ahuh(),
					App2.ResourceStrings.afav());
				processId = Process.GetCurrentProcess().Id;
			}
			catch {
				processName = string.Empty;
			}
		}
		/// <summary>
		/// In a web request the name comes from the mapped server path. Otherwise it comes from the
		/// assembly's code base: first a second path segment equal to ajmb() or ajmc() (ignoring
		/// case), then the file's ProductName, then any second segment, and finally ajmb() itself.
		/// </summary>
		static private void ResolveProductName(System.Reflection.Assembly asm,
			FileVersionInfo fvi) {
			if (HttpContext.Current != null) {
				string cd = HttpContext.Current.Server.MapPath(App2.ResourceStrings.ajlz())
					;
				SetProductNameFromPath(cd);
			}
			else {
				string path = asm.CodeBase.Replace('/', '\\');
				if (path.StartsWith(App2.ResourceStrings.ajma()))
					path = path.Substring(8);
				string ce = GetSecondPathSegment(path);
				if (string.Compare(App2.ResourceStrings.ajmb(), ce, true) == 0 ||
					string.Compare(App2.ResourceStrings.ajmc(), ce, true) == 0)
					productName = ce;
				else {
					if (fvi != null && !string.IsNullOrEmpty(fvi.ProductName))
						productName = fvi.ProductName;
					else if (!string.IsNullOrEmpty(ce))
						productName = ce;
					else
						productName = App2.ResourceStrings.ajmb();
				}
			}
		}
		/// <summary>
		/// Returns the second non-empty backslash-separated part, so C:\Apps\Tool\x.exe gives Apps.
		/// With fewer than two parts it returns an empty string.
		/// </summary>
		static private string GetSecondPathSegment(string path) {
			string cd = string.Empty;
			string[] ce = path.Split(new char[] { '\\' },
				StringSplitOptions.RemoveEmptyEntries);
			if (ce.Length > 1) {
				cd = ce[1];
			}
			return cd;
		}
		static private void SetProductNameFromPath(string path) {
			string cd = GetSecondPathSegment(path);
			if (string.IsNullOrEmpty(cd)) {
				cd = App2.ResourceStrings.ajmb();
			}
			productName = cd;
		}
		/// <summary>
		/// This method and ReadVersionText leave their fields at the initial resource values when
		/// no file version info was read.
		/// </summary>
		static private void ReadBuildLabel(System.Reflection.Assembly asm,
			FileVersionInfo fvi) {
			if (fvi != null) {
				buildLabel = String.Format(App2.ResourceStrings.ajmd(),
					fvi.ProductPrivatePart);
			}
		}
		/// <summary>
		/// Leaves the title unchanged when the assembly has no AssemblyTitleAttribute;
		/// ReadAssemblyDescription does the same for the description.
		/// </summary>
		static private void ReadAssemblyTitle(System.Reflection.Assembly asm,
			FileVersionInfo fvi) {
			if (asm != null) {
				AssemblyTitleAttribute att = (AssemblyTitleAttribute)
					Attribute.GetCustomAttribute(asm,
					typeof(AssemblyTitleAttribute));
				if (att != null) {
					assemblyTitle = att.Title;
				}
			}
		}
		static private void ReadVersionText(System.Reflection.Assembly asm,
			FileVersionInfo fvi) {
			if (fvi != null) {
				versionText = String.Format(App2.ResourceStrings.ajme(),
					fvi.ProductMajorPart, fvi.ProductMinorPart,
					fvi.ProductBuildPart);
			}
		}
		static private void ReadAssemblyDescription(System.Reflection.Assembly asm,
			FileVersionInfo fvi) {
			if (asm != null) {
				AssemblyDescriptionAttribute att =
					(AssemblyDescriptionAttribute)
					Attribute.GetCustomAttribute(asm,
					typeof(AssemblyDescriptionAttribute));
				if (att != null) {
					assemblyDescription = att.Description;
				}
			}
		}
		static private void InitializeCopyrightYear() {
			copyrightYear = DateTime.Now.Year.ToString();
		}
		/// <summary>
		/// Formats the machine name, assembly title and process id, and appends the instance number
		/// only when it is nonzero.
		/// </summary>
		static private void BuildSessionLabel() {
			lock (syncRoot) {
				StringBuilder sb = new StringBuilder();
				sb.AppendFormat(App2.ResourceStrings.ajmf(), GetFormattedMachineName(),
					GetAssemblyTitle(), Process.GetCurrentProcess().Id);
				if (instanceNumber != 0)
					sb.AppendFormat(App2.ResourceStrings.ajmg(), instanceNumber);
				sessionLabel = sb.ToString();
				sessionLabelBuilt = true;
			}
		}
		/// <summary>
		/// Clearing sessionLabelBuilt makes the next GetSessionLabel rebuild the label with the new
		/// number.
		/// </summary>
		static private void ApplyInstanceNumber(int to) {
			instanceNumber = to;
			instanceNumberSet = true;
			sessionLabelBuilt = false;
		}
		/// <summary>
		/// Stores c + 1 clamped to 1..50 as the exclusive bound, so RollRandomValue returns 1 to c.
		/// For example, c = 4 gives bound 5 and values 1 to 4. Any c of 0 or less gives bound 1,
		/// where Random.Next(1, 1) returns 1.
		/// </summary>
		static public void SetRandomUpperBound(int c) {
			int num = c + 1;
			if (num <= 0) {
				num = 1;
			}
			if (num > 50) {
				num = 50;
			}
			randomUpperBound = num;
		}
		/// <summary>
		/// Splits on colons into up to four fields, and parts past the fourth are ignored. Missing
		/// fields keep their defaults, and a non-numeric third or fourth part becomes 0, so a:b:7:x
		/// gives a, b, 7, 0.
		/// </summary>
		static public void SplitLabelParts(string text, out string first,
			out string second, out int third, out int fourth) {
			first = string.Empty;
			second = string.Empty;
			third = 0;
			fourth = 0;
			string[] parts = text.Split(':');
			first = parts[0];
			if (parts.Length > 1) {
				second = parts[1];
			}
			if (parts.Length > 2) {
				Int32.TryParse(parts[2], out third);
			}
			if (parts.Length > 3) {
				Int32.TryParse(parts[3], out fourth);
			}
		}
		/// <summary>
		/// Marks custom labels active even when all arguments are empty; each null or empty
		/// argument keeps that label's current value.
		/// </summary>
		static public void SetCustomLabels(string primary,
			string secondary, string tertiary) {
			customLabelActive = true;
			if (!String.IsNullOrEmpty(primary)) {
				labelPrimary = primary;
			}
			if (!String.IsNullOrEmpty(secondary)) {
				labelSecondary = secondary;
			}
			if (!String.IsNullOrEmpty(tertiary)) {
				labelTertiary = tertiary;
			}
		}
		/// <summary>
		/// Only clears the flag; the stored labels keep any custom values.
		/// </summary>
		static public void DisableCustomLabels() {
			customLabelActive = false;
		}
		static public void EnableForcedMode() {
			forcedMode = true;
		}
		/// <summary>
		/// The result is stored per thread and read back by GetRandomValue.
		/// </summary>
		static public void RollRandomValue() {
			Random r = new Random();
			randomValue = r.Next(1, randomUpperBound);
		}
		static public int GetRandomValue() {
			return randomValue;
		}
		/// <summary>
		/// Creates the list when none exists. A list that already has entries is kept, and an
		/// existing empty one is replaced by a new empty list.
		/// </summary>
		static public void EnsureRequestTimingList() {
			if (HttpContext.Current != null && GetRequestTimings()
				.Count == 0) {
				HttpContext.Current.Items[App2.ResourceStrings.ajmh()] =
					new List<TimingEntry>();
			}
		}
		static public DateTime RecordTiming(DateTime stamp,
			string message) {
			return RecordTimingWithNote(stamp, message, string.Empty);
		}
		/// <summary>
		/// Records nothing and returns DateTime.MinValue unless EnsureRequestTimingList ran for
		/// this request. The returned timestamp can be passed as stamp to a later call to measure
		/// from this entry.
		/// </summary>
		static public DateTime RecordTimingWithNote(DateTime stamp, string message,
			string messageDetail) {
			if (HttpContext.Current == null ||
				!HttpContext.Current.Items.Contains(App2.ResourceStrings.ajmh()))
				return DateTime.MinValue;
			List<TimingEntry> tes
				= (List<TimingEntry>)HttpContext.Current.Items[App2.ResourceStrings.ajmh()];
			// Both texts are cut at the first line break and then to 199 characters; only message
			// is trimmed.
			string stampText = message.Trim();
			if (stampText.Contains(Environment.NewLine))
				stampText = stampText.Substring(0,
					stampText.IndexOf(Environment.NewLine));
			if (stampText.Length > 199)
				stampText = stampText.Substring(0, 199);
			if (messageDetail.Contains(Environment.NewLine))
				messageDetail = messageDetail.Substring(0,
					messageDetail.IndexOf(Environment.NewLine));
			if (messageDetail.Length > 199)
				messageDetail = messageDetail.Substring(0, 199);
			TimingEntry ts = new TimingEntry();
			ts.Title = stampText;
			ts.Timestamp = DateTime.Now;
			ts.Details = messageDetail;
			// With no stamp, the previous entry serves as the reference and its title replaces the
			// detail. For example, a first entry at time 0 followed by a call with MinValue 250 ms
			// later gives ElapsedSincePrevious 250 and ElapsedSinceFirst 250.
			if (tes.Count > 0) {
				if (stamp == DateTime.MinValue) {
					TimingEntry cf = tes[tes.Count - 1];
					stamp = cf.Timestamp;
					ts.Details = cf.Title;
				}
				TimingEntry cf2 = tes[0];
				ts.ElapsedSinceFirst =
					(ts.Timestamp - cf2.Timestamp).TotalMilliseconds;
			}
			// The very first entry, added with no stamp, keeps both elapsed values at 0.
			if (stamp != DateTime.MinValue) {
				ts.ElapsedSincePrevious = (ts.Timestamp - stamp).TotalMilliseconds;
			}
			tes.Add(ts);
			return ts.Timestamp;
		}
		/// <summary>
		/// Outside a web request, or before EnsureRequestTimingList runs, this returns a new list
		/// that isn't stored, so adding to it has no effect.
		/// </summary>
		static public List<TimingEntry> GetRequestTimings() {
			if (HttpContext.Current == null ||
				!HttpContext.Current.Items.Contains(App2.ResourceStrings.ajmh()))
				return new List<TimingEntry>();
			else {
				return (List<TimingEntry>)HttpContext.Current.Items[App2.ResourceStrings.ajmh()];
			}
		}
		#endregion
	}
	/// <summary>
	/// One timing record; both elapsed fields are in milliseconds.
	/// </summary>
	public class TimingEntry {
		public string Title = string.Empty;
		public string Details = string.Empty;
		public double ElapsedSincePrevious = 0;
		public double ElapsedSinceFirst = 0;
		public DateTime Timestamp = DateTime.MinValue;
	}
}
