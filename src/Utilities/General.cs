/*
 * Builds a cached, sorted list of English region names from the installed cultures, and provides
 * an abstract start and stop lifecycle base class, a small exception type, and helpers that turn a
 * DataTable into XML text and back and read typed column values with fallbacks. OperationBase
 * moves subclasses through OnStarting, Execute and OnStopping under a state field guarded by a
 * lock. Where Launch and Terminate go ahead, each changes the state in one locked step, calls its
 * hook outside the lock, then checks and advances the state in a second locked step. The DataTable
 * helpers are static and share no state, while RegionList keeps its list in a static field filled
 * on first read.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Globalization;
using System.Text;
using System.Threading;
using System.Xml;

namespace Utilities
{
    /// <summary>
    /// The list is built once and held in a static field, so every caller gets the same List
    /// instance, and a change made through one caller is seen by all.
    /// </summary>
    public class RegionList
    {
        private static List<string> regionNames;
        public static List<string> Regions
        {
            get
            {
                // Only a null field triggers a load, so an empty result is kept and never rebuilt.
                if (regionNames == null)
                {
                    LoadRegions();
                }
                return regionNames;
            }
        }

        private static void LoadRegions()
        {
            regionNames = new List<string>();
            regionNames = GetRegionNames();

            // try to sort
            try
            {
                // The comparer orders names culture-aware with "-" first; any exception from
                // sorting is swallowed and the list is returned as it stands.
                regionNames.Sort(new RegionNameComparer());
            }
            catch { }
        }

        // get a list of ISO 3166-1 Alpha-3 region codes
        private static List<string> GetRegionCodes()
        {
            // Collects each culture's three-letter Windows region name once. A culture whose LCID
            // can't build a RegionInfo throws inside the inner try and is skipped, and a failure
            // listing cultures returns what was gathered so far, possibly nothing.
            List<string> regions = new List<string>();

            try
            {
                // get regions from cultures list
                CultureInfo[] cultures = CultureInfo.GetCultures(CultureTypes.SpecificCultures | CultureTypes.InstalledWin32Cultures);
                foreach (CultureInfo ci in cultures)
                {
                    try
                    {
                        RegionInfo ri = new RegionInfo(ci.LCID);

                        if (!regions.Contains(ri.ThreeLetterWindowsRegionName))
                        {
                            regions.Add(ri.ThreeLetterWindowsRegionName);
                        }
                    }
                    catch { }
                }
            }
            catch { }

            return regions;
        }

        // get a list of english names for the regions
        private static List<string> GetRegionNames()
        {
            List<string> regions = new List<string>();

            try
            {
                // get regions from cultures list
                CultureInfo[] cultures = CultureInfo.GetCultures(CultureTypes.SpecificCultures | CultureTypes.InstalledWin32Cultures);
                foreach (CultureInfo ci in cultures)
                {
                    // ignore neutral cultures
                    if (ci.IsNeutralCulture)
                    {
                        // Neutral cultures name a language without a region, and RegionInfo
                        // rejects their LCIDs, so they are skipped up front.
                        continue;
                    }

                    try
                    {
                        RegionInfo ri = new RegionInfo(ci.LCID);

                        // Several cultures can share a region, for example en-US and es-US both
                        // give "United States", so each name is added only once; Contains is a
                        // linear scan, so building the list is quadratic in the number of names.
                        if (!regions.Contains(ri.EnglishName))
                        {
                            regions.Add(ri.EnglishName);
                        }
                    }
                    catch { }
                }
            }
            catch { }

            return regions;
        }

        // get the name of a region based on an ISO 3166-1 Alpha-3 code
        private static string GetRegionName(string code)
        {
            // Returns the DisplayName of the first culture whose region code equals the argument;
            // when none matches or listing fails it returns "-", the same placeholder
            // RegionNameComparer moves to the front.
            try
            {
                // get regions from cultures list
                CultureInfo[] cultures = CultureInfo.GetCultures(CultureTypes.SpecificCultures | CultureTypes.InstalledWin32Cultures);
                foreach (CultureInfo ci in cultures)
                {
                    try
                    {
                        RegionInfo ri = new RegionInfo(ci.LCID);

                        if (ri.ThreeLetterWindowsRegionName == code)
                        {
                            return ri.DisplayName;
                        }
                    }
                    catch { }
                }
            }
            catch { }

            return "-";
        }

        public class RegionNameComparer : IComparer<string>
        {
            public int Compare(string x, string y)
            {
                // Equal strings, including two nulls, compare as 0 before the "-" checks run.
                if (x == y)
                {
                    return 0;
                }
                else if (x == "-") // "-" first
                {
                    return -1;
                }
                else if (y == "-") // "-" first
                {
                    return 1;
                }
                else
                {
                    // A culture-sensitive comparison under the current culture; for example ("-",
                    // "Albania") never gets here and returns -1 above.
                    return string.Compare(x, y);
                }
            }
        }
    }

    public class AppException : Exception
    {
        public AppException(string message) : base(message) { }
    }

    /// <summary>
    /// The state runs Idle, Starting while OnStarting runs, Completed while running, Failed while
    /// OnStopping runs, then Closed; Cancelled marks a stop that arrives during Starting.
    /// </summary>
    public abstract class OperationBase
    {
        /// <summary>
        /// Starts as Idle, the enum's first member and default value.
        /// </summary>
        private OperationState state;

        private object errorLock = new object();
        private Exception error = null;
        public Exception Error
        {
            get
            {
                lock (errorLock)
                {
                    return this.error;
                }
            }
        }

        public bool IsCompleted
        {
            get
            {
                lock (this.stateLock)
                {
                    return this.state == OperationState.Completed;
                }
            }
        }

        /// <summary>
        /// True while a stop is pending: Cancelled waits for Launch to finish, and Failed is held
        /// by Terminate while OnStopping runs.
        /// </summary>
        public bool IsFinished
        {
            get
            {
                bool flag = false;

                lock (this.stateLock)
                {
                    OperationState iObjectDisposerState = this.state;
                    if (iObjectDisposerState == OperationState.Cancelled || iObjectDisposerState == OperationState.Failed)
                    {
                        flag = true;
                    }
                }
                return flag;
            }
        }

        public bool IsClosed
        {
            get
            {
                lock (this.stateLock)
                {
                    return this.state == OperationState.Closed;
                }
            }
        }

        // event to expose
        public event EventHandler Finished;

        /// <summary>
        /// Launches with a newly built Settings2 and runs Execute on a background thread.
        /// </summary>
        public void Start()
        {
            Settings2 item = new Settings2();
            this.Launch(item, true);
        }

        public void StartWith(Settings2 pi)
        {
            this.Launch(pi, true);
        }

        /// <summary>
        /// rc picks a background thread for Execute (true) or the caller's thread (false). A call
        /// while Starting or Completed is ignored, and one after Failed or Closed throws, so a
        /// stopped instance can't be restarted.
        /// </summary>
        public void Launch(Settings2 pi, bool rc)
        {
            lock (this.stateLock)
            {
                OperationState iObjectDisposerState = this.state;
                if (iObjectDisposerState == OperationState.Starting || iObjectDisposerState == OperationState.Completed)
                {
                    return;
                }
                if (iObjectDisposerState == OperationState.Failed || iObjectDisposerState == OperationState.Closed)
                {
                    throw new ApplicationException("ObjectDisposerException");
                }
                // Taking Starting inside the lock makes a concurrent Launch return at the guard
                // rather than run OnStarting twice.
                this.state = OperationState.Starting;
            }
            // Runs outside the lock so that Terminate, from another thread or from the hook, can
            // mark the operation Cancelled meanwhile.
            this.OnStarting(pi);
            bool flag;
            lock (this.stateLock)
            {
                OperationState iObjectDisposerState = this.state;
                if (iObjectDisposerState != OperationState.Starting && iObjectDisposerState != OperationState.Cancelled)
                {
                    throw new ApplicationException("ObjectDisposerException");
                }
                flag = this.state == OperationState.Starting;
                // Completed is set even when cancelled, so the Stop below takes Terminate's
                // default branch: Cancelled to Completed to Failed, then OnStopping, then Closed
                // and Finished.
                this.state = OperationState.Completed;
            }
            if (flag)
            {
                if (rc)
                {
                    Thread thread = new Thread(new ThreadStart(this.Execute));
                    thread.Name = Theme.RuntimeInfo.GetAssemblyTitle() + " Disposal - " + base.GetType().Name;
                    thread.IsBackground = true;
                    // A background thread won't keep the process alive on its own.
                    thread.Start();
                }
                else
                {
                    this.Execute();
                }
            }
            else
            {
                this.Stop();
            }
        }

        public void Stop()
        {
            this.Terminate(false);
        }

        /// <summary>
        /// rc decides whether an instance already Failed or Closed goes through OnStopping and
        /// Finished again.
        /// </summary>
        public void Terminate(bool rc)
        {
            lock (this.stateLock)
            {
                OperationState iObjectDisposerState = this.state;
                switch (iObjectDisposerState)
                {
                    // Never started: closes at once, with no OnStopping call and no Finished
                    // event.
                    case OperationState.Idle:
                        this.state = OperationState.Closed;
                        return;
                    // Only records the request; Launch carries out the stop once OnStarting
                    // returns.
                    case OperationState.Starting:
                    case OperationState.Cancelled:
                        this.state = OperationState.Cancelled;
                        return;
                    case OperationState.Failed:
                    case OperationState.Closed:
                        if (!rc)
                        {
                            return;
                        }
                        this.state = OperationState.Failed;
                        break;
                    default:
                        // Reached from Completed, the running state; Failed marks that stopping
                        // has begun.
                        this.state = OperationState.Failed;
                        break;
                }
            }
            // Nothing here waits for a background Execute to end, so OnStopping may run while
            // Execute is still going.
            this.OnStopping();
            lock (this.stateLock)
            {
                if (this.state != OperationState.Failed)
                {
                    // A state change during OnStopping throws here, and Finished is then not
                    // raised.
                    throw new ApplicationException("ObjectDisposerException");
                }
                this.state = OperationState.Closed;
            }
            // Raised on the thread that called Terminate, after the state is Closed.
            this.RaiseFinished();
        }

        protected virtual void OnStarting(Settings2 pi)
        {
        }

        protected virtual void OnStopping()
        {
        }

        protected virtual void Execute()
        {
        }

        /// <summary>
        /// Lets a subclass record an exception, such as one from Execute, for callers to read
        /// through Error; errorLock is separate from stateLock.
        /// </summary>
        protected void SetError(Exception e)
        {
            lock (this.errorLock)
            {
                this.error = e;
            }
        }

        private enum OperationState
        {
            Idle,
            Starting,
            Completed,
            Cancelled,
            Failed,
            Closed
        }

        /// <summary>
        /// Field initializers run before any constructor body, so this lock exists before any
        /// method uses it.
        /// </summary>
        private object stateLock = new object();

        private void RaiseFinished()
        {
            if (Finished != null)
            {
                this.Finished(this, EventArgs.Empty);
            }
        }
    }

    public class DataTableXml
    {
        // record set to xml
        public static string ToXmlString(DataTable dataTable)
        {
            if (dataTable == null)
            {
                // A null table gives an empty string rather than an exception.
                return string.Empty;
            }

            StringBuilder stringBuilder = new StringBuilder();
            XmlWriterSettings xmlWriterSettings = new XmlWriterSettings();
            xmlWriterSettings.Encoding = Encoding.Default;
            // Fragment conformance lets the writer accept output that isn't one complete document;
            // indenting puts elements and each attribute on their own lines.
            xmlWriterSettings.ConformanceLevel = ConformanceLevel.Fragment;
            xmlWriterSettings.NewLineOnAttributes = true;
            xmlWriterSettings.Indent = true;

            try
            {
                using (XmlWriter xmlWriter = XmlWriter.Create(stringBuilder, xmlWriterSettings))
                {
                    dataTable.WriteXml(xmlWriter);
                }
            }
            catch
            {
                // The failure only goes to debug output; the text written so far is kept, so the
                // result may be partial XML rather than empty.
                Debug.WriteLine("lfb - central database possibly restored to previous version");
            }

            return stringBuilder.ToString();
        }

        // xml to recordset
        public static DataTable FindTable(string tableName, List<string> xml)
        {
            DataTable dataTable = null;

            try
            {
                // Each string is parsed as a whole document, and the first whose NewDataSet root
                // has a child element named tableName wins; for "Orders",
                // "<NewDataSet><Orders>…</Orders></NewDataSet>" matches.
                foreach (string item in xml)
                {
                    XmlDocument xmlDocument = new XmlDocument();
                    xmlDocument.LoadXml(item);
                    XmlNode xmlTable = xmlDocument.SelectSingleNode("/NewDataSet/" + tableName);

                    if (xmlTable != null)
                    {
                        XmlNodeReader xnr = new XmlNodeReader(xmlDocument);
                        DataSet ds = new DataSet();
                        // ReadXml infers a schema from the whole document, so every table in it is
                        // built, though only the requested one is returned.
                        ds.ReadXml(xnr);

                        // The whole document is loaded, and the table with the requested name is returned.
                        dataTable = ds.Tables[tableName];
                        break;
                    }
                }
            }
            catch
            {
                // A malformed string, a null list or a tableName that breaks the XPath stops the
                // search and returns null, even if a later string would match.
                Debug.WriteLine("fr1");
            }

            return dataTable;
        }

        // field getter
        public static string GetStringOrDefault(DataRow dr, string columnName, string defaultValue = "")
        {
            // A missing column returns the default; a null row is not handled and throws.
            if (!dr.Table.Columns.Contains(columnName))
            {
                return defaultValue;
            }

            if (dr[columnName] == null)
            {
                return defaultValue;
            }

            string result = dr[columnName].ToString();

            // A database null is stored as DBNull.Value, whose ToString is empty, so it returns
            // the default here.
            if (string.IsNullOrEmpty(result))
            {
                return defaultValue;
            }

            return result;
        }

        public static bool GetBoolOrDefault(DataRow dr, string columnName, bool defaultValue)
        {
            if (!dr.Table.Columns.Contains(columnName))
            {
                return defaultValue;
            }

            if (dr[columnName] == null)
            {
                return defaultValue;
            }

            string strValue = dr[columnName].ToString();

            // TextHelper decides how the text maps to a bool; a DBNull value reaches it as an
            // empty string.
            return App.Xml.TextHelper.ToBoolOrDefault(strValue, defaultValue);
        }

        public static long GetLongOrDefault(DataRow dr, string columnName, long defaultValue = 0)
        {
            if (!dr.Table.Columns.Contains(columnName))
            {
                return defaultValue;
            }

            if (dr[columnName] == null)
            {
                return defaultValue;
            }

            string strValue = dr[columnName].ToString();
            long returnValue = defaultValue;

            // Empty text, including a DBNull value, returns the default.
            if (string.IsNullOrEmpty(strValue))
            {
                return returnValue;
            }

            // Parses with the current culture's integer rules; for example "42" gives 42.
            long.TryParse(strValue.ToString(), out returnValue);

            return returnValue;
        }
    }
}
