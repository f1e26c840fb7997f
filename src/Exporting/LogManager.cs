using System;

namespace Exporting
{
    /// <summary>
    /// Hands out the log4net logs behind App.Model.Logger.
    /// </summary>
    public static class LogManager
    {
        private const string DefaultName = "Default";

        /// <summary>
        /// The log named after the type; with no type, the default log.
        /// </summary>
        public static Parsing.ILog GetLogger(Type type)
        {
            return new Log(log4net.LogManager.GetLogger(typeof(LogManager).Assembly, type == null ? DefaultName : type.FullName));
        }

        private class Log : Parsing.ILog
        {
            private readonly log4net.ILog log;

            public Log(log4net.ILog log)
            {
                this.log = log;
            }

            public void Debug(object message, Exception exception)
            {
                log.Debug(message, exception);
            }

            public void Info(object message, Exception exception)
            {
                log.Info(message, exception);
            }

            public void Warn(object message, Exception exception)
            {
                log.Warn(message, exception);
            }

            public void Error(object message, Exception exception)
            {
                log.Error(message, exception);
            }

            public void Fatal(object message, Exception exception)
            {
                log.Fatal(message, exception);
            }
        }
    }
}
