/*
 * Writes log messages to the console as timestamped lines, colors each line by level, and resets
 * the color after the write. Warn, Fault, Error and Critical also pass the formatted text to
 * Logger.Log: Warn at Warning level, the others at Error level, and Error also hands over its
 * exception. Every method formats its message through FormatMessage first, so a bad format string
 * still produces a line.
 */
using App.Model;
using System;

namespace Core
{
    /// <summary>
    /// Writes crawl messages to the standard output
    /// </summary>
    public class ConsoleLogger : CrawlState
    {
        public void Debug(string message, params object[] parameters)
        {
            // Debug and Trace produce identical gray output.
            Console.ForegroundColor = ConsoleColor.Gray;
            Console.WriteLine(App2.ResourceStrings.LogLineFormat(), DateTime.Now.ToString(App2.ResourceStrings.TimestampFormat()), FormatMessage(message, parameters));
            Console.ResetColor();
        }

        public void Info(string message, params object[] parameters)
        {
            Console.ForegroundColor = ConsoleColor.Green;
            Console.WriteLine(App2.ResourceStrings.LogLineFormat(), DateTime.Now.ToString(App2.ResourceStrings.TimestampFormat()), FormatMessage(message, parameters));
            Console.ResetColor();
        }

        public void Warn(string message, params object[] parameters)
        {
            Console.ForegroundColor = ConsoleColor.Yellow;
            string strLoweredMessage = FormatMessage(message, parameters);            
            // The message goes to Logger.Log before it is written to the console.
            Logger.Log(strLoweredMessage, Logger.LogLevel.Warning);
            Console.WriteLine(App2.ResourceStrings.LogLineFormat(), DateTime.Now.ToString(App2.ResourceStrings.TimestampFormat()), strLoweredMessage);
            Console.ResetColor();
        }

        public void Trace(string message, params object[] parameters)
        {
            Console.ForegroundColor = ConsoleColor.Gray;
            Console.WriteLine(App2.ResourceStrings.LogLineFormat(), DateTime.Now.ToString(App2.ResourceStrings.TimestampFormat()), FormatMessage(message, parameters));
            Console.ResetColor();
        }

        public void Fault(string message, params object[] parameters)
        {
            Console.ForegroundColor = ConsoleColor.Red;
            string strLoweredMessage = FormatMessage(message, parameters);
            Logger.Log(strLoweredMessage, Logger.LogLevel.Error);
            Console.WriteLine(App2.ResourceStrings.LogLineFormat(), DateTime.Now.ToString(App2.ResourceStrings.TimestampFormat()), strLoweredMessage);
            Console.ResetColor();
        }

        public void Error(Exception e, string message, params object[] parameters)
        {
            Console.ForegroundColor = ConsoleColor.Red;
            string strLoweredMessage = FormatMessage(message, parameters);
            Logger.Log(strLoweredMessage, Logger.LogLevel.Error, e);
            Console.WriteLine(App2.ResourceStrings.LogLineFormat(), DateTime.Now.ToString(App2.ResourceStrings.TimestampFormat()), strLoweredMessage);
            Console.ResetColor();
        }

        /// <summary>
        /// Critical is logged at the same Error level as Fault, and its body is identical to
        /// Fault's.
        /// </summary>
        public void Critical(string message, params object[] parameters)
        {
            Console.ForegroundColor = ConsoleColor.Red;
            string strLoweredMessage = FormatMessage(message, parameters);
            Logger.Log(strLoweredMessage, Logger.LogLevel.Error);
            Console.WriteLine(App2.ResourceStrings.LogLineFormat(), DateTime.Now.ToString(App2.ResourceStrings.TimestampFormat()), strLoweredMessage);
            Console.ResetColor();
        }

        /// <summary>
        /// Returns the text unchanged when there are no arguments, so braces in a plain message are
        /// never parsed. When string.Format throws, for example on "{1}" with one argument, the
        /// error is logged and the raw format string is returned instead of an exception reaching
        /// the caller.
        /// </summary>
        private static string FormatMessage(string format, object[] args)
        {
            if (args == null || args.Length == 0)
                return format;
            try
            {
                return string.Format(format, args);
            }
            catch (Exception ex)
            {
                Logger.Log(ex.Message + App2.ResourceStrings.FormatFailureSeparator() + format, Logger.LogLevel.Error, ex);
                return format;
            }
        }
    }
}
