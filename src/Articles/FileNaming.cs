using System;

namespace Articles
{
    /// <summary>
    /// The tokens of the export file-name format (Settings.FilenameFormate) and the formatting
    /// itself. Each token is one of the static fields below; PlaceholderMenu lists them.
    /// </summary>
    public sealed class FileNaming
    {
        public static readonly FileNaming Title = new FileNaming("{title}");

        public static readonly FileNaming Account = new FileNaming("{account}");

        public static readonly FileNaming Date = new FileNaming("{date}");

        private readonly string token;

        private FileNaming(string token)
        {
            this.token = token;
        }

        public override string ToString()
        {
            return token;
        }

        /// <summary>
        /// Replaces the tokens in format. Title and account lose the characters a file name can't
        /// hold; the format's own text is kept, so a separator in it makes a sub-folder.
        /// </summary>
        public static string Format(string format, string title, string account, DateTime date)
        {
            return format.Replace(Title.token, TextUtilities.SanitizeFileName(title))
                .Replace(Account.token, TextUtilities.SanitizeFileName(account))
                .Replace(Date.token, date.ToString("yyyy-MM-dd"));
        }
    }
}
