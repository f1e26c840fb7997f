using System;
using System.Collections.Generic;

using System.Reflection;

using Utilities;

namespace App.Core
{
    /// <summary>
    /// Provides column names used when displaying information about the
    /// internal system fields of a collection.
    /// </summary>
    public class SystemFieldNames
    {
        /// <summary>
        /// Category that should be applied to all fields.
        /// </summary>
        public const string SystemDetails = "System Details";

        /// <summary>
        /// The sequential identifier of an item.
        /// </summary>
        public const string ItemID = "ItemID";

        /// <summary>
        /// The UTC date/time when the 
        /// item was created.
        /// </summary>
        public const string Created = "Created";

        /// <summary>
        /// The username of the of
        /// the creator.
        /// </summary>
        public const string CreatedBy = "CreatedBy";

        /// <summary>
        /// The UTC date/time when the 
        /// item was last modified.
        /// </summary>
        public const string Modified = "Modified";

        /// <summary>
        /// The username of the of
        /// the last modifier.
        /// </summary>
        public const string ModifiedBy = "ModifiedBy";

        /// <summary>
        /// The UTC date/time when the 
        /// item was marked as deleted.
        /// </summary>
        public const string Deleted = "Deleted";

        /// <summary>
        /// The username of who
        /// marked the item as
        /// deleted.
        /// </summary>
        public const string DeletedBy = "DeletedBy";

        /// <summary>
        /// The UTC date/time when the 
        /// item was last refreshed.
        /// </summary>
        public const string Refreshed = "Refreshed";

        /// <summary>
        /// The username of the of
        /// the last refresher.
        /// </summary>
        public const string RefreshedBy = "RefreshedBy";

        /// <summary>
        /// The globally unique identifier
        /// of the item.
        /// </summary>
        public const string Guid = "Guid";

        /// <summary>
        /// The name of the computer that saved the item,
        /// or if a manual save, computer name of the
        /// server.
        /// </summary>
        public const string ComputerName = "ComputerName";

        /// <summary>
        /// Returns a list of all system field names.
        /// </summary>
        public static List<string> GetFieldValues(bool toLower)
        {
            // Collects every public static field through reflection, so a constant added to this
            // class automatically joins the system field list.
            List<string> result = new List<string>();

            // SystemDetails is a public constant too, so its value "System Details" is included
            // along with the real field names.
            FieldInfo[] properties = typeof(SystemFieldNames).GetFields();
            foreach (FieldInfo property in properties)
            {
                object value = property.GetValue(null);
                // The cast assumes every public field is a string; adding a non-string public
                // field throws here.
                string cleanValue = (string) value;
                // The lowercasing is culture-sensitive.
                cleanValue = (toLower ? cleanValue.ToLower() : cleanValue);
                result.Add(cleanValue);
            }

            return result;
        }

        /// <summary>
        /// Returns a lookup table of all system field names.
        /// </summary>
        public static Utilities.UniqueSet<string> GetFieldValueList(bool toLower)
        {
            // Duplicates collapse here, since the result is a set.
            UniqueSet<string> result = new UniqueSet<string>(Array.Empty<string>());

            List<string> properties = GetFieldValues(toLower);
            foreach(string property in properties)
            {
                result.Add(property);
            }

            return result;
        }
    }
}
