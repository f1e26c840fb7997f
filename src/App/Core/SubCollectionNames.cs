namespace App.Core
{
    /// <summary>
    /// Element names describing how a sub-collection links rows to its main collection.
    /// </summary>
    public class SubCollectionNames
    {
        /// <summary>
        /// The sequential identifier of the sub-collection.
        /// </summary>
        public const string FieldSubCollectionID = "FieldSubCollectionID";

        /// <summary>
        /// The sequential identifier of the field within a 
        /// collection that signifies the sub collection.
        /// </summary>
        public const string FieldID = "FieldID";

        /// <summary>
        /// The sequential identifier of the field within the 
        /// main collection used to match a unique row
        /// to the sub collection.
        /// </summary>
        public const string MainCollectionMatchFieldID = "MainCollectionMatchFieldID";

        /// <summary>
        /// The sequential identifier of the field within the 
        /// sub collection used to match a unique row to the 
        /// main collection.
        /// </summary>
        public const string SubCollectionMatchFieldID = "SubCollectionMatchFieldID";
    }
}
