namespace App.Core
{
    /// <summary>
    /// Constants used for packages.
    /// </summary>
    public class PackageFieldNames
    {
        /// <summary>
        /// True if the file has been downloaded,
        /// false otherwise (attribute name).
        /// </summary>
        public const string Downloaded = "Downloaded";

        /// <summary>
        /// The hash of the file (attribute name).
        /// </summary>
        public const string Hash = "Hash";

        /// <summary>
        /// The name of the package (can be used with Update)
        /// </summary>
        public const string Package = "Package";

        /// <summary>
        /// The size of the file.
        /// </summary>
        public const string Size = "Size";

    }
}
