/*
 * A transparent label that draws its text in the selected-tab style and resizes itself to the
 * measured text whenever the text or its size changes; unlike the caption label, it leaves the
 * text rendering hint unchanged.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using Theme;

namespace App
{
	namespace Layouts
	{
		public class HeaderLabel : TransparentUserControl
		{
			private string m_Text;

			[Category("Gecko")]
			[DefaultValue("Header")]
			public string Header
			{
				get { return m_Text; }
				set
				{
					m_Text = value;
					this.SizeToContents(true);
				}
			}

			private IContainer components = null;

			public HeaderLabel()
			{
				InitializeComponent();

				m_Text = App2.ResourceStrings.DefaultHeader();
				// Measuring here needs the window handle, which reading Handle creates during
				// construction.
				this.SizeToContents(false);
			}

			#region Event processing

			protected override void OnPaint(PaintEventArgs e)
			{
				base.OnPaint(e);

				using (SolidBrush b = new SolidBrush(Color.Transparent))
				{
					e.Graphics.FillRectangle(b, 0, 0, this.ClientSize.Width, this.ClientSize.Height);
				}

				TextStyle style = ThemeDefaults.SelectedTabStyle();
				PointF sfText = new PointF(this.ClientRectangle.Left, this.ClientRectangle.Height / 2);
				DrawingHelper.DrawText(e.Graphics, m_Text, style, sfText);
			}

			protected override void OnTextChanged(EventArgs e)
			{
				base.OnTextChanged(e);
				this.SizeToContents(true);
			}

			protected override void OnResize(EventArgs e)
			{
				base.OnResize(e);
				this.SizeToContents(true);
			}
			
			private void SizeToContents(bool invalidateControl)
			{
				TextStyle style = ThemeDefaults.SelectedTabStyle();
				SizeF sizeF;
				using (Graphics g = Graphics.FromHwnd(this.Handle))
				{
					sizeF = DrawingHelper.MeasureText(g, m_Text, style);
				}

				// This assignment triggers OnResize and so a second call, which arrives at the
				// same size, so the chain ends. Truncation drops fractions: a measured width of
				// 120.9 becomes 120.
				this.Size = new Size((int)sizeF.Width, (int)sizeF.Height);

				if (invalidateControl)
					this.Invalidate();
			}

			#endregion

			#region Component Designer generated code

			protected override void Dispose(bool disposing)
			{
				if (disposing && components != null)
				{
					components.Dispose();
				}
				base.Dispose(disposing);
			}

			private void InitializeComponent()
			{
				this.SuspendLayout();
				this.Name = App2.ResourceStrings.LabelName();
				this.Size = new System.Drawing.Size(446, 75);
				this.ResumeLayout(false);
			}

			#endregion
		}
	}
}
