namespace App.Core
{
    /// <summary>
    /// Element names for web-view records.
    /// </summary>
    public class CollectionRecordNames
    {
        /// <summary>
        /// WebFileViewLog.Save, WebFileViewLog.Get: (Optional) WebFileViews are assigned to
        /// Collections in order to easily filter unwanted data.
        /// </summary>
        public const string CollectionID = "CollectionID";

        /// <summary>
        /// View type, such as "Item" (value will always be "Item" in this implementation).
        /// </summary>
        public const string Item = "Item";

        /// <summary>
        /// Title of the article.
        /// </summary>
        public const string Subject = "Subject";

        /// <summary>
        /// Content of the portion of the page the user selected,
        /// or the entire article, if the user selected all contents.
        /// </summary>
        public const string Note = "Note";
    }
}
