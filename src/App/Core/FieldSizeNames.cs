using System;

namespace App.Core
{
    /// <summary>
    /// Constants describing the size of a field.
    /// </summary>
    public class FieldSizeNames
    {
        /// <summary>
        /// Byte size of field type (read only property).
        /// </summary>
        public const string FieldSize = "FieldSize";
    }
}
