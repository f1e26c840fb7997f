using System.IO;
using Utilities2;

namespace Articles
{
    public static class TimeService
    {
        /// <summary>
        /// The date the program's assembly was built (its file's last write).
        /// </summary>
        public static string GetBuildDate()
        {
            return TimeUtil.FormatDate(File.GetLastWriteTime(typeof(TimeService).Assembly.Location));
        }
    }
}
