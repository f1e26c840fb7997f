/*
 * Static, process-wide debug logging. LogValues pairs caller values with the keys set by
 * SetFieldKeys, FillStandardFields adds a shared sequence number, timestamp, process and thread
 * identity and the calling method, and PublishEntry hands the entry to LogAvailable handlers
 * before formatting it as one line for a lazily opened log file. RefreshThreads separately
 * compares the process's OS threads against the previous snapshot. Calls to methods marked
 * Conditional("DebugHelper") are compiled only in files that define that symbol. The sequence
 * counter is guarded by sequenceLock and the thread refresh by the refreshing flag; the other
 * static state is read and written without locks.
 */
#define DebugHelper

using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Reflection;
using System.IO;

using System.Threading;
using System.Windows.Forms;

namespace Utilities
{
    ///------------------------------------------------------------------------------
    /// <summary> Debug Helper methods </summary>
    ///------------------------------------------------------------------------------
    public partial class DebugLogger
    {
        /// <summary>
        /// Default prefix for log file names; SetLogPrefix replaces it, and a new value only
        /// affects the next file opened, since WriteToLogFile reads it only while logStream is
        /// null.
        /// </summary>
        private static string logPrefix = App2.ResourceStrings.akgc();
        /// <summary>
        /// Checked only by the three filter setters, RefreshThreads and WriteHeader; LogValues,
        /// PublishEntry and FormatEntry do not consult it.
        /// </summary>
        public static bool Enabled = true;
        public static bool Verbose = false;
        public static bool TraceEnabled = true;
        public static bool StackEnabled = false;
        /// <summary>
        /// Off by default, so LogAvailable subscribers receive nothing until this is set true.
        /// </summary>
        public static bool HandlersEnabled = false;
        public static bool Strict = false;
        private static Dictionary<string, string> groupFilter = new Dictionary<string, string>();
        private static Dictionary<string, string> threadFilter = new Dictionary<string, string>();
        private static Dictionary<string, string> typeFilter = new Dictionary<string, string>();
        /// <summary>
        /// Guards sequenceNumber; FormatEntry and FillStandardFields draw from the same counter, so
        /// numbers are unique and increasing across both paths, and a FormatEntry call consumes a
        /// number that no published entry will show.
        /// </summary>
        private static object sequenceLock = new object();
        private static long sequenceNumber = 0;
        private static object syncRoot = new object();
        /// <summary>
        /// Snapshots from the last RefreshThreads run, keyed by OS thread id and replaced wholesale
        /// at the end of each run.
        /// </summary>
        private static Dictionary<int, DebugLogger.ThreadSnapshot> trackedThreads = new Dictionary<int, DebugLogger.ThreadSnapshot>();
        /// <summary>
        /// 0 when idle and 1 while RefreshThreads runs; it is set and cleared only through
        /// Interlocked.
        /// </summary>
        private static int refreshing = 0;
        private static readonly Mutex logMutex = new Mutex(false, App2.ResourceStrings.akgk());
        /// <summary>
        /// Keys for LogValues; while this is null, LogValues returns without logging anything.
        /// </summary>
        private static string[] fieldKeys = null;

        /// <summary>
        /// Opened lazily by WriteToLogFile and reset by CloseLogFile; logWriter is set and cleared
        /// together with it.
        /// </summary>
        private static FileStream logStream = null;
        private static StreamWriter logWriter = null;

        /// <summary>
        /// Raised by PublishEntry with a null sender, and only while HandlersEnabled is true.
        /// </summary>
        public static event StateEventHandler LogAvailable;

        public static void AddHandler(StateEventHandler handler)
        {
            LogAvailable += handler;
        }

        public static void RemoveHandler(StateEventHandler handler)
        {
            LogAvailable -= handler;
        }

        #region Debug Log
        [Conditional("DebugHelper")]
        public static void SetGroupFilter(params string[] groups)
        {
            try
            {
                if (Enabled)
                {
                    // The filter is cleared before adding, and names are stored trimmed and
                    // lowercased; a duplicate after normalising, such as "A" and " a", throws
                    // ArgumentException into the empty catch, leaving only the names added before
                    // it.
                    groupFilter.Clear();
                    foreach (string thr in groups)
                    {
                        groupFilter.Add(thr.ToLower().Trim(), thr.ToLower().Trim());
                    }
                }
            }
            catch { }
        }

        public static void SetLogPrefix(string logId)
        {
            logPrefix = logId;
        }

        public static void CloseLogFile()
        {
            try
            {
                if (null != logStream)
                {
                    // The writer is dropped without its own Close; because WriteToLogFile flushes
                    // after every line, it holds nothing pending, and the next write opens a new
                    // file under a freshly computed name.
                    logStream.Close();
                    logStream = null;
                    logWriter = null;
                }
            }
            catch { }
        }
        #endregion

        #region Method Helper
        /// <summary>
        /// Checks to see if the current call stack contains the method name
        /// </summary>
        /// <param name="methodName">The method name</param>
        /// <returns>True if the method name shows up in the current callstack</returns>
        public static bool StackContainsMethod(string methodName)
        {
            // Frame 0 is this method itself, and only the bare method name is compared,
            // case-sensitively, so a same-named method on any type matches and
            // StackContainsMethod("StackContainsMethod") is always true.
            StackTrace trace = new StackTrace(false);

            for (int i = 0; i < trace.FrameCount; i++)
            {
                StackFrame frame = trace.GetFrame(i);
                if (frame.GetMethod().Name.Equals(methodName))
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Checks to see if the current call stack contains any of the method names
        /// </summary>
        /// <param name="methodNames">The method names</param>
        /// <returns>True if the method name shows up in the current callstack</returns>
        public static bool StackContainsAnyMethod(string[] methodNames)
        {
            StackTrace trace = new StackTrace(false);

            // Each frame is checked against every name in turn; an empty array returns false.
            for (int i = 0; i < trace.FrameCount; i++)
            {
                StackFrame frame = trace.GetFrame(i);
                foreach (string methodName in methodNames)
                {
                    if (frame.GetMethod().Name.Equals(methodName))
                        return true;
                }
            }

            return false;
        }
        #endregion
        #region Threading

        [Conditional("DebugHelper")]
        public static void SetThreadFilter(params string[] threads)
        {
            try
            {
                if (Enabled)
                {
                    threadFilter.Clear();
                    foreach (string thr in threads)
                    {
                        // Names are stored exactly as given, unlike SetGroupFilter; a repeated
                        // name throws into the empty catch and stops the filling there.
                        threadFilter.Add(thr, thr);
                    }
                }
            }
            catch { }
        }

        [Conditional("DebugHelper")]
        public static void RefreshThreads(bool logEverything)
        {
            // CompareExchange sets the flag only if it was 0, so a call made while another refresh
            // runs returns at once instead of waiting; a disabled logger returns before touching
            // the flag.
            if ((Enabled == false) || (Interlocked.CompareExchange(ref refreshing, 1, 0) == 1))
                return;

            try
            {
                Dictionary<int, DebugLogger.ThreadSnapshot> candidateThreadList = new Dictionary<int, DebugLogger.ThreadSnapshot>();

                ProcessThreadCollection threadList = Process.GetCurrentProcess().Threads;
                foreach (ProcessThread thread in threadList)
                {
                    ThreadChangeKind kind;
                    DebugLogger.ThreadSnapshot tInfo;
                    // Known ids are refreshed in place and counted as Updated, and new ids get a
                    // fresh snapshot as Added; only Added entries reach LogThreadChange unless
                    // logEverything is set.
                    if (trackedThreads.ContainsKey(thread.Id))
                    {
                        tInfo = trackedThreads[thread.Id];
                        tInfo.Update(thread);
                        kind = ThreadChangeKind.Updated;
                    }
                    else
                    {
                        tInfo = new DebugLogger.ThreadSnapshot(thread);
                        kind = ThreadChangeKind.Added;
                    }

                    if (logEverything || (kind != ThreadChangeKind.Updated))
                    {
                        LogThreadChange(kind, tInfo);
                    }
                    // Removing each live id leaves trackedThreads holding only threads that have
                    // gone, which the next loop reports as Removed. For example, tracked {10, 11}
                    // against live {10, 12} logs 12 as Added and 11 as Removed, logs 10 only when
                    // logEverything is true, and ends with {10, 12}.
                    trackedThreads.Remove(tInfo.Id);
                    candidateThreadList.Add(tInfo.Id, tInfo);
                }

                foreach (DebugLogger.ThreadSnapshot tInfo in trackedThreads.Values)
                {
                    LogThreadChange(ThreadChangeKind.Removed, tInfo);
                }

                trackedThreads = candidateThreadList;
            }
            catch { }
            finally
            {
                // Runs even after a swallowed exception, so a failed refresh never blocks later
                // ones.
                Interlocked.Exchange(ref refreshing, 0);
            }
        }

        #endregion
        private static void WriteToLogFile(string logLine)
        {
            if (logStream == null)
            {
                #region Create Filename
                // The counter i starts at 1 and rises until akfp(), formatted with the prefix, the
                // current time in ajsa() form and i, names a file that does not exist yet.
                int i = 0;
                string fileName = string.Empty;

                do
                {
                    i++;
                    fileName = string.Format(App2.ResourceStrings.akfp(), logPrefix, DateTime.Now.ToString(App2.ResourceStrings.ajsa()), i);
                }
                while (File.Exists(fileName));
                #endregion

                // Append mode with FileShare.ReadWrite lets other readers and writers open the
                // file while this stream holds it.
                logStream = File.Open(fileName, FileMode.Append, FileAccess.Write, FileShare.ReadWrite);
                logWriter = new StreamWriter(logStream);
            }

            logWriter.WriteLine(logLine); 
            // Flushing after every line keeps the file current without waiting for CloseLogFile.
            logWriter.Flush();
        }

        #region Log Header
        [Conditional("DebugHelper")]
        public static void WriteHeader(params string[] headerNames)
        {
            if (Enabled)
            {
                StringBuilder builder = new StringBuilder();

                // Header lines go straight to the file: they get no sequence number and are not
                // passed to LogAvailable handlers.
                builder.Append(App2.ResourceStrings.akfr());
                foreach (string headerName in headerNames)
                {
                    builder.AppendFormat(App2.ResourceStrings.akfs(), headerName);
                }

                WriteToLogFile(builder.ToString());
            }
        }
        #endregion

        #region Automatic Logging
        private static void PublishEntry(Settings2 logObj)
        {
            // Handlers run before the file write, so an exception from a handler propagates out of
            // here and the line is never written.
            if (HandlersEnabled && (LogAvailable != null))
            {
                LogEventArgs args = new LogEventArgs(logObj);
                LogAvailable(null, args);
            }

            // Reads back the keys FillStandardFields stored, plus the akft() message, and uses the
            // same akfu() format with the same argument order as FormatEntry, so both produce
            // identically laid out lines.
            string debugString = string.Format(App2.ResourceStrings.akfu(),
                                                   logObj.GetInt(App2.ResourceStrings.akfv()),
                                                   DateTimeFormatter.FormatLongDate(logObj.GetDateTime(App2.ResourceStrings.akfw())),
                                                   logObj.GetInt(App2.ResourceStrings.akfx()),
                                                   logObj.GetString(App2.ResourceStrings.akfy()),
                                                   logObj.GetInt(App2.ResourceStrings.akfz()),
                                                   logObj.GetString(App2.ResourceStrings.akga()),
                                                   logObj.GetString(App2.ResourceStrings.akgb()),
                                                   logObj.GetString(App2.ResourceStrings.akft()));
            WriteToLogFile(debugString);
        }

        /// <summary>
        /// Builds the same line as PublishEntry directly from the current process and thread and
        /// only returns it; it still draws a number from the shared sequence counter.
        /// </summary>
        public static string FormatEntry(string logMessage)
        {
            long seqNo;

            lock (sequenceLock)
            {
                sequenceNumber += 1;
                seqNo = sequenceNumber;
            }

            Process process = Process.GetCurrentProcess();
            string debugString = string.Format(App2.ResourceStrings.akfu(),
                                                 seqNo,
                                                 DateTimeFormatter.FormatParsedLongDate(DateTime.Now.ToString(App2.ResourceStrings.agkf())),
                                                 process.Id,
                                                 process.ProcessName,
                                                 Thread.CurrentThread.ManagedThreadId,
                                                 Thread.CurrentThread.Name ?? string.Empty,
                                                 GetCallingMethod(),
                                                 logMessage);

            return debugString;
        }
        #endregion

        #region Structure Object Log

        private static void FillStandardFields(Settings2 logObj)
        {
            long seqNo;

            // The number is copied out inside the lock, so concurrent callers never receive the
            // same value.
            lock (sequenceLock)
            {
                sequenceNumber += 1;
                seqNo = sequenceNumber;
            }

            Process process = Process.GetCurrentProcess();
            // LogValues calls this after storing the caller's field values, so a field key equal
            // to one of these standard keys is overwritten.
            logObj.SetValue(App2.ResourceStrings.akfv(), seqNo);
            logObj.SetValue(App2.ResourceStrings.akfw(), DateTime.Now.ToString(App2.ResourceStrings.agkf()));
            logObj.SetValue(App2.ResourceStrings.akfx(), process.Id);
            logObj.SetValue(App2.ResourceStrings.akfy(), process.ProcessName);
            logObj.SetValue(App2.ResourceStrings.akfz(), Thread.CurrentThread.ManagedThreadId);
            logObj.SetValue(App2.ResourceStrings.akga(), Thread.CurrentThread.Name ?? string.Empty);
            logObj.SetValue(App2.ResourceStrings.akgb(), GetCallingMethod());
        }

        [Conditional("DebugHelper")]
        public static void SetFieldKeys(params string[] keys)
        {
            // The array is kept by reference, so changing its contents after the call changes the
            // keys every later LogValues call uses, on any thread.
            fieldKeys = keys;
        }

        [Conditional("DebugHelper")]
        public static void LogValues(string message, params object[] values)
        {
            if (fieldKeys == null)
                return;

            Settings2 logObj = new Settings2();

            StringBuilder objectValues = new StringBuilder();
            // Keys and values are paired only up to the shorter array: with keys {a, b} and values
            // {1, null, 3}, a=1 and b=null are stored, the text becomes "1" + aimz() + "", and 3
            // is dropped. Null values stay null in the entry but appear as empty text.
            for (int i = 0; (i < fieldKeys.Length) && (i < values.Length); ++i)
            {
                if (i > 0)
                    objectValues.Append(App2.ResourceStrings.aimz());

                string value = string.Empty;
                if (values[i] != null)
                    value = values[i].ToString();

                objectValues.Append(value);

                logObj.SetValue(fieldKeys[i], values[i]);
            }

            FillStandardFields(logObj);
            // Set last, so the joined text overrides any field key equal to akft(); the
            // StringBuilder itself is stored, not a string.
            logObj.SetValue(App2.ResourceStrings.akft(), objectValues);

            PublishEntry(logObj);
        }

        #endregion

        #region Log Routine Call History
        private static string GetCallingMethod()
        {
            // akgc() and akgd() are re-added on every call because SetTypeFilter clears the table.
            if (!typeFilter.ContainsKey(App2.ResourceStrings.akgc()))
            {
                typeFilter.Add(App2.ResourceStrings.akgc(), App2.ResourceStrings.akgc());
            }

            if (!typeFilter.ContainsKey(App2.ResourceStrings.akgd()))
            {
                typeFilter.Add(App2.ResourceStrings.akgd(), App2.ResourceStrings.akgd());
            }

            StackTrace trace = new StackTrace(false);
            MethodBase frameMethod = null;

            // Walks outward from frame 0 and stops at the first frame whose declaring type is not
            // filtered; if every frame is filtered, the outermost frame is reported.
            for (int i = 0; i < trace.FrameCount; i++)
            {
                frameMethod = trace.GetFrame(i).GetMethod();

                // Only the simple type name is compared, so types with the same name in different
                // namespaces are filtered alike.
                if (!typeFilter.ContainsKey(frameMethod.DeclaringType.Name))
                {
                    break;
                }
            }

            string methodCall = frameMethod.DeclaringType.Name + App2.ResourceStrings.afps() + frameMethod.Name;
            return methodCall;
        }

        [Conditional("DebugHelper")]
        public static void SetTypeFilter(params string[] declaringTypes)
        {
            try
            {
                if (Enabled)
                {
                    // Replaces the whole filter, so the two entries GetCallingMethod needs are
                    // gone until its next call restores them; a duplicate throws into the empty
                    // catch.
                    typeFilter.Clear();
                    foreach (string declaringType in declaringTypes)
                    {
                        typeFilter.Add(declaringType, declaringType);
                    }
                }
            }
            catch { }
        }
        #endregion

        #region object.DebugString()

        /// <summary>
        /// Copy of one ProcessThread's state at a point in time, updated in place by RefreshThreads
        /// so a tracked thread keeps the same object.
        /// </summary>
        private class ThreadSnapshot
        {
            public int Id;
            public System.Diagnostics.ThreadState State;
            public System.DateTime StartTime;
            public System.TimeSpan UserTime;
            public System.TimeSpan TotalTime;
            public System.Diagnostics.ThreadWaitReason WaitReason;

            public ThreadSnapshot(ProcessThread thread)
            {
                Update(thread);
            }

            public void Update(ProcessThread thread)
            {
                try
                {
                    // Id is assigned first, so even when a later property throws into the empty
                    // catch, the snapshot still carries the id RefreshThreads keys on, and the
                    // other fields keep their earlier values.
                    Id = thread.Id;
                    State = thread.ThreadState;
                    StartTime = thread.StartTime;
                    UserTime = thread.UserProcessorTime;
                    TotalTime = thread.TotalProcessorTime;
                    //
                    // Special case...
                    //
                    if (State == System.Diagnostics.ThreadState.Wait)
                    {
                        // ProcessThread.WaitReason throws unless the thread is waiting, which is
                        // why it is read only here and every other state records Unknown.
                        WaitReason = thread.WaitReason;
                    }
                    else
                    {
                        WaitReason = ThreadWaitReason.Unknown;
                    }
                }
                catch { }
            }
        }

        enum ThreadChangeKind
        {
            Added = 0,
            Updated,
            Removed
        };
        #endregion
    }

    ///------------------------------------------------------------------------------
    /// <summary> DebugLogAvailable event args</summary>
    ///------------------------------------------------------------------------------
    public class LogEventArgs : EventArgs
    {
        private Settings2 entry;
        public Settings2 GetEntry()
        {
            return entry;
        }
        internal LogEventArgs(Settings2 logObj)
        {
            entry = logObj;
            // A null entry is replaced with an empty Settings2, so GetEntry never returns null;
            // the constructor is internal, so only this assembly creates these arguments.
            if (entry == null)
                entry = new Settings2();
        }
    }

}
