using System.Windows.Forms;

namespace Dialogs
{
    /// <summary>
    /// The message box the views and the crash handlers show: the text under the caption, with an
    /// OK button (and Cancel when okOnly is false). Every caller passes the same hidden text as
    /// detail and footer; it is not shown.
    /// </summary>
    public static class MessageDialog
    {
        public static DialogResult ShowMessage(IWin32Window owner, string text, string caption, string detail, bool okOnly, string footer)
        {
            return MessageBox.Show(owner, text, caption, okOnly ? MessageBoxButtons.OK : MessageBoxButtons.OKCancel);
        }
    }
}
