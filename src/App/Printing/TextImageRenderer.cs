/*
 * Renders a label's text, with optional strikeout and underline, into a transparent, padded ARGB
 * bitmap. The bitmap is blurred with BlurFilter in ForeColor, and the result is cached for each
 * integer DPI pair. GetEffectImage is the read path: it waits on RenderGate, looks up the cache
 * under cacheLock, and on a miss renders, blurs and stores the image itself. Queue and AddToNode
 * pass the work to a BlurRenderer instead; AddToNode sends it an unblurred bitmap with its key.
 * Dispose frees the cached images and leaves the cache null, after which lookups return null and
 * stores are ignored.
 */
using System;
using System.Collections;
using System.ComponentModel.Design.Serialization;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing.Text;
using System.Reflection.Emit;
using System.Runtime.ConstrainedExecution;
using System.Threading;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Windows.Forms.Layout;
using App.Layouts;

namespace App.Printing
{
	internal class TextImageRenderer : IDisposable
	{
		/// <summary>
		/// Maps a DPI key to its blurred image and owns those images until Dispose. All access goes
		/// through cacheLock.
		/// </summary>
		private Hashtable imageCache = new Hashtable();

		public bool Enabled;

		public Color ForeColor;

		public int BlurRadius;

		public Point Offset = Point.Empty;

		public float BaseDpiX;

		public float BaseDpiY;

		public TextRenderingHint TextHint;

		private object cacheLock = new object();

		public ManualResetEvent RenderGate;

		public bool UseDrawString;

		/// <summary>
		/// Copies only the effect settings: the clone starts with its own empty cache, no
		/// RenderGate and the default TextHint.
		/// </summary>
		public TextImageRenderer Clone()
		{
			TextImageRenderer clone = new TextImageRenderer();
			clone.Enabled = this.Enabled;
			clone.ForeColor = this.ForeColor;
			clone.BlurRadius = this.BlurRadius;
			clone.Offset = this.Offset;
			clone.UseDrawString = this.UseDrawString;
			clone.BaseDpiX = this.BaseDpiX;
			clone.BaseDpiY = this.BaseDpiY;
			return clone;
		}

		public Image GetEffectImage(Graphics graphics, HtmlLabel label, StyledLabel styledLabel)
		{
			bool flag = false;
			Image image = null;
			// When the target DPI differs from the base, for example a 600 DPI printer against a
			// 96 DPI base, the label's blur renderer is paused with hfp and resumed with hfq in
			// the finally block, and the gate wait is skipped.
			bool flag2 = ((int)graphics.DpiX != this.BaseDpiX || (int)graphics.DpiY != this.BaseDpiY) && label.blurRenderer != null;
			if (flag2)
			{
				flag = true;
				label.blurRenderer.hfp();
			}
			Image result;
			try
			{
				bool flag3 = !flag && this.RenderGate != null;
				if (flag3)
				{
					this.RenderGate.WaitOne();
				}
				bool flag4 = this.imageCache == null;
				if (flag4)
				{
					result = null;
				}
				else
				{
					// Values are truncated to integers, so a DPI of 96.4 and one of 96.9 share the
					// same entry. AddToNode builds its key in the same form.
					string str = ((int)graphics.DpiY).ToString() + App2.ResourceStrings.aftg() + ((int)graphics.DpiX).ToString();
					object obj = this.cacheLock;
					lock (obj)
					{
						image = (Image)this.imageCache[str];
					}
					bool flag6 = image == null;
					if (flag6)
					{
						Bitmap bitmap = null;
						// On a miss, the image is rendered and blurred outside the lock. The raw
						// bitmap is disposed in the finally block whether the blur succeeds or
						// throws.
						bitmap = this.RenderBitmap(styledLabel, graphics.DpiX, graphics.DpiY);
						try
						{
							BlurFilter blurFilter = new BlurFilter(this.BlurRadius);
							Bitmap bitmap2 = blurFilter.hnv(bitmap, this.ForeColor);
							this.GetImage(bitmap2, str);
							image = bitmap2;
						}
						finally
						{
							bitmap.Dispose();
						}
					}
					result = image;
				}
			}
			finally
			{
				bool flag7 = flag;
				if (flag7)
				{
					label.blurRenderer.hfq();
				}
			}
			return result;
		}

		/// <summary>
		/// Stores an image under the key and replaces any entry already there, so when two callers
		/// miss at the same time the later store wins. Once Dispose has nulled the cache, nothing
		/// is stored. The cache takes over disposal of the stored image.
		/// </summary>
		internal void GetImage(Bitmap bitmap, string key)
		{
			object obj = this.cacheLock;
			lock (obj)
			{
				bool flag = this.imageCache != null;
				if (flag)
				{
					bool flag2 = this.imageCache.Contains(key);
					if (flag2)
					{
						this.imageCache.Remove(key);
					}
					this.imageCache.Add(key, bitmap);
				}
			}
		}

		/// <summary>
		/// Hands the run to the shared blur renderer, which sets RenderGate once the image is
		/// cached. Without a renderer the gate is set at once and the first paint renders the
		/// image itself.
		/// </summary>
		internal void Queue(BlurRenderer renderer, StyledLabel label, float dpiX, float dpiY)
		{
			// RenderGate must already exist here, because a null renderer signals the gate
			// directly.
			if (renderer == null)
			{
				this.RenderGate.Set();
				return;
			}
			renderer.Add(this, label, dpiX, dpiY);
		}

		internal void AddToNode(BlurRenderer node, StyledLabel label, float dpiX, float dpiY)
		{
			Bitmap bitmap = this.RenderBitmap(label, dpiX, dpiY);
			CachedItem cachedItem = new CachedItem();
			cachedItem.Image = bitmap;
			cachedItem.Renderer = label.GetBlurNode();
			cachedItem.CacheKey = ((int)dpiY).ToString() + App2.ResourceStrings.aftg() + ((int)dpiX).ToString();
			node.hfn(cachedItem);
		}

		internal Bitmap RenderBitmap(StyledLabel label, float dpiX, float dpiY)
		{
			// The width is the GetBaseOffset value rounded up and the height is TextHeight, each
			// padded by BlurRadius + 1 on every side to leave room for the blur. For example,
			// 40.3, a TextHeight of 14 and a radius of 3 give a bitmap of 49 × 22 pixels.
			Bitmap result = new Bitmap((int)(Math.Ceiling((double)label.GetBaseOffset()) + (double)(2 * (this.BlurRadius + 1))), label.GetFontMetrics().TextHeight + 2 * (this.BlurRadius + 1), PixelFormat.Format32bppArgb);
			// Setting the bitmap to the target resolution makes point-sized fonts draw at the
			// target's pixel size.
			result.SetResolution(dpiX, dpiY);
			Graphics graphics = Graphics.FromImage(result);
			Bitmap result2;
			try
			{
				graphics.Clear(Color.Transparent);
				graphics.TextRenderingHint = this.TextHint;
				bool flag = this.UseDrawString;
				if (flag)
				{
					SolidBrush solidBrush = new SolidBrush(this.ForeColor);
					try
					{
						// A zero-size layout rectangle leaves the text unclipped and unwrapped,
						// starting at the padding corner.
						graphics.DrawString(label.GetText(), label.getFont(), solidBrush, new RectangleF((float)(this.BlurRadius + 1), (float)(this.BlurRadius + 1), 0f, 0f), StringFormat.GenericTypographic);
					}
					finally
					{
						solidBrush.Dispose();
					}
				}
				else
				{
					TextRenderer.DrawText(graphics, label.GetText(), label.getFont(), new Point(this.BlurRadius + 1, this.BlurRadius + 1), this.ForeColor, HtmlLabel.measureFlags);
				}
				bool flag2 = label.getStrickout();
				if (flag2)
				{
					graphics.SmoothingMode = SmoothingMode.HighSpeed;
					bool flag3 = label.getFont().Unit == GraphicsUnit.Point;
					float num;
					float num2;
					if (flag3)
					{
						float num4;
						// For point fonts, the metrics are scaled from the reference DPI (FixedDpi
						// if set, otherwise BaseDpiY) to this bitmap's DpiY. For example, 300 / 96
						// gives 3.125, so a strikeout offset of 4 sits 12.5 pixels above the
						// baseline.
						if (FontMetrics.FixedDpi != 0)
						{
							num4 = graphics.DpiY / (float)FontMetrics.FixedDpi;
						}
						else
						{
							num4 = graphics.DpiY / this.BaseDpiY;
						}
						float num5 = num4;
						num = (float)(this.BlurRadius + 1) + label.GetFontMetrics().BaselineOffset - label.GetFontMetrics().StrikeoutOffset * num5;
						num2 = label.GetFontMetrics().StrikeoutThickness * num5;
					}
					else
					{
						num = (float)(this.BlurRadius + 1) + label.GetFontMetrics().BaselineOffset - label.GetFontMetrics().StrikeoutOffset;
						num2 = label.GetFontMetrics().StrikeoutThickness;
					}
					bool flag4 = this.UseDrawString;
					if (flag4)
					{
						SolidBrush solidBrush2 = new SolidBrush(this.ForeColor);
						try
						{
							// FillRectangle puts the top edge of the line at the computed y, while
							// the Pen branch centres the line on it.
							graphics.FillRectangle(solidBrush2, (float)(this.BlurRadius + 1), num, label.GetBaseOffset(), num2);
						}
						finally
						{
							solidBrush2.Dispose();
						}
					}
					else
					{
						Pen pen = new Pen(this.ForeColor, num2);
						try
						{
							graphics.DrawLine(pen, (float)(this.BlurRadius + 1), num, (float)(this.BlurRadius + 1) + label.GetBaseOffset(), num);
						}
						finally
						{
							pen.Dispose();
						}
					}
				}
				bool flag5 = label.Underline();
				if (flag5)
				{
					// Uses the same placement and scaling as the strikeout, with the underline
					// offset and thickness.
					graphics.SmoothingMode = SmoothingMode.HighSpeed;
					bool flag6 = label.getFont().Unit == GraphicsUnit.Point;
					float num6;
					float num7;
					if (flag6)
					{
						float num9;
						if (FontMetrics.FixedDpi != 0)
						{
							num9 = graphics.DpiY / (float)FontMetrics.FixedDpi;
						}
						else
						{
							num9 = graphics.DpiY / this.BaseDpiY;
						}
						float num10 = num9;
						num6 = (float)(this.BlurRadius + 1) + label.GetFontMetrics().BaselineOffset - label.GetFontMetrics().UnderlineOffset * num10;
						num7 = label.GetFontMetrics().UnderlineThickness * num10;
					}
					else
					{
						num6 = (float)(this.BlurRadius + 1) + label.GetFontMetrics().BaselineOffset - label.GetFontMetrics().UnderlineOffset;
						num7 = label.GetFontMetrics().UnderlineThickness;
					}
					bool flag7 = this.UseDrawString;
					if (flag7)
					{
						SolidBrush solidBrush3 = new SolidBrush(this.ForeColor);
						try
						{
							graphics.FillRectangle(solidBrush3, (float)(this.BlurRadius + 1), num6, label.GetBaseOffset(), num7);
						}
						finally
						{
							solidBrush3.Dispose();
						}
					}
					else
					{
						Pen pen2 = new Pen(this.ForeColor, num7);
						try
						{
							graphics.DrawLine(pen2, (float)(this.BlurRadius + 1), num6, (float)(this.BlurRadius + 1) + label.GetBaseOffset(), num6);
						}
						finally
						{
							pen2.Dispose();
						}
					}
				}
				result2 = result;
			}
			finally
			{
				// Only the Graphics is released here; the bitmap goes to the caller, who then owns
				// it.
				graphics.Dispose();
			}
			return result2;
		}

		/// <summary>
		/// Images returned earlier by GetEffectImage are these same cached instances, so they are
		/// disposed here as well.
		/// </summary>
		public void Dispose()
		{
			object obj = this.cacheLock;
			lock (obj)
			{
				bool flag = this.imageCache == null;
				if (!flag)
				{
					foreach (Image image in this.imageCache.Values)
					{
						image.Dispose();
					}
					this.imageCache.Clear();
					this.imageCache = null;
				}
			}
		}
	}
}
