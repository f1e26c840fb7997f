/*
 * Shows a list of messages as red labels under a heading label, resizes itself to fit, and grows
 * or shrinks its parent by the same amount. OnPaint draws an inset filled rectangle with a red
 * border behind them.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;

namespace Theme {
	public class MessageList : List<string> {
	}
	public class ValidationSummaryPanel : UserControl {
		#region Variables
		private MessageList messages = new MessageList();
		#endregion

		#region Methods
		/// <summary>
		/// Copies the messages, so later changes to the caller's list don't show until the next
		/// call.
		/// </summary>
		public void ShowMessages(MessageList ic) {
			messages.Clear();
			foreach (string c in ic) {
				messages.Add(c);
			}
			RefreshLayout();
		}
		/// <summary>
		/// Each label is placed Margin plus one label height per existing control down the panel.
		/// The panel height uses LineHeight per label, so two messages give 3 labels and 13 + 3 ×
		/// 25 = 88. Parent must be set, since its height is adjusted by the change.
		/// </summary>
		public void RefreshLayout() {
			int h = this.Height;
			if (messages.Count > 0) {
				this.Controls.Clear();
				Label l = new Label();
				l.Text = App2.ResourceStrings.ajmw();
				l.BackColor = Color.Transparent;
				l.AutoSize = true;
				l.ForeColor = Color.Red;
				l.Location = new Point(Margin, Margin + this.Controls.Count * l.Height);
				this.Controls.Add(l);
				foreach (string i in messages) {
					l = new Label();
					l.Text = App2.ResourceStrings.ajmx() + i;
					l.BackColor = Color.Transparent;
					l.AutoSize = true;
					l.ForeColor = Color.Red;
					l.Location = new Point(Margin, Margin + this.Controls.Count * l.Height);
					this.Controls.Add(l);
				}
				this.Visible = true;
				this.Height = Margin + this.Controls.Count * LineHeight;
			}
			else {
				// With no messages the old labels stay in Controls, but the panel is hidden and
				// collapsed to height 0.
				this.Visible = false;
				this.Height = 0;
			}
			this.Parent.Height += (this.Height - h);
		}
		#endregion

		public ValidationSummaryPanel() {
			InitializeComponent();
		}
		#region Constants
		private const int BorderInset = 8;
		/// <summary>
		/// Hides Control.Margin with a fixed offset of 13 pixels.
		/// </summary>
		private new const int Margin = 13;
		private const int LineHeight = 25;
		private const int LabelSpacing = 20;
		#endregion
		protected override void OnPaint(PaintEventArgs pe) {
			System.Drawing.Brush b = new System.Drawing.SolidBrush(
				System.Drawing.Color.FromArgb(0xFF, 0xF4, 0xF4));
			System.Drawing.Pen p = new System.Drawing.Pen(
				System.Drawing.Color.Red);
			System.Drawing.Rectangle r = new System.Drawing.Rectangle(
				this.ClientRectangle.Location, this.ClientRectangle.Size);
			// Shrinks the drawn rectangle by 8 pixels on every side.
			r.Inflate(-BorderInset, -BorderInset);
			pe.Graphics.FillRectangle(b, r);
			pe.Graphics.DrawRectangle(p, r);
		}
		protected override void Dispose(bool disposing) {
			if (disposing && (components != null)) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}
		private IContainer components = null;
		private void InitializeComponent() {
			this.SuspendLayout();
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.BackColor
				= System.Drawing.Color.FromArgb(0xE8, 0xED, 0xF0);
			this.Name = App2.ResourceStrings.ajmy();
			this.Size = new System.Drawing.Size(400, 84);
			this.ResumeLayout(false);
		}
	}
}
