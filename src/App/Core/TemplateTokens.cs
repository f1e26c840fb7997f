namespace App.Core
{
    /// <summary>
    /// Placeholders that are replaced verbatim, percent signs included, within a default value.
    /// </summary>
    public class TemplateTokens
    {
        /// <summary>
        /// Replaced with the date of processing the field, in UTC.
        /// Only allowed when the field format is "Text".  Example:
        ///     <DefaultValue>%Now%</DefaultValue>
        /// </summary>
        /// <example>%Now%</example>
        public const string TokenNow = "%Now%";

        /// <summary>
        /// Replaced with the name of the user.  Only allowed when
        /// the field format is "Text".  Example:
        ///     <DefaultValue>%UserName%</DefaultValue>
        /// </summary>
        /// <example>%UserName%</example>
        public const string TokenUserName = "%UserName%";
    }
}
