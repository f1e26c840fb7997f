/*
 * A header control with a title label beside a 48-pixel icon, get and set methods for both, and a
 * 2-pixel divider docked along its bottom edge.
 */
using System.Windows.Forms;
using System.ComponentModel;

namespace Theme {
	public class HeaderBanner : UserControl {
		public string GetTitleText() {
			return titleLabel.Text;
		}
		public void SetTitleText(string text) {
			titleLabel.Text = text;
		}
		public System.Drawing.Image GetIcon() {
			return iconPictureBox.Image;
		}
		public void SetIcon(System.Drawing.Image image) {
			iconPictureBox.Image = image;
		}
		public HeaderBanner() {
			InitializeComponent();
		}
		#region Components
		protected override void Dispose(bool disposing) {
			if (disposing && (components != null)) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}
		private IContainer components = null;
		private System.Windows.Forms.Label titleLabel;
		private System.Windows.Forms.PictureBox iconPictureBox;
		/// <summary>
		/// The panel holds a sunken-border label that draws the divider line.
		/// </summary>
		private System.Windows.Forms.Panel separatorPanel;
		private System.Windows.Forms.Label separatorLabel;
		private void InitializeComponent() {
			this.titleLabel = new System.Windows.Forms.Label();
			this.iconPictureBox = new System.Windows.Forms.PictureBox();
			this.separatorPanel = new System.Windows.Forms.Panel();
			this.separatorLabel = new System.Windows.Forms.Label();
			((System.ComponentModel.ISupportInitialize)(this.iconPictureBox)).BeginInit();
			this.separatorPanel.SuspendLayout();
			this.SuspendLayout();
			this.titleLabel.Anchor
				= ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.titleLabel.Location = new System.Drawing.Point(57, 3);
			this.titleLabel.Name = App2.ResourceStrings.ajmz();
			this.titleLabel.Size = new System.Drawing.Size(357, 48);
			this.titleLabel.TabIndex = 5;
			this.titleLabel.Text = App2.ResourceStrings.ajna();
			this.titleLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.iconPictureBox.Location = new System.Drawing.Point(3, 3);
			this.iconPictureBox.Name = App2.ResourceStrings.ajnb();
			this.iconPictureBox.Size = new System.Drawing.Size(48, 48);
			this.iconPictureBox.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
			this.iconPictureBox.TabIndex = 4;
			this.iconPictureBox.TabStop = false;
			this.separatorPanel.Controls.Add(this.separatorLabel);
			this.separatorPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.separatorPanel.Location = new System.Drawing.Point(0, 53);
			this.separatorPanel.Name = App2.ResourceStrings.ajnc();
			this.separatorPanel.Size = new System.Drawing.Size(437, 2);
			this.separatorPanel.TabIndex = 10;
			this.separatorLabel.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.separatorLabel.Dock = System.Windows.Forms.DockStyle.Top;
			this.separatorLabel.Location = new System.Drawing.Point(0, 0);
			this.separatorLabel.Name = App2.ResourceStrings.afom();
			this.separatorLabel.Size = new System.Drawing.Size(437, 2);
			this.separatorLabel.TabIndex = 0;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.Controls.Add(this.separatorPanel);
			this.Controls.Add(this.titleLabel);
			this.Controls.Add(this.iconPictureBox);
			this.Name = App2.ResourceStrings.ajnd();
			this.Size = new System.Drawing.Size(437, 55);
			((System.ComponentModel.ISupportInitialize)(this.iconPictureBox)).EndInit();
			this.separatorPanel.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion
	}
}
