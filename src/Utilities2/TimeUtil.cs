using System;
using System.Globalization;

namespace Utilities2
{
    public static class TimeUtil
    {
        private static readonly DateTime UnixEpoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        public static string FormatDate(DateTime c)
        {
            return c.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
        }

        public static long UnixTimeNow()
        {
            return (long)(DateTime.UtcNow - UnixEpoch).TotalSeconds;
        }

        public static long UnixMillisNow()
        {
            return (long)(DateTime.UtcNow - UnixEpoch).TotalMilliseconds;
        }

        /// <summary>
        /// Seconds since 1970-01-01 UTC, as local time.
        /// </summary>
        public static DateTime FromUnixSeconds(long c)
        {
            return UnixEpoch.AddSeconds(c).ToLocalTime();
        }

        /// <summary>
        /// The local time by the licence server's clock (the Date of its answer), or
        /// DateTime.MinValue when no answer with a date comes.
        /// </summary>
        public static DateTime GetTrustedNow()
        {
            string body;
            string date;
            DateTime now;
            if (Articles.LicenseManager.Ask("time", null, out body, out date)
                && DateTime.TryParse(date, CultureInfo.InvariantCulture, DateTimeStyles.None, out now))
            {
                return now;
            }
            return DateTime.MinValue;
        }
    }
}
