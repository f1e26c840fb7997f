/*
 * Borderless splash form, centred on screen, showing the application name, the assembly version
 * and a status line. Startup code updates that line through SetStatus while its work runs on the
 * UI thread.
 */
using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
namespace Articles
{
	using App2;
	using Theme;
	public class SplashScreen : Form
	{
		private System.ComponentModel.IContainer components;
		private Panel mainPanel;
		private Label titleLabel;
		private PictureBox logoPictureBox;
		private Label versionLabel;
		public Label statusLabel;
		public SplashScreen()
		{
			// An ArgumentException during setup is swallowed, so the form still appears with
			// whatever text InitializeComponent had set.
			try
			{
				this.InitializeComponent();
				this.titleLabel.Text = Database.ApplicationName;
				this.versionLabel.Text = ResourceStrings.VersionPrefix() + Assembly.GetExecutingAssembly().GetName().Version.ToString();
			}
			catch (ArgumentException)
			{
			}
		}
		internal void SetStatus(string text)
		{
			this.statusLabel.Text = text;
			// DoEvents pumps pending messages so the new status text paints even while the UI
			// thread is busy.
			Application.DoEvents();
		}
		protected override void Dispose(bool disposing)
		{
			if (disposing && this.components != null)
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}
		private void InitializeComponent()
		{
			this.mainPanel = new Panel();
			this.statusLabel = new Label();
			this.versionLabel = new Label();
			this.titleLabel = new Label();
			this.logoPictureBox = new PictureBox();
			this.mainPanel.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)this.logoPictureBox).BeginInit();
			this.SuspendLayout();
			this.mainPanel.BackColor = Color.White;
			this.mainPanel.BorderStyle = BorderStyle.FixedSingle;
			this.mainPanel.Controls.Add(this.statusLabel);
			this.mainPanel.Controls.Add(this.versionLabel);
			this.mainPanel.Controls.Add(this.titleLabel);
			this.mainPanel.Controls.Add(this.logoPictureBox);
			this.mainPanel.Dock = DockStyle.Fill;
			this.mainPanel.Location = new Point(0, 0);
			this.mainPanel.Name = ResourceStrings.PanelName();
			this.mainPanel.Size = new Size(345, 99);
			this.mainPanel.TabIndex = 0;
			this.statusLabel.AutoSize = true;
			this.statusLabel.Font = new Font(ResourceStrings.SplashFontName(), 9f, FontStyle.Regular, GraphicsUnit.Point, 134);
			this.statusLabel.Location = new Point(14, 72);
			this.statusLabel.Name = ResourceStrings.StatusLabelName();
			this.statusLabel.Size = new Size(200, 17);
			this.statusLabel.TabIndex = 0;
			this.statusLabel.Text = ResourceStrings.StatusLabelText();
			this.versionLabel.AutoSize = true;
			this.versionLabel.Font = new Font(ResourceStrings.SplashFontName(), 9f, FontStyle.Regular, GraphicsUnit.Point, 134);
			this.versionLabel.Location = new Point(67, 43);
			this.versionLabel.Name = ResourceStrings.VersionLabelName();
			this.versionLabel.Size = new Size(101, 17);
			this.versionLabel.TabIndex = 1;
			this.versionLabel.Text = ResourceStrings.VersionLabelText();
			this.titleLabel.AutoSize = true;
			this.titleLabel.Font = new Font(ResourceStrings.SplashFontName(), 11.25f, FontStyle.Regular, GraphicsUnit.Point, 134);
			this.titleLabel.Location = new Point(65, 15);
			this.titleLabel.Name = ResourceStrings.LabelName();
			this.titleLabel.Size = new Size(47, 20);
			this.titleLabel.TabIndex = 2;
			this.titleLabel.Text = ResourceStrings.TitleLabelText();
			this.logoPictureBox.Image = ImageResources.LoadBitmap99();
			this.logoPictureBox.Location = new Point(11, 11);
			this.logoPictureBox.Name = ResourceStrings.LogoName();
			this.logoPictureBox.Size = new Size(48, 48);
			this.logoPictureBox.SizeMode = PictureBoxSizeMode.Zoom;
			this.logoPictureBox.TabIndex = 3;
			this.logoPictureBox.TabStop = false;
			this.AutoScaleDimensions = new SizeF(6f, 12f);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.ClientSize = new Size(345, 99);
			this.ControlBox = false;
			this.Controls.Add(this.mainPanel);
			this.FormBorderStyle = FormBorderStyle.None;
			this.MaximizeBox = false;
			this.Name = ResourceStrings.SplashFormName();
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.CenterScreen;
			this.mainPanel.ResumeLayout(false);
			this.mainPanel.PerformLayout();
			((System.ComponentModel.ISupportInitialize)this.logoPictureBox).EndInit();
			this.ResumeLayout(false);
		}
	}
}
