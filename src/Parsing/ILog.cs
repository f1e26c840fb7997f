using System;

namespace Parsing
{
    /// <summary>
    /// A named log, as Exporting.LogManager hands it out.
    /// </summary>
    public interface ILog
    {
        void Debug(object message, Exception exception);

        void Info(object message, Exception exception);

        void Warn(object message, Exception exception);

        void Error(object message, Exception exception);

        void Fatal(object message, Exception exception);
    }
}
