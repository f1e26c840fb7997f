/*
 * Modal dialog that lists the strings given to its constructor in a two-column grid, numbered from
 * 1. The user can narrow the list with a filter box, then select rows. Filtering only hides rows,
 * and select-all and invert act on visible rows only. Decide returns OK only when some row is
 * selected, and GetSelectedItems then reads the item text of the rows that are both visible and
 * selected. Reload rebuilds the grid from the same list.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using App.Components;
using App.Designers;
using App.Layouts;
using App2;
using Utilities2;

namespace Dialogs
{
	public partial class ItemPickerDialog : CalloutForm
	{
		/// <summary>必要なデザイナー変数です。</summary>
		private IContainer components;

		private DataGridView SelL;

		private Label TitleLabel;

		private CueTextBox sgrpTXB;

		private DataGridViewTextBoxColumn Num;

		private DataGridViewTextBoxColumn ItemColumn;

		private IconTextButton SelectAll_BTN;

		private IconTextButton NotSel_BTN;

		private IconTextButton UpperView_BTN;

		/// <summary>
		/// Source for the grid rows, set by the constructor and reread on every load or reload.
		/// </summary>
		private List<string> PrdtInfoKeyList;

		private HighlightStyleProvider BTN_Decide;

		private CheckableStyleProvider BTN_Cancel;

		/// <summary>
		/// 一覧の選択中行を取得
		/// </summary>
		/// <returns>選択中の行の値</returns>
		public List<string> GetSelectedItems()
		{
			List<string> list = new List<string>();
			// Hidden rows are skipped even if still selected, so a filter narrows the result;
			// Cells[1] is the item column, not the number.
			foreach (object obj in this.SelL.Rows)
			{
				DataGridViewRow dataGridViewRow = (DataGridViewRow)obj;
				if (dataGridViewRow.Visible && dataGridViewRow.Selected)
				{
					list.Add(dataGridViewRow.Cells[1].Value.ToString());
				}
			}
			return list;
		}

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public ItemPickerDialog(List<string> dataName)
		{
			// The list is stored after InitializeComponent, but rows are only added in OnLoad, so
			// the grid is filled once the form loads.
			this.InitializeComponent();
			this.PrdtInfoKeyList = dataName;
		}

		/// <summary>
		/// フォームロード時の処理
		/// </summary>
		/// <param name="sender">イベントの送信元の参照</param>
		/// <param name="e">イベントのデータ</param>
		private void OnLoad(object sender, EventArgs e)
		{
			this.HideFooter();
			this.ShowSelList();
			this.BTN_Decide.Enabled = true;
		}

		/// <summary>
		/// 取得した項目を一覧に表示する
		/// </summary>
		private void ShowSelList()
		{
			int num = 1;
			// Clearing first keeps a reload from duplicating rows. The numbering restarts at 1,
			// and all rows come back visible and unselected.
			this.SelL.Rows.Clear();
			foreach (string text in this.PrdtInfoKeyList)
			{
				this.SelL.Rows.Add(new object[]
				{
					num++,
					text
				});
			}
		}

		/// <summary>
		/// Decideボタンをクリックした際の処理
		/// </summary>
		/// <param name="sender">イベントの送信元の参照</param>
		/// <param name="e">イベントのデータ</param>
		private void OnDecideClick(object sender, EventArgs e)
		{
			// With no selected row DialogResult stays None, so the dialog remains open.
			if (this.SelL.SelectedRows.Count != 0)
			{
				this.DialogResult = DialogResult.OK;
			}
		}

		/// <summary>
		/// Cancelボタンをクリックした際の処理
		/// </summary>
		/// <param name="sender">イベントの送信元の参照</param>
		/// <param name="e">イベントのデータ</param>
		private void OnCancelClick(object sender, EventArgs e)
		{
			this.DialogResult = DialogResult.Cancel;
		}

		/// <summary>
		/// フォーム表示時の処理
		/// </summary>
		/// <param name="sender">イベントの送信元の参照</param>
		/// <param name="e">イベントのデータ</param>
		private void OnShown(object sender, EventArgs e)
		{
			this.SelL.Focus();
		}

		/// <summary>
		/// キーが押されたときの処理
		/// </summary>
		/// <param name="sender">イベントの送信元の参照</param>
		/// <param name="e">イベントのデータ</param>
		private void OnListKeyDown(object sender, KeyEventArgs e)
		{
			// Enter in the grid runs the same check as the Decide button.
			if (e.KeyCode == Keys.Return)
			{
				this.OnDecideClick(this, EventArgs.Empty);
			}
		}

		/// <summary>
		/// キー押下後の処理
		/// </summary>
		/// <param name="sender">イベントの送信元の参照</param>
		/// <param name="e">イベントのデータ</param>
		private void OnFilterKeyUp(object sender, KeyEventArgs e)
		{
		}

		/// <summary>
		/// 絞り込み文字列が変更された際の処理
		/// </summary>
		/// <param name="sender">イベントの送信元の参照</param>
		/// <param name="e">イベントのデータ</param>
		private void OnFilterTextChanged(object sender, EventArgs e)
		{
			string text = this.sgrpTXB.Text.Trim();
			// An empty filter, after trimming, makes every row visible again.
			if (CredentialValidator.IsEmpty(text))
			{
				foreach (object obj in this.SelL.Rows)
				{
					DataGridViewRow dataGridViewRow = (DataGridViewRow)obj;
					dataGridViewRow.Visible = true;
				}
				return;
			}
			foreach (object obj2 in this.SelL.Rows)
			{
				DataGridViewRow dataGridViewRow2 = (DataGridViewRow)obj2;
				// Rows whose item text does not include the filter are hidden but stay in the
				// grid, so clearing the filter brings them back.
				if (CredentialValidator.Includes(dataGridViewRow2.Cells[1].Value.ToString(), text))
				{
					dataGridViewRow2.Visible = true;
				}
				else
				{
					dataGridViewRow2.Visible = false;
				}
			}
		}

		/// <summary>
		/// 使用されているすべてのリソースをクリーンアップします。
		/// </summary>
		/// <param name="disposing">マネージ リソースを破棄する場合は true。それ以外の場合は false。</param>
		protected override void Dispose(bool disposing)
		{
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
			DataGridViewCellStyle defaultCellStyle = new DataGridViewCellStyle();
			DataGridViewCellStyle defaultCellStyle2 = new DataGridViewCellStyle();
			this.BTN_Decide = new HighlightStyleProvider();
			this.SelL = new DataGridView();
			this.Num = new DataGridViewTextBoxColumn();
			this.ItemColumn = new DataGridViewTextBoxColumn();
			this.TitleLabel = new Label();
			this.BTN_Cancel = new CheckableStyleProvider();
			this.sgrpTXB = new CueTextBox();
			this.SelectAll_BTN = new IconTextButton();
			this.NotSel_BTN = new IconTextButton();
			this.UpperView_BTN = new IconTextButton();
			((ISupportInitialize)this.SelL).BeginInit();
			base.SuspendLayout();
			this.BTN_Decide.Mode = ButtonStyle.Default;
			this.BTN_Decide.Anchor = AnchorStyles.Bottom;
			this.BTN_Decide.Cursor = Cursors.Hand;
			this.BTN_Decide.DialogResult = DialogResult.None;
			this.BTN_Decide.Location = new Point(228, 400);
			this.BTN_Decide.Name = ResourceStrings.DecideButtonName();
			this.BTN_Decide.Size = new Size(59, 33);
			this.BTN_Decide.TabIndex = 1;
			this.BTN_Decide.Text = ResourceStrings.DecideButtonText();
			this.BTN_Decide.UseVisualStyleBackColor = false;
			this.BTN_Decide.Click += new EventHandler(this.OnDecideClick);
			this.SelL.AllowUserToAddRows = false;
			this.SelL.AllowUserToDeleteRows = false;
			this.SelL.AllowUserToResizeRows = false;
			defaultCellStyle.BackColor = Color.FromArgb(250, 250, 250);
			defaultCellStyle.SelectionBackColor = SystemColors.Highlight;
			defaultCellStyle.SelectionForeColor = Color.White;
			this.SelL.AlternatingRowsDefaultCellStyle = defaultCellStyle;
			this.SelL.Anchor = (AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right);
			this.SelL.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
			this.SelL.BackgroundColor = Color.White;
			this.SelL.BorderStyle = BorderStyle.None;
			this.SelL.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this.SelL.Columns.AddRange(new DataGridViewColumn[]
			{
				this.Num,
				this.ItemColumn
			});
			defaultCellStyle2.Alignment = DataGridViewContentAlignment.MiddleLeft;
			defaultCellStyle2.BackColor = Color.White;
			defaultCellStyle2.Font = new Font(ResourceStrings.DefaultFontName(), 9.75f);
			defaultCellStyle2.ForeColor = Color.FromArgb(51, 51, 51);
			defaultCellStyle2.SelectionBackColor = SystemColors.Highlight;
			defaultCellStyle2.SelectionForeColor = Color.White;
			defaultCellStyle2.WrapMode = DataGridViewTriState.False;
			this.SelL.DefaultCellStyle = defaultCellStyle2;
			this.SelL.GridColor = Color.FromArgb(237, 237, 237);
			this.SelL.Location = new Point(6, 81);
			this.SelL.Name = ResourceStrings.ItemGridName();
			this.SelL.ReadOnly = true;
			this.SelL.RowHeadersVisible = false;
			this.SelL.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
			this.SelL.ShowCellErrors = false;
			this.SelL.ShowEditingIcon = false;
			this.SelL.ShowRowErrors = false;
			this.SelL.Size = new Size(576, 308);
			this.SelL.TabIndex = 57;
			this.Num.FillWeight = 20f;
			this.Num.HeaderText = ResourceStrings.NumberColumnHeader();
			this.Num.Name = ResourceStrings.NumberColumnName();
			this.Num.ReadOnly = true;
			this.ItemColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
			this.ItemColumn.FillWeight = 98.47716f;
			this.ItemColumn.HeaderText = ResourceStrings.ItemColumnHeader();
			this.ItemColumn.Name = ResourceStrings.ItemColumnName();
			this.ItemColumn.ReadOnly = true;
			this.TitleLabel.AutoSize = true;
			this.TitleLabel.BackColor = Color.Transparent;
			this.TitleLabel.Location = new Point(12, 52);
			this.TitleLabel.Name = ResourceStrings.TitleLabelName();
			this.TitleLabel.Size = new Size(40, 17);
			this.TitleLabel.TabIndex = 155;
			this.TitleLabel.Text = ResourceStrings.TitleLabelText();
			((GeckoButtonBase)this.BTN_Cancel).Mode = ButtonStyle.Default;
			this.BTN_Cancel.Anchor = AnchorStyles.Bottom;
			this.BTN_Cancel.AutoSize = true;
			this.BTN_Cancel.Cursor = Cursors.Hand;
			this.BTN_Cancel.DialogResult = DialogResult.Cancel;
			this.BTN_Cancel.Location = new Point(298, 400);
			this.BTN_Cancel.Name = ResourceStrings.PickerCancelButtonName();
			this.BTN_Cancel.Size = new Size(59, 33);
			this.BTN_Cancel.TabIndex = 6;
			this.BTN_Cancel.Text = ResourceStrings.PickerCancelButtonText();
			this.BTN_Cancel.UseVisualStyleBackColor = false;
			this.BTN_Cancel.Click += new EventHandler(this.OnCancelClick);
			this.sgrpTXB.SetCueText(ResourceStrings.EmptyText());
			this.sgrpTXB.SetCueColor(Color.FromArgb(160, 160, 160));
			this.sgrpTXB.ForeColor = SystemColors.WindowText;
			this.sgrpTXB.SetLines(new string[0]);
			this.sgrpTXB.Location = new Point(59, 45);
			this.sgrpTXB.MaximumSize = new Size(1920, 29);
			this.sgrpTXB.SetMaxLength(32767);
			this.sgrpTXB.MinimumSize = new Size(20, 29);
			this.sgrpTXB.Name = ResourceStrings.FilterTextBoxName();
			this.sgrpTXB.SetScrollBars(ScrollBars.None);
			this.sgrpTXB.SetSelectionStart(0);
			this.sgrpTXB.Size = new Size(256, 29);
			this.sgrpTXB.TabIndex = 157;
			this.sgrpTXB.AddCueTextChanged(new EventHandler(this.OnFilterTextChanged));
			this.sgrpTXB.KeyUp += new KeyEventHandler(this.OnFilterKeyUp);
			this.SelectAll_BTN.Anchor = (AnchorStyles.Top | AnchorStyles.Right);
			this.SelectAll_BTN.EnabledColor = Color.Black;
			this.SelectAll_BTN.SetDialogResultValue(DialogResult.None);
			this.SelectAll_BTN.DialogResult = DialogResult.None;
			this.SelectAll_BTN.Icon = null;
			this.SelectAll_BTN.SetDefaultValue(false);
			this.SelectAll_BTN.Location = new Point(444, 46);
			this.SelectAll_BTN.Margin = new Padding(3, 0, 3, 0);
			this.SelectAll_BTN.SetLayoutIndex(0);
			this.SelectAll_BTN.Name = ResourceStrings.SelectAllButtonName();
			this.SelectAll_BTN.HoverBottomColor = Color.FromArgb(245, 245, 245);
			((RoundedPanel)this.SelectAll_BTN).PressedBottomColor = Color.FromArgb(249, 249, 249);
			((RoundedPanel)this.SelectAll_BTN).PressedTopColor = Color.FromArgb(231, 231, 231);
			this.SelectAll_BTN.Size = new Size(60, 28);
			this.SelectAll_BTN.TabIndex = 158;
			this.SelectAll_BTN.Title = ResourceStrings.SelectAllButtonText();
			this.SelectAll_BTN.IsPressed(false);
			this.SelectAll_BTN.Click += new EventHandler(this.OnSelectAllClick);
			this.NotSel_BTN.Anchor = (AnchorStyles.Top | AnchorStyles.Right);
			this.NotSel_BTN.EnabledColor = Color.Black;
			this.NotSel_BTN.SetDialogResultValue(DialogResult.None);
			this.NotSel_BTN.DialogResult = DialogResult.None;
			this.NotSel_BTN.Icon = null;
			this.NotSel_BTN.SetDefaultValue(false);
			this.NotSel_BTN.Location = new Point(514, 46);
			this.NotSel_BTN.Margin = new Padding(3, 0, 3, 0);
			this.NotSel_BTN.SetLayoutIndex(0);
			this.NotSel_BTN.Name = ResourceStrings.InvertSelectionButtonName();
			this.NotSel_BTN.HoverBottomColor = Color.FromArgb(245, 245, 245);
			((RoundedPanel)this.NotSel_BTN).PressedBottomColor = Color.FromArgb(249, 249, 249);
			((RoundedPanel)this.NotSel_BTN).PressedTopColor = Color.FromArgb(231, 231, 231);
			this.NotSel_BTN.Size = new Size(60, 28);
			this.NotSel_BTN.TabIndex = 158;
			this.NotSel_BTN.Title = ResourceStrings.InvertSelectionButtonText();
			this.NotSel_BTN.IsPressed(false);
			this.NotSel_BTN.Click += new EventHandler(this.OnInvertSelectionClick);
			this.UpperView_BTN.EnabledColor = Color.Black;
			this.UpperView_BTN.SetDialogResultValue(DialogResult.None);
			this.UpperView_BTN.DialogResult = DialogResult.None;
			this.UpperView_BTN.Icon = null;
			this.UpperView_BTN.SetDefaultValue(false);
			this.UpperView_BTN.Location = new Point(328, 46);
			this.UpperView_BTN.Margin = new Padding(3, 0, 3, 0);
			this.UpperView_BTN.SetLayoutIndex(0);
			this.UpperView_BTN.Name = ResourceStrings.ReloadButtonName();
			this.UpperView_BTN.HoverBottomColor = Color.FromArgb(245, 245, 245);
			((RoundedPanel)this.UpperView_BTN).PressedBottomColor = Color.FromArgb(249, 249, 249);
			((RoundedPanel)this.UpperView_BTN).PressedTopColor = Color.FromArgb(231, 231, 231);
			this.UpperView_BTN.Size = new Size(60, 28);
			this.UpperView_BTN.TabIndex = 159;
			this.UpperView_BTN.Title = ResourceStrings.ReloadButtonText();
			this.UpperView_BTN.IsPressed(false);
			this.UpperView_BTN.Click += new EventHandler(this.OnReloadClick);
			base.AcceptButton = this.BTN_Decide;
			this.AutoScaleMode = AutoScaleMode.None;
			this.BackColor = Color.FromArgb(199, 214, 233);
			base.CancelButton = this.BTN_Cancel;
			base.ClientSize = new Size(590, 445);
			base.Controls.Add(this.UpperView_BTN);
			base.Controls.Add(this.NotSel_BTN);
			base.Controls.Add(this.SelectAll_BTN);
			base.Controls.Add(this.sgrpTXB);
			base.Controls.Add(this.SelL);
			base.Controls.Add(this.TitleLabel);
			base.Controls.Add(this.BTN_Cancel);
			base.Controls.Add(this.BTN_Decide);
			this.ShowGlow = true;
			this.Caption = ResourceStrings.ItemPickerCaption();
			this.Title = ResourceStrings.ItemPickerTitle();
			this.MinimumSize = new Size(590, 300);
			base.Name = ResourceStrings.ItemPickerName();
			this.Resizable = true;
			base.StartPosition = FormStartPosition.CenterParent;
			this.Text = ResourceStrings.ItemPickerText();
			base.Load += new EventHandler(this.OnLoad);
			base.Shown += new EventHandler(this.OnShown);
			((ISupportInitialize)this.SelL).EndInit();
			base.ResumeLayout(false);
			base.PerformLayout();
		}
		private void OnSelectAllClick(object sender, EventArgs e)
		{
			// Only visible rows are selected; selections on hidden rows are left as they were.
			foreach (object obj in this.SelL.Rows)
			{
				DataGridViewRow dataGridViewRow = (DataGridViewRow)obj;
				if (dataGridViewRow.Visible)
				{
					dataGridViewRow.Selected = true;
				}
			}
		}
		private void OnInvertSelectionClick(object sender, EventArgs e)
		{
			foreach (object obj in this.SelL.Rows)
			{
				DataGridViewRow dataGridViewRow = (DataGridViewRow)obj;
				if (dataGridViewRow.Visible)
				{
					// Flips selection on visible rows only, so hidden rows keep their state.
					dataGridViewRow.Selected = !dataGridViewRow.Selected;
				}
			}
		}
		private void OnReloadClick(object sender, EventArgs e)
		{
			// Rebuilds from the stored list, so any filter text stays in the box but no longer
			// hides rows until it changes.
			this.ShowSelList();
		}
		#endregion

		public static List<string> RecentItems = new List<string>();
	}
}
