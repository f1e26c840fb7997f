/*
 * String keys that name agent properties. Each constant's text equals its own identifier, so code
 * that reads or writes a value by key uses exactly the member name shown.
 */
namespace App.Core
{
    /// <summary>
    /// Constants for Agent.Save, Agent.Get, Agent.Update, and Agent.Delete
    /// </summary>
    public class AgentFieldNames
    {
        /// <summary>
        /// This is a separate constant with the same text as FieldDefinitionNames.CollectionID and
        /// FieldMapNames.CollectionID, so the one key names the collection in all three.
        /// </summary>
        public const string CollectionID = "CollectionID";
        /// <summary>
        /// Has the same text as FieldDefinitionNames.Name and FieldDefinitionNames.Description
        /// below it.
        /// </summary>
        public const string Name = "Name";
        public const string Description = "Description";
        public const string Settings = "Settings";
        public const string TemplateName = "TemplateName";
        public const string Domain = "Domain";
        public const string AgentBuilderVersion = "AgentBuilderVersion";
        public const string IeVersion = "IeVersion";
        public const string ProxyPool = "ProxyPool";
        public const string Geolocation = "Geolocation";
        public const string Status = "Status";
        public const string LastRunResult = "LastRunResult";
        public const string LastRunTime = "LastRunTime";
        public const string NextRunTime = "NextRunTime";
        public const string ErrorPostpone = "ErrorPostpone";
        public const string LimitWebPageCredits = "LimitWebPageCredits";
        public const string Config = "Config";
        public const string AgentGroup = "AgentGroup";
        public const string JobComputerName = "JobComputerName";
        public const string WebFileViewID = "WebFileViewID";
        public const string WebFileSettings = "WebFileSettings";
        public const string WebFileExtension = "WebFileExtension";
        public const string UseBetaHarvesting = "UseBetaHarvesting";
        public const string BrowserType = "BrowserType";
        public const string BrowserVersion = "BrowserVersion";
    }
}
