using System;
using System.Windows.Forms;
namespace Articles
{
	using App2;
	using Brisato;
	using Relay;
	internal class FileNameFormatControl : UserControl 
	{
		private System.ComponentModel.IContainer components;
		public FileNameFormatControl()
		{
			InitializeComponent();
			PlaceholderMenu.Attach<FileNaming>(txtFilenameFormate, Array.Empty<FileNaming>());
			txtFilenameFormate.TextChanged += new EventHandler(OnFormatTextChanged);
			txtFilenameFormate.Text = Brisato.Settings.Default.FilenameFormate;
			chkAutoOpenDirAfterExport.Checked = Brisato.Settings.Default.AutoOpenDirAfterExport;
			buttonFilenameFormateSave.Enabled = false;
			chkAutoOpenDirAfterExport.CheckedChanged += new EventHandler(OnAutoOpenChanged);
		}
		private System.Windows.Forms.Label label29;
		private System.Windows.Forms.CheckBox chkAutoOpenDirAfterExport;
		private System.Windows.Forms.TextBox txtFilenameFormate;
		private System.Windows.Forms.Button buttonFilenameFormateSave;
		private System.Windows.Forms.Label lblFilenameFormatePreview;
		private void OnAutoOpenChanged(object sender, EventArgs e)
		{
			this.buttonFilenameFormateSave.Enabled = true;
		}
		private void OnSaveClick(object sender, EventArgs e)
		{
			Brisato.Settings.Default.FilenameFormate = this.txtFilenameFormate.Text;
			Brisato.Settings.Default.AutoOpenDirAfterExport = this.chkAutoOpenDirAfterExport.Checked;
			this.buttonFilenameFormateSave.Enabled = false;
		}
		private void OnFormatTextChanged(object sender, EventArgs e)
		{
			this.buttonFilenameFormateSave.Enabled = true;
			this.lblFilenameFormatePreview.Text = FileNaming.Format(this.txtFilenameFormate.Text, ResourceStrings.PreviewTitle(), ResourceStrings.PreviewSender(), DateTime.Now) + ".html";
		}
		private void OnControlLoad(object sender, EventArgs e)
		{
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
			this.label29 = new System.Windows.Forms.Label();
			this.chkAutoOpenDirAfterExport = new System.Windows.Forms.CheckBox();
			this.txtFilenameFormate = new System.Windows.Forms.TextBox();
			this.buttonFilenameFormateSave = new System.Windows.Forms.Button();
			this.lblFilenameFormatePreview = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// label29
			// 
			this.label29.AutoSize = true;
			this.label29.BackColor = System.Drawing.Color.Transparent;
			this.label29.Font = new System.Drawing.Font("Microsoft YaHei", 9F);
			this.label29.Location = new System.Drawing.Point(34, 31);
			this.label29.Name = "label29";
			this.label29.Size = new System.Drawing.Size(188, 15);
			this.label29.TabIndex = 4;
			this.label29.Text = "Nama file yang di cetak (html)";
			// 
			// chkAutoOpenDirAfterExport
			// 
			this.chkAutoOpenDirAfterExport.AutoSize = true;
			this.chkAutoOpenDirAfterExport.Font = new System.Drawing.Font("Microsoft YaHei", 9F);
			this.chkAutoOpenDirAfterExport.Location = new System.Drawing.Point(37, 121);
			this.chkAutoOpenDirAfterExport.Name = "chkAutoOpenDirAfterExport";
			this.chkAutoOpenDirAfterExport.Size = new System.Drawing.Size(182, 19);
			this.chkAutoOpenDirAfterExport.TabIndex = 6;
			this.chkAutoOpenDirAfterExport.Text = "Buka folder setelah mencetak";
			this.chkAutoOpenDirAfterExport.UseVisualStyleBackColor = true;
			// 
			// txtFilenameFormate
			// 
			this.txtFilenameFormate.Font = new System.Drawing.Font("Microsoft YaHei", 9F);
			this.txtFilenameFormate.Location = new System.Drawing.Point(37, 57);
			this.txtFilenameFormate.Name = "txtFilenameFormate";
			this.txtFilenameFormate.Size = new System.Drawing.Size(351, 23);
			this.txtFilenameFormate.TabIndex = 7;
			this.txtFilenameFormate.Text = "";
			// 
			// buttonFilenameFormateSave
			// 
			this.buttonFilenameFormateSave.Location = new System.Drawing.Point(37, 165);
			this.buttonFilenameFormateSave.Name = "buttonFilenameFormateSave";
			this.buttonFilenameFormateSave.Size = new System.Drawing.Size(75, 25);
			this.buttonFilenameFormateSave.TabIndex = 8;
			this.buttonFilenameFormateSave.Text = "Simpan";
			this.buttonFilenameFormateSave.UseVisualStyleBackColor = true;
			this.buttonFilenameFormateSave.Click += new System.EventHandler(OnSaveClick);
			// 
			// lblFilenameFormatePreview
			// 
			this.lblFilenameFormatePreview.AutoSize = true;
			this.lblFilenameFormatePreview.ForeColor = System.Drawing.SystemColors.GrayText;
			this.lblFilenameFormatePreview.Location = new System.Drawing.Point(36, 86);
			this.lblFilenameFormatePreview.Name = "lblFilenameFormatePreview";
			this.lblFilenameFormatePreview.Size = new System.Drawing.Size(48, 15);
			this.lblFilenameFormatePreview.TabIndex = 9;
			this.lblFilenameFormatePreview.Text = "Preview";
			// 
			// AdvancedOptionsPage
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.lblFilenameFormatePreview);
			this.Controls.Add(this.buttonFilenameFormateSave);
			this.Controls.Add(this.txtFilenameFormate);
			this.Controls.Add(this.chkAutoOpenDirAfterExport);
			this.Controls.Add(this.label29);
			this.Font = new System.Drawing.Font("Microsoft YaHei", 9F);
			this.Margin = new System.Windows.Forms.Padding(4);
			this.Name = "AdvancedOptionsPage";
			this.Size = new System.Drawing.Size(772, 515);
			this.Load += new System.EventHandler(OnControlLoad);
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
