/*
 * Describes an image placed in a printed layout, with an optional explicit width and height, a
 * border and per-side spacing. MeasureWidth and MeasureHeight return its full footprint, scaled
 * from the image's own resolution to the target Graphics DPI. Draw uses the same scaling to place
 * the image inside its border and margins and to frame it. Without an image, a 50-unit placeholder
 * box is measured and outlined. Dispose releases the image only when the block owns it.
 */
using System;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using System.Drawing.Printing;
using System.Management;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using Theme;
using App2;
using System.Runtime.CompilerServices;

namespace App.Printing
{
	internal class ImageBlock : IDisposable
	{
		[SpecialName]
		internal bool GetOwnsImage()
		{
			bool result = this.ownsImage;
			return result;
		}

		[SpecialName]
		internal void SetOwnsImage(bool value)
		{
			this.ownsImage = value;
		}

		public void Dispose()
		{
			bool flag = this.image != null;
			if (flag)
			{
				bool flag2 = this.ownsImage;
				if (flag2)
				{
					this.image.Dispose();
				}
				this.SetImage(null);
			}
		}

		[SpecialName]
		internal float GetX()
		{
			float result = this.x;
			return result;
		}

		[SpecialName]
		internal void SetX(float value)
		{
			this.x = value;
		}

		[SpecialName]
		internal float GetY()
		{
			float result = this.y;
			return result;
		}

		[SpecialName]
		internal void SetY(float value)
		{
			this.y = value;
		}

		[SpecialName]
		internal void SetWidth(float value)
		{
			this.width = value;
		}

		internal int MeasureWidth(Graphics graphics)
		{
			// A width of -1 means "not set", so the image's own pixel width is used instead. An
			// explicit width is scaled by the DPI ratio together with the border and margins.
			bool flag = !(this.width == -1f);
			int result;
			if (flag)
			{
				// For a width of 100, a border of 2 and margins of 5 and 5, the sum is 100 + 4 +
				// 10 = 114. On a 192-DPI Graphics with a 96-DPI image this is doubled to 228.
				result = (int)Math.Ceiling((double)((this.width + (float)(2 * this.border) + (float)this.margins.Left + (float)this.margins.Right) * (this.image != null ? graphics.DpiX / this.image.HorizontalResolution : 1f)));
			}
			else
			{
				bool flag2 = this.image != null;
				if (flag2)
				{
					Size size = this.image.Size;
					float num = (float)size.Width + (float)(2 * this.border) + (float)this.margins.Left + (float)this.margins.Right;
					result = (int)Math.Ceiling((double)(num * (graphics.DpiX / this.image.HorizontalResolution)));
				}
				else
				{
					// The placeholder size does not include border or margins.
					result = 50;
				}
			}
			return result;
		}

		[SpecialName]
		internal void SetHeight(float value)
		{
			this.height = value;
		}

		internal int MeasureHeight(Graphics graphics)
		{
			bool flag = !(this.height == -1f);
			int result;
			if (flag)
			{
				// Same rules as MeasureWidth, using the vertical margins and resolutions.
				result = (int)Math.Ceiling((double)((this.height + (float)(2 * this.border) + (float)this.margins.Top + (float)this.margins.Bottom) * (this.image != null ? graphics.DpiY / this.image.VerticalResolution : 1f)));
			}
			else
			{
				bool flag2 = this.image != null;
				if (flag2)
				{
					Size size = this.image.Size;
					float num = (float)size.Height + (float)(2 * this.border) + (float)this.margins.Top + (float)this.margins.Bottom;
					result = (int)Math.Ceiling((double)(num * (graphics.DpiY / this.image.VerticalResolution)));
				}
				else
				{
					result = 50;
				}
			}
			return result;
		}

		[SpecialName]
		internal void SetBorder(int value)
		{
			this.border = value;
		}

		[SpecialName]
		internal void hspace(int value)
		{
			this.margins.Left = value;
			this.margins.Right = value;
		}

		[SpecialName]
		internal void vspace(int value)
		{
			this.margins.Top = value;
			this.margins.Bottom = value;
		}

		[SpecialName]
		internal Margins Space()
		{
			Margins result = this.margins;
			return result;
		}

		[SpecialName]
		internal void SetMargins(Margins value)
		{
			this.margins = value;
		}

		[SpecialName]
		internal void tspace(int value)
		{
			this.margins.Top = value;
		}

		[SpecialName]
		internal void bspace(int value)
		{
			this.margins.Bottom = value;
		}

		[SpecialName]
		internal void lspace(int value)
		{
			this.margins.Left = value;
		}

		[SpecialName]
		internal void rspace(int value)
		{
			this.margins.Right = value;
		}

		[SpecialName]
		internal qg GetHandler()
		{
			qg result = this.handler;
			return result;
		}

		[SpecialName]
		internal void SetHandler(qg value)
		{
			this.handler = value;
		}

		[SpecialName]
		internal ShapeKind Alignment()
		{
			ShapeKind result = this.alignment;
			return result;
		}

		[SpecialName]
		internal void SetAlignment(ShapeKind value)
		{
			this.alignment = value;
		}

		[SpecialName]
		internal Image GetImage()
		{
			Image result = this.image;
			return result;
		}

		[SpecialName]
		internal void SetImage(Image value)
		{
			this.image = value;
		}

		internal void Draw(Graphics graphics, float left, float top)
		{
			bool flag = this.image != null;
			float num;
			float num2;
			if (flag)
			{
				// Scale factors convert image pixels to the Graphics' resolution. Without an
				// image, sizes are used unscaled.
				num = graphics.DpiX / this.image.HorizontalResolution;
				num2 = graphics.DpiY / this.image.VerticalResolution;
			}
			else
			{
				num = 1f;
				num2 = 1f;
			}
			float num3;
			// As in MeasureWidth, an explicit width here is scaled by the DPI ratio, so the drawn
			// size and the measured size agree.
			if (this.width == -1f)
			{
				if (this.image != null)
				{
					Size size = this.image.Size;
					num3 = (float)size.Width * num;
				}
				else
				{
					num3 = 50f;
				}
			}
			else
			{
				num3 = this.width * num;
			}
			float num4;
			if (this.height == -1f)
			{
				if (this.image != null)
				{
					Size size = this.image.Size;
					num4 = (float)size.Height * num2;
				}
				else
				{
					num4 = 50f;
				}
			}
			else
			{
				num4 = this.height * num2;
			}
			// The image starts inside the border and the left and top spacing, scaled by the same
			// factors as its size.
			float num5 = left + (float)(this.border + this.margins.Left) * num;
			float num6 = top + (float)(this.border + this.margins.Top) * num2;
			bool flag2 = this.image != null;
			if (flag2)
			{
				graphics.DrawImage(this.image, num5, num6, num3, num4);
			}
			// A frame is drawn when there is a border, and always when there is no image, so the
			// placeholder is visible.
			bool flag3 = this.border > 0 || this.GetImage() == null;
			if (flag3)
			{
				Pen pen = new Pen(Color.Black);
				pen.Alignment = PenAlignment.Center;
				bool flag4 = this.image == null;
				if (flag4)
				{
					pen.Width = 1f;
				}
				else
				{
					// Border width is scaled by the average of the two DPI factors. For example, a
					// border of 2 at factors of 1 and 1 gives a 2-unit pen.
					pen.Width = (float)this.border * ((num + num2) / 2f);
				}
				// Pens thinner than 1.1 are drawn one unit outside the image. A thicker centred
				// pen is offset by half its width, so its inner edge meets the image edge.
				bool flag5 = (double)pen.Width < 1.1;
				if (flag5)
				{
					graphics.DrawRectangle(pen, num5 - 1f, num6 - 1f, num3 + 1f, num4 + 1f);
				}
				else
				{
					float num7 = pen.Width / 2f;
					graphics.DrawRectangle(pen, num5 - num7, num6 - num7, num3 + pen.Width, num4 + pen.Width);
				}
				pen.Dispose();
			}
		}

		private Image image;

		private qg handler;

		private float y = 0f;

		private float x = 0f;

		private int border = 0;

		private ShapeKind alignment = ShapeKind.Default;

		/// <summary>
		/// −1 marks an unset width, and the measuring and drawing code then fall back to the
		/// image's own size.
		/// </summary>
		private float width = -1f;

		private float height = -1f;

		private Margins margins = new Margins(0, 0, 0, 0);

		private bool ownsImage = true;
	}
}
