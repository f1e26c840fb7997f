/*
 * Two visibility states; Hidden is 0, so a default value is hidden.
 */
namespace App.Xml
{
    public enum VisibilityMode
    {
        Hidden,
        Visible
    }
}
