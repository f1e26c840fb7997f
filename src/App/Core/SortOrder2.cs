/*
 * Two sort directions; Ascending is 0, so a default value means ascending.
 */
namespace App.Core
{
    public enum SortOrder2
    {
        Ascending,
        Descending
    }
}
