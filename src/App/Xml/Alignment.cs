/*
 * Three alignment positions; Start is 0, so a default value aligns to the start.
 */
namespace App.Xml
{
    public enum Alignment
    {
        Start,
        Center,
        End
    }
}
