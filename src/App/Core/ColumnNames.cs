namespace App.Core
{
    /// <summary>
    /// Element names for column schema details; the values must match the service spelling.
    /// </summary>
    public class ColumnNames
    {
        /// <summary>
        /// The data type of the field.
        /// </summary>
        public const string ColumnType = "ColumnType";

        /// <summary>
        /// The maximum size in bytes of the field.
        /// </summary>
        public const string ColumnMaxLength = "ColumnMaxLength";

        /// <summary>
        /// True if nulls are allowed.
        /// </summary>
        public const string ColumnIsNullable = "ColumnIsNullable";

        /// <summary>
        /// The default value.
        /// </summary>
        public const string ColumnDefault = "ColumnDefault";
    }
}
