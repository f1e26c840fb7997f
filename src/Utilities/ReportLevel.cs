/*
 * Seven levels with implicit values 0 (Off) to 6 (TabSeparated), in declaration order.
 */
namespace Utilities
{
    public enum ReportLevel
    {
        Off,
        Low,
        Medium,
        High,
        Verbose,
        Debug,
        TabSeparated
    }
}
