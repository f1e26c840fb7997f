/*
 * Pauses and resumes painting of a control by sending the Windows WM_SETREDRAW message (11)
 * through SendMessage.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace Theme {
	public class ControlRedrawHelper {
		private const int WmSetRedraw = 11;
		[DllImport("user32.dll", EntryPoint = "SendMessage")]
		public static extern int SendMessage(IntPtr p0, int p1, bool p2, int p3);
		static public void SuspendRedraw(Control c) {
			ControlRedrawHelper.SendMessage(c.Handle, 11, false, 0);
		}
		/// <summary>
		/// Refresh repaints whatever was skipped while redraw was off.
		/// </summary>
		static public void ResumeRedraw(Control c) {
			ControlRedrawHelper.SendMessage(c.Handle, 11, true, 0);
			c.Refresh();
		}
	}
}
