/*
 * Modal callout dialog that shows a description and choice buttons and reports the pick through
 * DialogResult. The first choice closes with OK, the second with No, and the cancel button carries
 * Cancel through its own DialogResult property. Layout, texts and handlers are all set in
 * InitializeComponent.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using App.Components;
using App.Designers;
using App.Layouts;
using App2;
using Articles;
using Theme;

namespace Dialogs
{
	public partial class ConfirmDialog : CalloutForm
	{
		/// <summary>必要なデザイナー変数です。</summary>
		private IContainer components;

		/// <summary>
		/// Read-only message area that shows the resource description text above the choices.
		/// </summary>
		private MessageTextBox lbDescription;

		private LightStyleProvider BTN_Select1;

		private LightStyleProvider BTN_Select2;

		private LightStyleProvider BTN_Select3;

		/// <summary>
		/// Its DialogResult of Cancel closes the dialog without a handler.
		/// </summary>
		private CheckableStyleProvider BTN_Cancel;

		public ConfirmDialog()
		{
			this.InitializeComponent();
		}

		/// <summary>
		/// 1つ目の選択ボタンをクリックした際の処理
		/// </summary>
		/// <param name="sender">イベントの送信元の参照</param>
		/// <param name="e">イベントのデータ</param>
		private void OnSelect1Click(object sender, EventArgs e)
		{
			// The first choice button sets OK and the second sets No, so the result tells the
			// caller which choice was picked.
			this.DialogResult = DialogResult.OK;
			this.Close();
		}

		/// <summary>
		/// 2つ目の選択ボタンをクリックした際の処理
		/// </summary>
		/// <param name="sender">イベントの送信元の参照</param>
		/// <param name="e">イベントのデータ</param>
		private void OnSelect2Click(object sender, EventArgs e)
		{
			// No, not Cancel, so the caller can tell this choice apart from dismissing the dialog.
			this.DialogResult = DialogResult.No;
			this.Close();
		}

		/// <summary>
		/// 使用されているすべてのリソースをクリーンアップします。
		/// </summary>
		/// <param name="disposing">マネージ リソースを破棄する場合は true。それ以外の場合は false。</param>
		protected override void Dispose(bool disposing)
		{
			// components is disposed only on an explicit dispose, not during finalization.
			if (disposing && this.components != null)
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows フォーム デザイナーで生成されたコード

		/// <summary>
		/// デザイナー サポートに必要なメソッドです。このメソッドの内容を
		/// コード エディターで変更しないでください。
		/// </summary>
		private void InitializeComponent()
		{
			this.BTN_Select1 = new LightStyleProvider();
			this.lbDescription = new MessageTextBox();
			this.BTN_Select2 = new LightStyleProvider();
			this.BTN_Cancel = new CheckableStyleProvider();
			this.BTN_Select3 = new LightStyleProvider();
			((ISupportInitialize)this.lbDescription).BeginInit();
			base.SuspendLayout();
			this.BTN_Select1.Mode = ButtonStyle.Default;
			this.BTN_Select1.BackgroundImageLayout = ImageLayout.Stretch;
			this.BTN_Select1.Cursor = Cursors.Hand;
			this.BTN_Select1.SecondaryText = ResourceStrings.SelectButtonSubText();
			this.BTN_Select1.Font = new Font(ResourceStrings.DefaultFontName(), 9.75f, FontStyle.Regular, GraphicsUnit.Point, 0);
			this.BTN_Select1.Icon = ImageResources.LoadBitmap108();
			this.BTN_Select1.Location = new Point(66, 131);
			this.BTN_Select1.Margin = new Padding(3, 0, 3, 0);
			this.BTN_Select1.Name = ResourceStrings.SelectButton1Name();
			this.BTN_Select1.Size = new Size(149, 56);
			this.BTN_Select1.TabIndex = 124;
			this.BTN_Select1.Text = ResourceStrings.SelectButton1Text();
			this.BTN_Select1.UseVisualStyleBackColor = false;
			this.BTN_Select1.Click += new EventHandler(this.OnSelect1Click);
			this.lbDescription.Anchor = (AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right);
			this.lbDescription.AutoSize = false;
			this.lbDescription.Location = new Point(24, 68);
			this.lbDescription.Name = ResourceStrings.DescriptionLabelName();
			this.lbDescription.Size = new Size(326, 52);
			this.lbDescription.TabIndex = 128;
			this.lbDescription.Text = ResourceStrings.DescriptionText();
			this.BTN_Select2.Mode = ButtonStyle.Default;
			this.BTN_Select2.BackgroundImageLayout = ImageLayout.Stretch;
			this.BTN_Select2.Cursor = Cursors.Hand;
			this.BTN_Select2.SecondaryText = ResourceStrings.SelectButton2SubText();
			this.BTN_Select2.Font = new Font(ResourceStrings.DefaultFontName(), 9.75f, FontStyle.Regular, GraphicsUnit.Point, 0);
			this.BTN_Select2.Icon = ImageResources.LoadBitmap108();
			this.BTN_Select2.Location = new Point(66, 197);
			this.BTN_Select2.Margin = new Padding(3, 0, 3, 0);
			this.BTN_Select2.Name = ResourceStrings.SelectButton2Name();
			this.BTN_Select2.Size = new Size(248, 56);
			this.BTN_Select2.TabIndex = 124;
			this.BTN_Select2.Text = ResourceStrings.SelectButton2Text();
			this.BTN_Select2.UseVisualStyleBackColor = false;
			this.BTN_Select2.Click += new EventHandler(this.OnSelect2Click);
			((GeckoButtonBase)this.BTN_Cancel).Mode = ButtonStyle.Default;
			this.BTN_Cancel.Anchor = (AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right);
			this.BTN_Cancel.Cursor = Cursors.Hand;
			this.BTN_Cancel.DialogResult = DialogResult.Cancel;
			this.BTN_Cancel.Location = new Point(287, 310);
			this.BTN_Cancel.Name = ResourceStrings.CancelButtonName();
			this.BTN_Cancel.Size = new Size(63, 33);
			this.BTN_Cancel.TabIndex = 129;
			this.BTN_Cancel.Text = ResourceStrings.CancelButtonText();
			this.BTN_Cancel.UseVisualStyleBackColor = false;
			this.BTN_Select3.Mode = ButtonStyle.Default;
			this.BTN_Select3.BackgroundImageLayout = ImageLayout.Stretch;
			this.BTN_Select3.Cursor = Cursors.Hand;
			this.BTN_Select3.SecondaryText = ResourceStrings.SelectButtonSubText();
			this.BTN_Select3.Font = new Font(ResourceStrings.DefaultFontName(), 9.75f, FontStyle.Regular, GraphicsUnit.Point, 0);
			this.BTN_Select3.Icon = ImageResources.LoadBitmap108();
			this.BTN_Select3.Location = new Point(66, 131);
			this.BTN_Select3.Margin = new Padding(3, 0, 3, 0);
			this.BTN_Select3.Name = ResourceStrings.SelectButton3Name();
			this.BTN_Select3.Size = new Size(149, 56);
			this.BTN_Select3.TabIndex = 124;
			this.BTN_Select3.Text = ResourceStrings.SelectButton1Text();
			this.BTN_Select3.UseVisualStyleBackColor = false;
			base.AutoScaleDimensions = new SizeF(7f, 17f);
			base.AutoScaleMode = AutoScaleMode.Font;
			base.ClientSize = new Size(372, 355);
			base.Controls.Add(this.BTN_Cancel);
			base.Controls.Add(this.lbDescription);
			base.Controls.Add(this.BTN_Select2);
			base.Controls.Add(this.BTN_Select1);
			this.Title = ResourceStrings.ConfirmDialogTitle();
			base.Name = ResourceStrings.ConfirmDialogName();
			base.StartPosition = FormStartPosition.CenterParent;
			this.Text = ResourceStrings.ConfirmDialogText();
			((ISupportInitialize)this.lbDescription).EndInit();
			base.ResumeLayout(false);
		}

		#endregion
	}
}
