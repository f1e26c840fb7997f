namespace App.Core
{
    /// <summary>
    /// Constants for the options of a pick list field.
    /// </summary>
    public class PickListNames
    {
        /// <summary>
        /// The sequential identifier of the pick list option.
        /// </summary>
        public const string FieldPickListID = "FieldPickListID";

        /// <summary>
        /// The sequential identifier of the field.
        /// </summary>
        public const string FieldID = "FieldID";

        /// <summary>
        /// The value of the option as displayed to the user. (language indepdendant).
        /// </summary>
        public const string Value = "Value";

        /// <summary>
        /// The order in which the value appears within the list (integer).
        /// If two values are assigned the same sort order, the value is 
        /// sorted alphabetically.  The interval between sort orders can be 
        /// arbitrarily long, so you can insert lines within a list later 
        /// without having to rewrite the entire list again.
        /// </summary>
        public const string ListOrder = "ListOrder";
    }
}
