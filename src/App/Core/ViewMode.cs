/*
 * Five display modes with implicit values 0 (Details) to 4 (Content), set by declaration order.
 */
namespace App.Core
{
    public enum ViewMode
    {
        Details,
        List,
        Icons,
        Tiles,
        Content
    }
}
