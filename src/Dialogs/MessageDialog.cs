using System.Windows.Forms;

namespace Dialogs
{
    /// <summary>
    /// The message box the views and the crash handlers show: the text, then the detail and the
    /// footer when they are set, with an OK button (and Cancel when okOnly is false).
    /// </summary>
    public static class MessageDialog
    {
        public static DialogResult ShowMessage(IWin32Window owner, string text, string caption, string detail, bool okOnly, string footer)
        {
            if (!string.IsNullOrEmpty(detail))
            {
                text += "\n" + detail;
            }
            if (!string.IsNullOrEmpty(footer))
            {
                text += "\n" + footer;
            }
            return MessageBox.Show(owner, text, caption, okOnly ? MessageBoxButtons.OK : MessageBoxButtons.OKCancel);
        }
    }
}
