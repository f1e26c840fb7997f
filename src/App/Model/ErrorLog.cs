using System;

namespace App.Model
{
    /// <summary>
    /// Where a log processor reports its own failures.
    /// </summary>
    public interface ErrorLog
    {
        void Write(string message);

        void Write(string message, Exception exception);
    }
}
