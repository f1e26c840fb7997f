/*
 * Builds the same timestamped lines as the console logger, but hands each one, with a level, to
 * the Sink delegate instead of printing it. Warn, Fault, Error and Critical also send the
 * formatted message to Logger.Log. The level given to Sink does not always match the one logged:
 * Fault, Error and Critical are logged at Error level but relayed as Information.
 */
using App.Model;
using System;

namespace Core
{
    /// <summary>
    /// Relays core messages out to a custom location (sends it to a Action function)
    /// </summary>
    public class CrawlLogger : CrawlState
    {
        /// <summary>
        /// Public field. When it is null, Relay drops messages, but the Logger.Log calls in Warn,
        /// Fault, Error and Critical still happen.
        /// </summary>
        public Action<Logger.LogLevel, string> Sink;

        /// <summary>
        /// Serializes calls into Sink, so one logger instance never runs its sink on two threads at
        /// once.
        /// </summary>
        private object sinkLock = new object();

        private void Relay(Logger.LogLevel pVerbose, string message)
        {
            if (Sink != null)
            {
                lock (sinkLock)
                {
                    Sink(pVerbose, message);
                }
            }
        }

        public void Debug(string message, params object[] parameters)
        {
            Relay(Logger.LogLevel.Debug, string.Format(App2.ResourceStrings.LogLineFormat(), DateTime.Now.ToString(App2.ResourceStrings.TimestampFormat()), FormatMessage(message, parameters)));
        }

        public void Info(string message, params object[] parameters)
        {
            Relay(Logger.LogLevel.Information, string.Format(App2.ResourceStrings.LogLineFormat(), DateTime.Now.ToString(App2.ResourceStrings.TimestampFormat()), FormatMessage(message, parameters)));
        }

        /// <summary>
        /// Relayed at Information level, identical to Info.
        /// </summary>
        public void Success(string message, params object[] parameters)
        {
            Relay(Logger.LogLevel.Information, string.Format(App2.ResourceStrings.LogLineFormat(), DateTime.Now.ToString(App2.ResourceStrings.TimestampFormat()), FormatMessage(message, parameters)));
        }

        public void Warn(string message, params object[] parameters)
        {
            string strLoweredMessage = FormatMessage(message, parameters);
            Logger.Log(strLoweredMessage, Logger.LogLevel.Warning);
            Relay(Logger.LogLevel.Warning, string.Format(App2.ResourceStrings.LogLineFormat(), DateTime.Now.ToString(App2.ResourceStrings.TimestampFormat()), strLoweredMessage));
        }

        public void Trace(string message, params object[] parameters)
        {
            // Trace is relayed at Debug level, the same as Debug.
            Relay(Logger.LogLevel.Debug, string.Format(App2.ResourceStrings.LogLineFormat(), DateTime.Now.ToString(App2.ResourceStrings.TimestampFormat()), FormatMessage(message, parameters)));
        }

        public void Fault(string message, params object[] parameters)
        {
            string strLoweredMessage = FormatMessage(message, parameters);
            Logger.Log(strLoweredMessage, Logger.LogLevel.Error);
            Relay(Logger.LogLevel.Information, string.Format(App2.ResourceStrings.LogLineFormat(), DateTime.Now.ToString(App2.ResourceStrings.TimestampFormat()), strLoweredMessage));
        }

        public void Error(Exception e, string message, params object[] parameters)
        {
            string strLoweredMessage = FormatMessage(message, parameters);
            Logger.Log(strLoweredMessage, Logger.LogLevel.Error, e);
            Relay(Logger.LogLevel.Information, string.Format(App2.ResourceStrings.LogLineFormat(), DateTime.Now.ToString(App2.ResourceStrings.TimestampFormat()), strLoweredMessage));
        }

        public void Critical(string message, params object[] parameters)
        {
            string strLoweredMessage = FormatMessage(message, parameters);
            Logger.Log(strLoweredMessage, Logger.LogLevel.Error);
            Relay(Logger.LogLevel.Information, string.Format(App2.ResourceStrings.LogLineFormat(), DateTime.Now.ToString(App2.ResourceStrings.TimestampFormat()), strLoweredMessage));
        }

        /// <summary>
        /// Same rules as in ConsoleLogger: with no arguments the format is returned as is, and a
        /// format failure is logged and the raw format returned.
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
