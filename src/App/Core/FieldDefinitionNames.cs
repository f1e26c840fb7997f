/*
 * String keys for the properties of a field definition. Each constant's text equals its
 * identifier, and no member computes or checks anything, so a key's text stays unchanged unless it
 * is edited here. Several keys have the same text as constants in other classes, and that text is
 * matched only when the two are equal.
 */
namespace App.Core
{
    /// <summary>
    /// Constants for the properties of a field definition.
    /// </summary>
    public class FieldDefinitionNames
    {
        /// <summary>
        /// FieldMapNames, FullTextFieldNames, PickListNames and SubCollectionNames each declare
        /// their own FieldID with this same text, so changing one leaves the others as they are.
        /// </summary>
        public const string FieldID = "FieldID";
        /// <summary>
        /// Has the same text as AgentFieldNames.CollectionID and FieldMapNames.CollectionID.
        /// </summary>
        public const string CollectionID = "CollectionID";
        public const string Name = "Name";
        public const string Description = "Description";
        public const string Format = "Format";
        public const string FormOrder = "FormOrder";
        public const string DefaultValue = "DefaultValue";
        public const string Category = "Category";
        public const string CustomAssembly = "CustomAssembly";
        public const string CustomMethod = "CustomMethod";
        public const string IsRequired = "IsRequired";
        public const string IsConfidential = "IsConfidential";
        public const string IsReadOnly = "IsReadOnly";
        public const string IsSystem = "IsSystem";
        public const string IsHidden = "IsHidden";
        /// <summary>
        /// FieldMapNames.IsUnique uses the same text, so one key string serves both the field
        /// definition and its mapping.
        /// </summary>
        public const string IsUnique = "IsUnique";
        public const string IsVertical = "IsVertical";
        public const string DateTimeFormat = "DateTimeFormat";
        public const string DateTimeTimeZone = "DateTimeTimeZone";
        public const string FileNameFormat = "FileNameFormat";
        public const string NumberShowCommas = "NumberShowCommas";
        public const string NumberDecimalPlaces = "NumberDecimalPlaces";
        public const string PercentDecimalPlaces = "PercentDecimalPlaces";
        public const string CheckboxFormat = "CheckboxFormat";
        public const string PickListFormat = "PickListFormat";
        public const string PickListScope = "PickListScope";
        public const string PickListOrder = "PickListOrder";
        public const string SectionType = "SectionType";
        /// <summary>
        /// SubCollectionCollectionID and the CollectionLink keys below hold the keys for properties
        /// that refer to other collections or fields by identifier, as their names read.
        /// </summary>
        public const string SubCollectionCollectionID = "SubCollectionCollectionID";
        public const string TextRows = "TextRows";
        public const string CollectionLinkCollectionID = "CollectionLinkCollectionID";
        public const string CollectionLinkFieldID = "CollectionLinkFieldID";
        public const string CollectionLinkFormat = "CollectionLinkFormat";
        public const string CollectionLinkAllowNew = "CollectionLinkAllowNew";
        public const string IsIndexed = "IsIndexed";
        public const string IsFullText = "IsFullText";
        public const string IsSearchableDefault = "IsSearchableDefault";
        public const string IsSearchableReturned = "IsSearchableReturned";
        public const string IsWatched = "IsWatched";
        public const string SynchronizeFrom = "SynchronizeFrom";
    }
}
