using System;
using App.Model;
using Exporting;

namespace App.Components
{
    /// <summary>
    /// An error log that reports each message under its owner's name.
    /// </summary>
    public class NamedTrace : ErrorLog
    {
        private readonly string name;

        public NamedTrace(string name)
        {
            this.name = name;
        }

        public void Write(string message)
        {
            ErrorReporter.ReportError("[" + name + "] " + message);
        }

        public void Write(string message, Exception exception)
        {
            ErrorReporter.ReportError("[" + name + "] " + message, exception);
        }
    }
}
