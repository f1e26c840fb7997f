namespace App.Core
{
    /// <summary>
    /// Constants to be used in FieldMap.Save, FieldMap.Get,
    /// FieldMap.Update, and FieldMap.Delete
    /// </summary>
    public class FieldMapNames
    {
        /// <summary>
        /// The sequential identifier of the field mapping.
        /// </summary>
        public const string FieldMapID = "FieldMapID";

        /// <summary>
        /// The sequential identifier of the Collection
        /// this mapping is used for.
        /// </summary>
        public const string CollectionID = "CollectionID";

        /// <summary>
        /// The sequential identifier of the field
        /// within the Collection the mapping refers to.
        /// </summary>
        public const string FieldID = "FieldID";

        /// <summary>
        /// True if the destination should be updated if this field
        /// is unique and matches an existing record.
        /// </summary>
        public const string IsUnique = "IsUnique";

        /// <summary>
        /// The type of data to be saved.  This is of type FieldSource.
        /// </summary>
        public const string SourceType = "SourceType";

        /// <summary>
        /// (SourceType: Collection) Contains the CollectionID 
        /// for which to pull data.
        /// </summary>
        public const string CollectionCollectionID = "CollectionCollectionID";

        /// <summary>
        /// (SourceType: Collection) Contains the FieldID within
        /// a Collection for which to pull data.
        /// </summary>
        public const string CollectionFieldID = "CollectionFieldID";

        /// <summary>
        /// (SourceType: Feed) Contains the default value to be used
        /// when the item generating the feed does not contain a value
        /// for the field.
        /// </summary>
        public const string FeedDefaultValue = "FeedDefaultValue";

        /// <summary>
        /// (SourceType: Feed) The XPath that specifies the element that
        /// contains the primary data to be feeded (index zero).
        /// Example: /%XmlRoot/%XmlItemNode/%XmlIndexNode[0]/title
        /// </summary>
        public const string FeedElement = "FeedElement";

        /// <summary>
        /// (SourceType: File) The local name of the file containing
        /// the data to be imported.  Will be prefixed with the local
        /// folder location for original source.
        /// </summary>
        public const string FileName = "FileName";

        /// <summary>
        /// (SourceType: File) The index column, zero based,
        /// containing the data to be imported.
        /// </summary>
        public const string FileColumn = "FileColumn";
    }
}
