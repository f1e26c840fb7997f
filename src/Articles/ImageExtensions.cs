/*
 * Helpers for WinForms code: running a delegate on a control's UI thread and giving a themed grid
 * a fixed look.
 */
using System.Windows.Forms;
using App.Designers;

namespace Articles
{
    internal static class ImageExtensions
    {
        public static void InvokeSafely(this Control c, MethodInvoker m)
        {
            if (c.InvokeRequired)
            {
                // Invoke blocks the caller until the delegate has run on the control's thread.
                c.Invoke(m);
            }
            else
            {
                m.Invoke();
            }
        }

        public static void ConfigureGrid(this ThemedDataGrid c)
        {
            c.AllowUserToAddRows    = false;
            c.AllowUserToResizeRows = false;

            // Each style is read, changed and assigned back so the grid takes the new selection
            // colours.
            var m = c.DefaultCellStyle;

            m.SelectionBackColor = System.Drawing.SystemColors.ControlLight;
            // Selected rows get dark gray text on the light control colour.
            m.SelectionForeColor = System.Drawing.Color.FromArgb(0x33, 0x33, 0x33);

            c.DefaultCellStyle = m;

            var p = c.AlternatingRowsDefaultCellStyle;

            p.SelectionBackColor = System.Drawing.SystemColors.ControlLight;
            p.SelectionForeColor = System.Drawing.Color.FromArgb(0x33, 0x33, 0x33);

            c.AlternatingRowsDefaultCellStyle = p;

            c.RowHeadersVisible           = false;
            c.RowHeadersWidthSizeMode     = DataGridViewRowHeadersWidthSizeMode.DisableResizing;
            c.SelectionMode               = DataGridViewSelectionMode.FullRowSelect;
        }
    }
}
