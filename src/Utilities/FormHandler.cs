/*
 * Callback that receives a Windows Forms Form.
 */
using System.Windows.Forms;

namespace Utilities
{
    public delegate void FormHandler(Form form);
}
