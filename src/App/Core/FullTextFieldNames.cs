namespace App.Core
{
    /// <summary>
    /// Constants to be used with FieldFullText methods.
    /// </summary>
    public class FullTextFieldNames
    {
        /// <summary>
        /// The sequential identifier of the record in the database.
        /// </summary>
        public const string FieldFullTextID = "FieldFullTextID";

        /// <summary>
        /// The FieldID used for developer settings storage,
        /// as well as Constants.Mappings.FieldID.
        /// </summary>
        public const string FieldID = "FieldID";

        /// <summary>
        /// The FieldID for all files and fields
        /// to include in the full text index.
        /// </summary>
        public const string IncludedFieldID = "IncludedFieldID";
    }
}
