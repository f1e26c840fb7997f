/*
 * App-bar states stored as uint with implicit values 0 (Off) to 3 (Hidden), in declaration order.
 */
namespace App.Xml
{
    public enum AppBarState : uint
    {
        Off,
        On,
        Auto,
        Hidden
    }
}
