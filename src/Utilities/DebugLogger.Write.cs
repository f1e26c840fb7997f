using System;
using System.Diagnostics;

namespace Utilities
{
    public partial class DebugLogger
    {
        /// <summary>
        /// Formats the message and writes it, with the standard entry fields, to the log file when
        /// logging is enabled and the group passes the group filter (an empty filter passes all).
        /// </summary>
        [Conditional("DebugHelper")]
        public static void wyp(string group, string format, params object[] args)
        {
            if (!Enabled)
                return;
            if (groupFilter.Count > 0 && (group == null || !groupFilter.ContainsKey(group.ToLower().Trim())))
                return;

            WriteLine(FormatEntry(string.Format(format, args)));
        }

        private static void LogThreadChange(ThreadChangeKind kind, DebugLogger.ThreadSnapshot tInfo)
        {
            WriteLine(FormatEntry(string.Join(" ", kind, tInfo.Id, tInfo.State, tInfo.StartTime,
                                              tInfo.UserTime, tInfo.TotalTime, tInfo.WaitReason)));
        }

        private static void WriteLine(string logLine)
        {
            try
            {
                logMutex.WaitOne();
                try
                {
                    lock (syncRoot)
                    {
                        WriteToLogFile(logLine);
                    }
                }
                finally
                {
                    logMutex.ReleaseMutex();
                }
            }
            catch { }
        }
    }
}
