/*
 * Provides a form base that OR-s the system-menu and minimize-box window style bits, plus the
 * double-click class bit, into its creation parameters. Its layout setup removes the drawn border
 * and turns on double buffering.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using Theme;

namespace App.Layouts
{
    public class BorderlessForm : Theme.IconBaseForm
    {
        private const int GroupStyle = 131072;

        private const int SystemMenuStyle = 524288;

        private const int MinimizeBoxStyle = 131072;

        private const int DoubleClickClassStyle = 8;

        private bool IsStyleSupported()
        {
            return this.IsWinXpOrLater();
        }

        private bool IsWinXpOrLater()
        {
            var osInfo = Environment.OSVersion;
            // True only on the NT platform at version 5.1 or higher. For example, 6.1 compares
            // above 5.1 and returns true, while any non-NT platform returns false whatever its
            // version.
            var num = osInfo.Platform == PlatformID.Win32NT && osInfo.Version.CompareTo(new Version(5, 1, 0, 0)) >= 0;
            return num;
        }

        /// <summary>
        ///     Tạo Style cho Form
        /// </summary>
        protected override CreateParams CreateParams
        {
            get
            {
                // Starts from the base parameters so the bits Form sets stay; the |= lines only
                // add bits and never clear any.
                var cp = base.CreateParams;
                cp.Style |= SystemMenuStyle;
                cp.Style |= MinimizeBoxStyle;
                cp.ClassStyle |= DoubleClickClassStyle;
                return cp;
            }
        }

        // General methods

        private void InitializeComponent()
        {
            SuspendLayout();
            ClientSize = new Size(284, 262);
            DoubleBuffered = true;
            FormBorderStyle = FormBorderStyle.None;
            Name = App2.ResourceStrings.aoll();
            ResumeLayout(false);
        }
    }
}
