/*
 * A transparent label that draws its text in the tab style and keeps its own size equal to the
 * measured text, measuring again whenever the text or the size changes.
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
		public class CaptionLabel : TransparentUserControl
		{
			private string m_Text;

			[Category("Gecko")]
			[DefaultValue("Header")]
			public string Caption
			{
				get { return m_Text; }
				set
				{
					m_Text = value;
					this.SizeToContents(true);
				}
			}

			private IContainer components = null;

			public CaptionLabel()
			{
				InitializeComponent();

				m_Text = App2.ResourceStrings.DefaultHeader();
				// Measures without invalidating; reading Handle during construction creates the
				// window handle early.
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

				TextStyle style = ThemeDefaults.TabStyle();
				// The text is anchored at the vertical middle; integer division rounds down, so a
				// height of 25 gives 12.
				PointF sfText = new PointF(this.ClientRectangle.Left, this.ClientRectangle.Height / 2);

				e.Graphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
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
				TextStyle style = ThemeDefaults.TabStyle();

				SizeF sizeF;
				using (Graphics g = Graphics.FromHwnd(this.Handle))
				{
					sizeF = DrawingHelper.MeasureText(g, m_Text, style);
				}
				// Setting Size raises OnResize, which calls back here. The nested call measures
				// the same text, sets the same size and goes no further. Fractions are truncated,
				// so 52.7 by 18.4 becomes 52 by 18.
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
