/*
 * Three taskbar edges; Left is 0 and is the default, then Top 1 and Right 2.
 */
namespace App.Xml
{
    public enum TaskBarEdge
    {
        Left,
        Top,
        Right
    }
}
