namespace App.Model
{
    /// <summary>
    /// One event to log: the logger it came from, its level and the stack trace it carries, if
    /// any.
    /// </summary>
    public class Request2
    {
        private readonly string loggerName;

        private readonly ViewState level;

        private readonly string stackTrace;

        public Request2(string loggerName, ViewState level, string stackTrace)
        {
            this.loggerName = loggerName;
            this.level = level;
            this.stackTrace = stackTrace;
        }

        public string GetLoggerName()
        {
            return loggerName;
        }

        public ViewState GetLevel()
        {
            return level;
        }

        public string GetStackTrace()
        {
            return stackTrace;
        }
    }
}
