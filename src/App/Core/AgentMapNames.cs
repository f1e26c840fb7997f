namespace App.Core
{
    /// <summary>
    /// Constants describing how data extracted by an Agent
    /// maps to the fields of a collection.
    /// </summary>
    public class AgentMapNames
    {
        /// <summary>
        /// The AgentID (if any) of the job that created 
        /// the group.
        /// </summary>
        public const string AgentID = "AgentID";

        /// <summary>
        /// The name of the column from the Agent (if any) that created
        /// the group.
        /// </summary>
        public const string AgentFieldName = "AgentFieldName";

        /// <summary>
        /// The name of the field within the collection that uses the
        /// extracted data from the Agent.
        /// </summary>
        public const string CollectionFieldName = "CollectionFieldName";

        /// <summary>
        /// The description of the field within the collection that
        /// extracted data from the Agent.
        /// </summary>
        public const string CollectionFieldDescription = "CollectionFieldDescription";

        /// <summary>
        /// The format of the field within the collection that extracted 
        /// data from the Agent.
        /// </summary>
        public const string CollectionFieldFormat = "CollectionFieldFormat";

        /// <summary>
        /// The name of the collection used by the Agent (if any), otherwise
        /// the name of the collection.
        /// </summary>
        public const string CollectionCollectionName = "CollectionCollectionName";

        /// <summary>
        /// True if the destination is unique; otherwise, false.
        /// </summary>
        public const string IsDestinationUnique = "IsDestinationUnique";
    }
}
