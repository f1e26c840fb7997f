using System;
using System.Drawing;
using System.Drawing.Imaging;

namespace App.Printing
{
	/// <summary>
	/// Gaussian blur of a text bitmap's coverage: the result has the source's size, every pixel in
	/// one colour, and the blurred alpha of the source as its opacity (glow and shadow effects).
	/// </summary>
	internal class BlurFilter
	{
		private readonly float[] kernel;

		private readonly int radius;

		public BlurFilter(int radius)
		{
			this.radius = Math.Abs(radius);
			// sigma = radius / 2 puts the kernel's ends at two standard deviations.
			kernel = new float[2 * this.radius + 1];
			float sigma = Math.Max(this.radius / 2f, 0.5f);
			float sum = 0f;
			for (int i = -this.radius; i <= this.radius; i++)
			{
				float weight = (float)Math.Exp(-(i * i) / (2f * sigma * sigma));
				kernel[i + this.radius] = weight;
				sum += weight;
			}
			for (int i = 0; i < kernel.Length; i++)
			{
				kernel[i] /= sum;
			}
		}

		/// <summary>
		/// Returns a new 32bpp ARGB bitmap; the source is left unchanged.
		/// </summary>
		public unsafe Bitmap hnv(Bitmap source, Color color)
		{
			int width = source.Width;
			int height = source.Height;
			float[] alpha = new float[width * height];
			using (Bitmap copy = new Bitmap(width, height, PixelFormat.Format32bppArgb))
			{
				using (Graphics graphics = Graphics.FromImage(copy))
				{
					graphics.DrawImageUnscaled(source, 0, 0);
				}
				using (PixelBuffer pixels = new PixelBuffer(copy))
				{
					for (int y = 0; y < height; y++)
					{
						for (int x = 0; x < width; x++)
						{
							// byte 3 of a 32bpp ARGB pixel is alpha
							alpha[y * width + x] = pixels.GetPixelPointerWithOffset(x, y, 3)[0];
						}
					}
				}
			}
			float[] horizontal = new float[alpha.Length];
			for (int y = 0; y < height; y++)
			{
				for (int x = 0; x < width; x++)
				{
					float sum = 0f;
					for (int k = -radius; k <= radius; k++)
					{
						int sx = Math.Min(width - 1, Math.Max(0, x + k));
						sum += alpha[y * width + sx] * kernel[k + radius];
					}
					horizontal[y * width + x] = sum;
				}
			}
			Bitmap result = new Bitmap(width, height, PixelFormat.Format32bppArgb);
			result.SetResolution(source.HorizontalResolution, source.VerticalResolution);
			using (PixelBuffer pixels = new PixelBuffer(result))
			{
				for (int y = 0; y < height; y++)
				{
					for (int x = 0; x < width; x++)
					{
						float sum = 0f;
						for (int k = -radius; k <= radius; k++)
						{
							int sy = Math.Min(height - 1, Math.Max(0, y + k));
							sum += horizontal[sy * width + x] * kernel[k + radius];
						}
						byte* pixel = pixels.GetPixelPointer(x, y);
						pixel[0] = color.B;
						pixel[1] = color.G;
						pixel[2] = color.R;
						pixel[3] = (byte)Math.Min(255f, sum * color.A / 255f);
					}
				}
			}
			return result;
		}
	}
}
