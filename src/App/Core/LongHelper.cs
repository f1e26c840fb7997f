using System;

using System.Runtime;

namespace App.Core
{
    public class LongHelper
    {
        /// <summary>
        /// Converts a XmlElement to the expected value of
        /// a BIGINT as an Int64.
        /// </summary>
        public static Int64 ParseLong(object old)
        {
            // Null or unparsable input yields 0, so 0 cannot be told apart from a failed parse.
            Int64 result = 0;

            if (old == null)
            {
                return result;
            }

            // On failure TryParse sets result back to 0, so the initial value is not kept.
            Int64.TryParse(old.ToString(), out result);
            return result;
        }

        /// <summary>
        /// Converts an Int64 back to a string.
        /// </summary>
        public static string FormatLong(Int64 old)
        {
            string result = old.ToString(App2.ResourceStrings.aldj());
            return result;
        }

        public static bool IsPositive(Int64 old)
        {
            try
            {
                // Comparing two longs cannot throw, so the catch branch is never reached.
                return (old > 0);
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Compares two values for equality.
        /// </summary>
        /// <param name="old">The first value.</param>
        /// <param name="other">The second value.</param>
        /// <returns>True if the values match.</returns>
        public static bool AreEqual(Int64 old, Int64 other)
        {
            bool result = (old == other);
            return result;
        }
    }
}
