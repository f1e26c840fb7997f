/*
 * A form base that changes its window creation parameters. It always adds the system-menu style,
 * and on Windows NT version 5.1 or later it also adds the drop-shadow class style.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;

namespace Theme {
	public class ShadowForm : Form {
		#region Constants
		const int CsDropShadow = 0x00020000;
		const int WsSysMenu = 0x00080000;
		#endregion

		#region Properties
		private bool IsDropShadowEnabled() {
			return IsWindowsXpOrLater();
		}
		private bool IsWindowsXpOrLater() {
			OperatingSystem os = Environment.OSVersion;
			// True for version 5.1 and every later version; the comparison is negated so that an
			// equal version counts.
			return (os.Platform == PlatformID.Win32NT &&
					!(os.Version.CompareTo(new Version(5, 1, 0, 0)) < 0));
		}
		#endregion

		#region Form
		/// <summary>
		/// WinForms reads this when the window handle is created, so these styles apply from
		/// creation.
		/// </summary>
		protected override CreateParams CreateParams {
			get {
				CreateParams cp = base.CreateParams;
				if (IsDropShadowEnabled()) {
					cp.ClassStyle |= CsDropShadow;
				}
				cp.Style |= WsSysMenu;
				return cp;
			}
		}
		#endregion

		public ShadowForm() {
			InitializeComponent();
		}
		protected override void OnLoad(EventArgs e) {
			base.OnLoad(e);
		}
		protected override void Dispose(bool disposing) {
			if (disposing && (components != null)) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}
		private IContainer components = null;
		private void InitializeComponent() {
			System.ComponentModel.ComponentResourceManager resources = new
				System.ComponentModel.ComponentResourceManager(
				typeof(ShadowForm));
			this.SuspendLayout();
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.ClientSize = new System.Drawing.Size(292, 273);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject(
				App2.ResourceStrings.aftb())));
			this.Name = App2.ResourceStrings.ajmu();
			this.Text = App2.ResourceStrings.ajmv();
			this.ResumeLayout(false);
		}
	}
}
