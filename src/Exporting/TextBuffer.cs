using System;
using System.IO;
using System.Text;

namespace Exporting
{
    /// <summary>
    /// A string writer emptied and reused for each piece of text.
    /// </summary>
    public class TextBuffer : StringWriter
    {
        public TextBuffer(IFormatProvider formatProvider)
            : base(formatProvider)
        {
        }

        /// <summary>
        /// Empties the buffer; one grown past maxCapacity shrinks back to defaultSize.
        /// </summary>
        public void Reset(int maxCapacity, int defaultSize)
        {
            StringBuilder builder = GetStringBuilder();
            builder.Length = 0;
            if (builder.Capacity > maxCapacity)
            {
                builder.Capacity = defaultSize;
            }
        }
    }
}
