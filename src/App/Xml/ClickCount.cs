/*
 * Click counts where None is 0, so Single, Double and Triple equal 1, 2 and 3; Invalid is -1.
 */
namespace App.Xml
{
    public enum ClickCount
    {
        Invalid = -1,
        None,
        Single,
        Double,
        Triple
    }
}
