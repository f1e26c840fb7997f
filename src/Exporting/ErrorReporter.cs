using System;
using System.Diagnostics;

namespace Exporting
{
    /// <summary>
    /// Reports the logging code's own problems: errors and warnings on the standard error
    /// stream, debug notes to the debug listeners.
    /// </summary>
    public static class ErrorReporter
    {
        public static void ReportError(string message)
        {
            ReportError(message, null);
        }

        public static void ReportError(string message, Exception exception)
        {
            Write("ERROR ", message, exception);
        }

        public static void ReportWarning(string message)
        {
            ReportWarning(message, null);
        }

        public static void ReportWarning(string message, Exception exception)
        {
            Write("WARN ", message, exception);
        }

        public static void ReportDebug(string message)
        {
            Debug.WriteLine(message);
        }

        public static void aeug(string message)
        {
            ReportWarning(message);
        }

        public static void aeuh(string message, Exception exception)
        {
            ReportError(message, exception);
        }

        private static void Write(string prefix, string message, Exception exception)
        {
            Console.Error.WriteLine(prefix + message);
            if (exception != null)
            {
                Console.Error.WriteLine(exception.ToString());
            }
        }
    }
}
