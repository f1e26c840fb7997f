/*
 * Five export formats with implicit values 0 to 4; an unset field defaults to Text.
 */
namespace App.Core
{
    public enum ExportFormat
    {
        Text,
        Csv,
        Json,
        Xml,
        Binary
    }
}
