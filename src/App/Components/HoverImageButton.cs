/*
 * Draws a small clickable image on a flat fill that changes while the mouse is over it. Mouse
 * enter and leave flip the hovered flag and invalidate, and OnPaint uses that flag to pick the
 * normal or the hover painter. It does not call the RoundedPanel painting, so that base class's
 * gradient, border and corners are not drawn here.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;
using App.Layouts;
using Theme;
namespace App.Components
{
	public class HoverImageButton : RoundedPanel
	{
		/// <summary>
		/// Both colors are parsed from resource strings when the instance is created. The setters
		/// replace them without invalidating, so a change shows at the next repaint.
		/// </summary>
		private Color baseColor = ThemeDefinitions.ColorHelper.ParseColor(App2.ResourceStrings.HoverImageButtonBaseColor());
		private Color hoverColor = ThemeDefinitions.ColorHelper.ParseColor(App2.ResourceStrings.HoverImageButtonHoverColor());
		private Image image;
		private bool hovered;
		private IContainer components;
		public Color GetBaseColor()
		{
			Color color = baseColor;
			return color;
		}
		public void SetBaseColor(Color c)
		{
			baseColor = c;
		}
		public virtual Color GetHoverColor()
		{
			Color color = hoverColor;
			return color;
		}
		public virtual void SetHoverColor(Color c)
		{
			hoverColor = c;
		}
		public Image GetImage()
		{
			Image image = this.image;
			return image;
		}
		public void SetImage(Image c)
		{
			image = c;
		}
		protected override void OnPaint(PaintEventArgs c)
		{
			if (hovered)
			{
				PaintHover(c.Graphics);
			}
			else
			{
				PaintNormal(c.Graphics);
			}
		}
		private void PaintNormal(Graphics c)
		{
			using (SolidBrush solidBrush = new SolidBrush(GetBaseColor()))
			{
				c.FillRectangle(solidBrush, ClientRectangle);
			}
			// A default ColorMatrix is the identity, and setting Matrix33 to 0.3 scales each
			// pixel's alpha to 30%, so the image looks faded until hovered.
			ColorMatrix colorMatrix = new ColorMatrix();
			colorMatrix.Matrix33 = 0.3f;
			ImageAttributes imageAttributes = new ImageAttributes();
			imageAttributes.SetColorMatrix(colorMatrix);
			if (GetImage() != null)
			{
				// The whole source image is scaled into a rectangle inset one pixel at the top and
				// left, for example 1,1,15,15 at the default 16 by 16 size.
				c.DrawImage(GetImage(), new Rectangle(1, 1, Width - 1, Height - 1), 0, 0, GetImage().Width, GetImage().Height, GraphicsUnit.Pixel, imageAttributes);
			}
		}
		private void PaintHover(Graphics c)
		{
			// Alpha 50 of 255 gives a faint tint of the hover color, and the image below is drawn
			// without attributes, at full opacity.
			Color color = Color.FromArgb(50, GetHoverColor());
			using (SolidBrush solidBrush = new SolidBrush(color))
			{
				c.FillRectangle(solidBrush, ClientRectangle);
			}
			if (GetImage() != null)
			{
				c.DrawImage(GetImage(), new Rectangle(1, 1, Width - 1, Height - 1), new Rectangle(0, 0, GetImage().Width, GetImage().Height), GraphicsUnit.Pixel);
			}
		}
		protected override void OnMouseEnter(EventArgs c)
		{
			hovered = true;
			Invalidate();
			base.OnMouseEnter(c);
		}
		protected override void OnMouseLeave(EventArgs c)
		{
			hovered = false;
			Invalidate();
			base.OnMouseLeave(c);
		}
		public HoverImageButton()
		{
			InitializeComponent();
		}
		protected override void Dispose(bool c)
		{
			if (c && components != null)
			{
				components.Dispose();
			}
			base.Dispose(c);
		}
		private void InitializeComponent()
		{
			SuspendLayout();
			Cursor = Cursors.Hand;
			base.Font = new Font(App2.ResourceStrings.DefaultFontFamily(), 9.75f);
			base.Margin = new Padding(0);
			Name = App2.ResourceStrings.HoverImageButtonName();
			Size = new Size(16, 16);
			ResumeLayout(false);
		}
	}
}
