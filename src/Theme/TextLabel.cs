using System.Windows.Forms;

namespace Theme
{
    /// <summary>
    /// The plain label the themed buttons and headers put their titles in.
    /// </summary>
    public class TextLabel : Label
    {
    }
}
