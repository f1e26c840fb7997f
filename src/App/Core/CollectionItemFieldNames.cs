namespace App.Core
{
    /// <summary>
    /// Constants for CollectionItem.Save, CollectionItem.Get, CollectionItem.Update, CollectionItem.Delete
    /// </summary>
    public class CollectionItemFieldNames
    {
        /// <summary>
        /// This value is an element name on the wire and must match the service exactly.
        /// </summary>
        public const string CollectionItemID = "CollectionItemID";
    }
}
