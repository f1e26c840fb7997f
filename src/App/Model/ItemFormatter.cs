using System.IO;

namespace App.Model
{
    /// <summary>
    /// Writes an event as text. When IncludesStackTrace is true the writer appends the event's
    /// stack trace after the formatted text.
    /// </summary>
    public interface ItemFormatter
    {
        bool IncludesStackTrace();

        void Format(TextWriter writer, Request2 item);
    }
}
