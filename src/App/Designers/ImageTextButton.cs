/*
 * Draws a themed button that paints its own rounded frame, optional icon, main text and optional
 * smaller caption underneath, and sizes itself to fit them. Every state change goes through
 * ApplyState, which picks the effective visual state and asks the subclass's ResolveAppearance for
 * two text styles: one for the frame and main text, one for the caption. Property setters and
 * resize or text events call UpdateLayout. UpdateLayout measures the content, computes
 * contentBounds and captionSize, and resizes the control. OnPaint then draws the background,
 * frame, image, text and caption in that order, using the layout fields.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Windows.Forms;
using Theme;
using App.Xml;

namespace App.Designers
{
	/// <summary>
	/// Subclasses supply only ResolveAppearance; layout, state tracking and painting all happen
	/// here.
	/// </summary>
	public abstract class ImageTextButton : System.Windows.Forms.Button
	{
		/// <summary>
		/// Style for the frame and main text, filled through the first out parameter of ApplyState;
		/// PaintFrame skips drawing while it is null.
		/// </summary>
		private global::Theme.TextStyle style;

		/// <summary>
		/// Style for the caption, filled through the second out parameter of ApplyState;
		/// PaintCaption draws nothing while it is null.
		/// </summary>
		private global::Theme.TextStyle captionStyle;

		/// <summary>
		/// Receives the effective state after ApplyState has applied the Checked, Hovered and
		/// Selected flags, not the raw mouse state.
		/// </summary>
		protected abstract void ResolveAppearance(global::Theme.ThemeKind kind, global::Theme.ButtonState2 state, out global::Theme.TextStyle textStyle, out global::Theme.TextStyle captionTextStyle);

		/// <summary>
		/// The Transparent default matches what the constructor assigns, so the designer does not
		/// serialize the initial value.
		/// </summary>
		[System.ComponentModel.DefaultValue(typeof(System.Drawing.Color), "Transparent")]
		public override System.Drawing.Color BackColor
		{
			get
			{
				System.Drawing.Color result = base.BackColor;
				return result;
			}
			set
			{
				base.BackColor = value;
			}
		}

		/// <summary>
		/// Setting this resets the stored state to Normal rather than keeping the current mouse
		/// state.
		/// </summary>
		[System.ComponentModel.Category("Gecko")]
		[System.ComponentModel.DefaultValue(typeof(global::Theme.ThemeKind), "Default")]
		public global::Theme.ThemeKind Style
		{
			get
			{
				global::Theme.ThemeKind result = this.themeKind;
				return result;
			}
			set
			{
				this.themeKind = value;
				this.ApplyState(this.themeKind, global::Theme.ButtonState2.Normal, out this.style, out this.captionStyle);
				this.Invalidate();
			}
		}

		[System.ComponentModel.Category("Gecko")]
		public override string Text
		{
			get
			{
				string result = base.Text;
				return result;
			}
			set
			{
				base.Text = value;
			}
		}

		/// <summary>
		/// The Hand default mirrors the cursor the constructor assigns.
		/// </summary>
		[System.ComponentModel.DefaultValue("Hand")]
		public override global::System.Windows.Forms.Cursor Cursor
		{
			get
			{
				global::System.Windows.Forms.Cursor result = base.Cursor;
				return result;
			}
			set
			{
				base.Cursor = value;
			}
		}

		[System.ComponentModel.Category("Gecko")]
		[System.ComponentModel.Description("The orientation of the image to the text")]
		[System.ComponentModel.DefaultValue(typeof(global::ImageAlignment), "Left")]
		public new global::ImageAlignment ImageAlign
		{
			get
			{
				global::ImageAlignment result = this.imageAlign;
				return result;
			}
			set
			{
				this.imageAlign = value;
				this.UpdateLayout(true);
			}
		}

		[System.ComponentModel.Category("Gecko")]
		[System.ComponentModel.DefaultValue("None")]
		public global::ButtonStyle Stretch
		{
			get
			{
				global::ButtonStyle result = this.stretch;
				return result;
			}
			set
			{
				this.stretch = value;
				this.UpdateLayout(true);
			}
		}

		[System.ComponentModel.Category("Gecko")]
		[System.ComponentModel.DefaultValue("")]
		public string Caption
		{
			get
			{
				string result = this.caption;
				return result;
			}
			set
			{
				this.caption = value;
				this.UpdateLayout(true);
			}
		}

		[System.ComponentModel.Category("Gecko")]
		[System.ComponentModel.DefaultValue(typeof(global::System.Drawing.Image), null)]
		public new global::System.Drawing.Image Image
		{
			get
			{
				global::System.Drawing.Image result = this.image;
				return result;
			}
			set
			{
				this.image = value;
				this.UpdateLayout(true);
			}
		}

		[System.ComponentModel.Category("Gecko")]
		[System.ComponentModel.DefaultValue(typeof(int), "20")]
		public int ImageSize
		{
			get
			{
				int result = this.imageSize;
				return result;
			}
			set
			{
				this.imageSize = value;
				this.UpdateLayout(true);
			}
		}

		/// <summary>
		/// Re-applies the stored mouse state so the new flag takes effect at once; Checked
		/// overrides Hovered and Selected in ApplyState.
		/// </summary>
		[System.ComponentModel.Category("Gecko")]
		[System.ComponentModel.DefaultValue(typeof(bool), "False")]
		public bool Checked
		{
			get
			{
				bool result = this.isChecked;
				return result;
			}
			set
			{
				this.isChecked = value;
				this.ApplyState(this.themeKind, this.buttonState, out this.style, out this.captionStyle);
				this.Invalidate();
			}
		}

		[System.ComponentModel.Category("Gecko")]
		[System.ComponentModel.DefaultValue(typeof(bool), "False")]
		public bool Hovered
		{
			get
			{
				bool result = this.isHovered;
				return result;
			}
			set
			{
				this.isHovered = value;
				this.ApplyState(this.themeKind, this.buttonState, out this.style, out this.captionStyle);
				this.Invalidate();
			}
		}

		[System.ComponentModel.Category("Gecko")]
		[System.ComponentModel.DefaultValue(typeof(bool), "False")]
		public bool Selected
		{
			get
			{
				bool result = this.isSelected;
				return result;
			}
			set
			{
				this.isSelected = value;
				this.ApplyState(this.themeKind, this.buttonState, out this.style, out this.captionStyle);
				this.Invalidate();
			}
		}

		/// <summary>
		/// Vertical or Both makes ApplyStretch keep at least the current height; Horizontal or Both
		/// makes it keep the current width and makes captions wrap.
		/// </summary>
		public bool StretchesHeight()
		{
			return this.stretch == global::ButtonStyle.Vertical || this.stretch == global::ButtonStyle.Both;
		}

		public bool StretchesWidth()
		{
			return this.stretch == global::ButtonStyle.Horizontal || this.stretch == global::ButtonStyle.Both;
		}

		private global::Theme.ThemeKind themeKind = global::Theme.ThemeKind.Default;

		/// <summary>
		/// Built once per instance.
		/// </summary>
		private global::System.Drawing.StringFormat centeredFormat = global::Theme.ThemeDefaults.CenteredFormat();

		private global::Theme.ButtonState2 buttonState = global::Theme.ButtonState2.Normal;

		private global::ButtonStyle stretch = global::ButtonStyle.None;

		private global::System.Drawing.Image image = null;

		private int imageSize = 20;

		private global::ImageAlignment imageAlign = global::ImageAlignment.Left;

		private string caption = global::System.String.Empty;

		/// <summary>
		/// Measured in UpdateLayout only while the caption is non-blank, so a blank caption leaves
		/// the previous measurement in place.
		/// </summary>
		private global::System.Drawing.Size captionSize = default(global::System.Drawing.Size);

		private bool isChecked = false;

		private bool isHovered = false;

		private bool isSelected = false;

		/// <summary>
		/// Area of the icon and main text, excluding the caption except when stretching;
		/// PaintImage, PaintText and PaintCaption position against its height.
		/// </summary>
		private global::System.Drawing.Rectangle contentBounds = default(global::System.Drawing.Rectangle);

		/// <summary>
		/// ApplyState must run before UpdateLayout, because MeasureTextSize reads style.TextFont.
		/// </summary>
		[System.ComponentModel.ToolboxItem(true)]
		public ImageTextButton()
		{
			this.ApplyState(this.themeKind, global::Theme.ButtonState2.Normal, out this.style, out this.captionStyle);
			base.Cursor = global::System.Windows.Forms.Cursors.Hand;
			base.BackColor = global::System.Drawing.Color.Transparent;
			// TryParse writes 0 on failure, so the fallback of 20 is restored explicitly.
			bool flag = !global::System.Int32.TryParse(global::App2.ResourceStrings.DefaultImageSize(), out this.imageSize);
			if (flag)
			{
				this.imageSize = 20;
			}
			// Passing false skips Invalidate during construction.
			this.UpdateLayout(false);
		}

		/// <summary>
		/// Stores the requested state in buttonState, then lets the flags override it with priority
		/// Checked, then Hovered, then Selected. For example, a hovered but checked button resolves
		/// as Checked. The stored value stays the requested one, so clearing a flag later falls
		/// back to the real mouse state.
		/// </summary>
		private void ApplyState(global::Theme.ThemeKind mode, global::Theme.ButtonState2 state, out global::Theme.TextStyle back, out global::Theme.TextStyle fore)
		{
			global::Theme.TextStyle result = default(global::Theme.TextStyle);
			global::Theme.TextStyle result2;
			result2 = default(global::Theme.TextStyle);
			this.buttonState = state;
			bool flag = this.isChecked;
			if (flag)
			{
				state = global::Theme.ButtonState2.Checked;
			}
			else
			{
				bool flag2 = this.isHovered;
				if (flag2)
				{
					state = global::Theme.ButtonState2.Hover;
				}
				else
				{
					bool flag3 = this.isSelected;
					if (flag3)
					{
						state = global::Theme.ButtonState2.Selected;
					}
				}
			}
			this.ResolveAppearance(mode, state, out result, out result2);
			back = result;
			fore = result2;
		}

		/// <summary>
		/// Press shows Pressed, release and enter show Hover, and leave shows Normal, each before
		/// the base handler runs.
		/// </summary>
		protected override void OnMouseUp(global::System.Windows.Forms.MouseEventArgs e)
		{
			this.ApplyState(this.themeKind, global::Theme.ButtonState2.Hover, out this.style, out this.captionStyle);
			base.OnMouseUp(e);
		}

		protected override void OnMouseDown(global::System.Windows.Forms.MouseEventArgs e)
		{
			this.ApplyState(this.themeKind, global::Theme.ButtonState2.Pressed, out this.style, out this.captionStyle);
			base.OnMouseDown(e);
		}

		protected override void OnMouseEnter(global::System.EventArgs e)
		{
			this.ApplyState(this.themeKind, global::Theme.ButtonState2.Hover, out this.style, out this.captionStyle);
			base.OnMouseEnter(e);
		}

		protected override void OnMouseLeave(global::System.EventArgs e)
		{
			this.ApplyState(this.themeKind, global::Theme.ButtonState2.Normal, out this.style, out this.captionStyle);
			base.OnMouseLeave(e);
		}

		protected override void OnTextChanged(global::System.EventArgs e)
		{
			base.OnTextChanged(e);
			this.UpdateLayout(true);
		}

		/// <summary>
		/// Order matters: each later step draws over the earlier ones. Anti-aliasing is switched on
		/// after the flat background fill and before the rounded frame and text.
		/// </summary>
		protected override void OnPaint(global::System.Windows.Forms.PaintEventArgs e)
		{
			base.OnPaint(e);
			this.PaintBackground(e.Graphics);
			e.Graphics.SmoothingMode = global::System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
			e.Graphics.TextRenderingHint = global::System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
			this.PaintFrame(e.Graphics);
			this.PaintImage(e.Graphics);
			this.PaintText(e.Graphics);
			this.PaintCaption(e.Graphics);
		}

		/// <summary>
		/// Only fills while the control has a parent, painting the whole client area with
		/// BackColor.
		/// </summary>
		private void PaintBackground(global::System.Drawing.Graphics g)
		{
			bool flag = this.Parent != null;
			if (flag)
			{
				using (global::System.Drawing.SolidBrush solidBrush = new global::System.Drawing.SolidBrush(this.BackColor))
				{
					g.FillRectangle(solidBrush, 0, 0, this.ClientSize.Width, this.ClientSize.Height);
				}
			}
		}

		/// <summary>
		/// Fills a rounded path with a corner radius of 3. If both BorderColor and PressedColor are
		/// set, it fills a top-to-bottom gradient between them; otherwise it fills with BackColor
		/// when that is set.
		/// </summary>
		private void PaintFrame(global::System.Drawing.Graphics g)
		{
			bool flag = this.style == null;
			if (!flag)
			{
				global::System.Drawing.Rectangle rectangle = new global::System.Drawing.Rectangle(this.ClientRectangle.X, this.ClientRectangle.Y, this.ClientRectangle.Width, this.ClientRectangle.Height);
				using (global::System.Drawing.Drawing2D.GraphicsPath graphicsPath = global::Theme.DrawingHelper.BuildRoundedPath(rectangle, 3, global::Theme.CornerStyle.All, 0))
				{
					bool flag2 = this.style.BorderColor != global::System.Drawing.Color.Empty && this.style.PressedColor != global::System.Drawing.Color.Empty;
					if (flag2)
					{
						using (global::System.Drawing.Drawing2D.LinearGradientBrush linearGradientBrush = new global::System.Drawing.Drawing2D.LinearGradientBrush(rectangle, this.style.BorderColor, this.style.PressedColor, global::System.Drawing.Drawing2D.LinearGradientMode.Vertical))
						{
							g.FillPath(linearGradientBrush, graphicsPath);
						}
					}
					else
					{
						bool flag3 = this.style.BackColor != global::System.Drawing.Color.Empty;
						if (flag3)
						{
							using (global::System.Drawing.SolidBrush solidBrush = new global::System.Drawing.SolidBrush(this.style.BackColor))
							{
								g.FillPath(solidBrush, graphicsPath);
							}
						}
					}
					// Outline colour is chosen in order: the first gradient colour, then
					// BackColor, BorderColor, PressedColor. If all are empty, no outline is drawn.
					global::System.Drawing.Color color = (this.style.GradientColors.Length != 0) ? this.style.GradientColors[0] : ((this.style.BackColor != global::System.Drawing.Color.Empty) ? this.style.BackColor : ((this.style.BorderColor != global::System.Drawing.Color.Empty) ? this.style.BorderColor : ((this.style.PressedColor != global::System.Drawing.Color.Empty) ? this.style.PressedColor : global::System.Drawing.Color.Empty)));
					{
						bool flag4 = color != global::System.Drawing.Color.Empty;
						if (flag4)
						{
							using (global::System.Drawing.Pen pen = new global::System.Drawing.Pen(color))
							{
								g.DrawPath(pen, graphicsPath);
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Places the icon at the left padding, spanning contentBounds' vertical extent, and draws
		/// it centred as an imageSize square. The square is imageSize on each side.
		/// </summary>
		private void PaintImage(global::System.Drawing.Graphics g)
		{
			bool flag = this.image != null;
			if (flag)
			{
				global::System.Drawing.Rectangle rectangle = new global::System.Drawing.Rectangle(global::Theme.ThemeDefaults.LayoutConstants.ContentPadding.Left, this.contentBounds.Y, this.imageSize, this.contentBounds.Height);
				{
					global::System.Drawing.Size size = new global::System.Drawing.Size(this.imageSize, this.imageSize);
					global::Theme.DrawingHelper.DrawImageCentered(g, rectangle, this.image, size);
				}
			}
		}

		/// <summary>
		/// The x offset skips the padding and, with an image, the icon plus a 5-pixel gap. The y
		/// value is half the content height rounded up; for example, a height of 23 gives 12.
		/// </summary>
		private void PaintText(global::System.Drawing.Graphics g)
		{
			bool flag = this.image != null;
			int num = this.contentBounds.X;
			global::System.Windows.Forms.Padding padding = global::Theme.ThemeDefaults.LayoutConstants.ContentPadding;
			int num2 = num + padding.Left;
			bool flag2 = flag;
			if (flag2)
			{
				num2 += this.imageSize + 5;
			}
			int num3 = (int)global::System.Math.Ceiling((double)(this.contentBounds.Height / 2f));
			global::System.Drawing.PointF point = new global::System.Drawing.PointF((float)num2, (float)num3);
			global::System.Drawing.SizeF format = g.MeasureString(this.Text, this.style.TextFont);
			// With an image, the text starts at the later of the icon offset and the alignment
			// origin, so it never overlaps the icon. Without an image, only the alignment origin
			// counts.
			global::System.Drawing.PointF pos = new global::System.Drawing.PointF(flag ? global::System.Math.Max(point.X, this.GetTextOrigin(format).X) : this.GetTextOrigin(format).X, (float)num3);
			using (global::System.Drawing.SolidBrush solidBrush = new global::System.Drawing.SolidBrush(this.style.TextColor))
			{
				global::Theme.DrawingHelper.DrawText(g, this.Text, this.style, pos);
			}
		}

		/// <summary>
		/// Aligns the measured text against the whole control size. For example, MiddleCenter with
		/// Width 100 and text width 60 gives x = 20. Results are clamped to 0 when the text is
		/// larger than the control, and any unlisted alignment stays at (0, 0).
		/// </summary>
		private global::System.Drawing.PointF GetTextOrigin(global::System.Drawing.SizeF m)
		{
			float num = 0f;
			float num2 = 0f;
			global::System.Drawing.ContentAlignment textAlign = this.TextAlign;
			global::System.Drawing.ContentAlignment contentAlignment = textAlign;
			switch (contentAlignment)
			{
			case global::System.Drawing.ContentAlignment.TopLeft:
				num = 0f;
				num2 = 0f;
				break;
			case global::System.Drawing.ContentAlignment.TopCenter:
				num = ((float)this.Width - m.Width) / 2f;
				num2 = 0f;
				break;
			case global::System.Drawing.ContentAlignment.TopRight:
				num = (float)this.Width - m.Width;
				num2 = 0f;
				break;
			case global::System.Drawing.ContentAlignment.MiddleLeft:
				num = 0f;
				num2 = ((float)this.Height - m.Height) / 2f;
				break;
			case global::System.Drawing.ContentAlignment.MiddleCenter:
				num = ((float)this.Width - m.Width) / 2f;
				num2 = ((float)this.Height - m.Height) / 2f;
				break;
			case global::System.Drawing.ContentAlignment.MiddleRight:
				num = (float)this.Width - m.Width;
				num2 = ((float)this.Height - m.Height) / 2f;
				break;
			case global::System.Drawing.ContentAlignment.BottomLeft:
				num = 0f;
				num2 = (float)this.Height - m.Height;
				break;
			case global::System.Drawing.ContentAlignment.BottomCenter:
				num = ((float)this.Width - m.Width) / 2f;
				num2 = (float)this.Height - m.Height;
				break;
			case global::System.Drawing.ContentAlignment.BottomRight:
				num = (float)this.Width - m.Width;
				num2 = (float)this.Height - m.Height;
				break;
			}
			num = global::System.Math.Max(0f, num);
			num2 = global::System.Math.Max(0f, num2);
			global::System.Drawing.PointF result = new global::System.Drawing.PointF(num, num2);
			return result;
		}

		/// <summary>
		/// Shares the text's left offset and sits at the content height minus the bottom padding.
		/// It draws into a captionSize rectangle with ellipsis trimming, so text longer than the
		/// measured box is cut with "…".
		/// </summary>
		private void PaintCaption(global::System.Drawing.Graphics g)
		{
			bool flag = this.captionStyle != null;
			if (flag)
			{
				global::System.Drawing.Rectangle rectangle = default(global::System.Drawing.Rectangle);
				global::System.Windows.Forms.Padding padding = global::Theme.ThemeDefaults.LayoutConstants.ContentPadding;
				int num = padding.Left;
				bool flag2 = this.image != null;
				if (flag2)
				{
					num += this.imageSize + 5;
				}
				int num2 = this.contentBounds.Height;
				int num3 = num2;
				padding = global::Theme.ThemeDefaults.LayoutConstants.ContentPadding;
				num2 = num3 - padding.Bottom;
				global::System.Drawing.StringFormat stringFormat = new global::System.Drawing.StringFormat();
				stringFormat.Trimming = global::System.Drawing.StringTrimming.EllipsisCharacter;
				rectangle = new global::System.Drawing.Rectangle(num, num2, this.captionSize.Width, this.captionSize.Height);
				using (global::System.Drawing.SolidBrush solidBrush = new global::System.Drawing.SolidBrush(this.captionStyle.TextColor))
				{
					g.DrawString(this.caption, this.captionStyle.TextFont, solidBrush, rectangle, stringFormat);
				}
			}
		}

		/// <summary>
		/// Re-running layout on resize lets stretch modes react to the new Width and Height.
		/// </summary>
		protected override void OnResize(global::System.EventArgs e)
		{
			base.OnResize(e);
			this.UpdateLayout(true);
		}

		/// <summary>
		/// Sums measured text, optional icon plus a 5-pixel gap, and padding. For example, text
		/// 50×15, image 20 and padding 4 on each side give 83×23. Passing true repaints afterwards.
		/// </summary>
		private void UpdateLayout(bool bProp)
		{
			global::System.Drawing.Size size;
			size = default(global::System.Drawing.Size);
			bool flag = this.image != null;
			bool flag2 = !global::App.Xml.TextHelper.IsNullOrBlank(this.caption);
			global::System.Drawing.Size size2;
			// Reading Handle forces window creation if it does not exist yet, because the
			// measurement needs a real device context.
			using (global::System.Drawing.Graphics graphics = global::System.Drawing.Graphics.FromHwnd(this.Handle))
			{
				size2 = this.MeasureTextSize(graphics);
				size.Width += size2.Width;
				size.Height += size2.Height;
				bool flag3 = flag2;
				if (flag3)
				{
					this.captionSize = this.MeasureCaptionSize(graphics);
				}
			}
			bool flag4 = flag;
			if (flag4)
			{
				size.Width += this.imageSize;
				size.Width += 5;
			}
			size.Width += global::Theme.ThemeDefaults.LayoutConstants.ContentPadding.Left;
			size.Width += global::Theme.ThemeDefaults.LayoutConstants.ContentPadding.Right;
			size.Height += global::Theme.ThemeDefaults.LayoutConstants.ContentPadding.Top;
			size.Height += global::Theme.ThemeDefaults.LayoutConstants.ContentPadding.Bottom;
			// With a caption, contentBounds is taken before the caption and stretch are added, so
			// stretching only enlarges the overall size. Without one, stretching happens first, so
			// contentBounds covers the stretched area and text centres in it.
			bool flag5 = flag2;
			if (flag5)
			{
				this.contentBounds = new global::System.Drawing.Rectangle(0, 0, size.Width, size.Height);
				this.AddCaptionSize(ref size, size2);
				this.ApplyStretch(ref size);
			}
			else
			{
				this.ApplyStretch(ref size);
				this.contentBounds = new global::System.Drawing.Rectangle(0, 0, size.Width, size.Height);
				this.AddCaptionSize(ref size, size2);
			}
			// Docked controls keep the size the layout engine gives them; only undocked ones take
			// the computed size.
			bool flag6 = this.Dock == global::System.Windows.Forms.DockStyle.None;
			if (flag6)
			{
				this.Size = size;
			}
			bool flag7 = bProp;
			if (flag7)
			{
				this.Invalidate();
			}
		}

		/// <summary>
		/// Replaces the text width with the caption width when that is wider. For example, an
		/// 83-pixel ideal with 50-pixel text and a 120-pixel caption becomes 153. The caption
		/// height is always added below.
		/// </summary>
		private void AddCaptionSize(ref global::System.Drawing.Size ideal, global::System.Drawing.Size txtSize)
		{
			bool flag = !global::App.Xml.TextHelper.IsNullOrBlank(this.caption);
			if (flag)
			{
				int num = ideal.Width - txtSize.Width + this.captionSize.Width;
				ideal.Width = global::System.Math.Max(ideal.Width, num);
				ideal.Height += this.captionSize.Height;
			}
		}

		/// <summary>
		/// Stretching only grows to the current control size and never shrinks below the ideal. For
		/// height, padding is removed first and the result is raised to imageSize. For example, 23
		/// becomes 15, then 20 with imageSize 20, then 40 if Height is 40.
		/// </summary>
		private void ApplyStretch(ref global::System.Drawing.Size ret)
		{
			bool flag = this.StretchesWidth();
			if (flag)
			{
				ret.Width = global::System.Math.Max(ret.Width, this.Width);
			}
			bool flag2 = this.StretchesHeight();
			if (flag2)
			{
				int height = ret.Height - global::Theme.ThemeDefaults.LayoutConstants.ContentPadding.Top - global::Theme.ThemeDefaults.LayoutConstants.ContentPadding.Bottom;
				{
					int num = global::System.Math.Max(height, this.imageSize);
					ret.Height = global::System.Math.Max(num, this.Height);
				}
			}
		}

		/// <summary>
		/// Measures the text after DrawingHelper's case change, so capitalisation affects width.
		/// Both sides are rounded up to whole pixels.
		/// </summary>
		private global::System.Drawing.Size MeasureTextSize(global::System.Drawing.Graphics e)
		{
			string text = global::Theme.DrawingHelper.ApplyTextCase(this.Text, this.style);
			global::System.Drawing.SizeF sizeF = e.MeasureString(text, this.style.TextFont);
			global::System.Drawing.Size result = new global::System.Drawing.Size((int)global::System.Math.Ceiling((double)sizeF.Width), (int)global::System.Math.Ceiling((double)sizeF.Height));
			return result;
		}

		/// <summary>
		/// When width is stretched, the caption wraps to the width left after padding and, with an
		/// image, the icon and its 5-pixel gap. Otherwise it is measured on one line with width
		/// capped at 200.
		/// </summary>
		private global::System.Drawing.Size MeasureCaptionSize(global::System.Drawing.Graphics e)
		{
			bool flag = this.StretchesWidth();
			global::System.Drawing.SizeF sizeF;
			if (flag)
			{
				int width = this.Width;
				global::System.Windows.Forms.Padding padding = global::Theme.ThemeDefaults.LayoutConstants.ContentPadding;
				int num = width - padding.Left;
				padding = global::Theme.ThemeDefaults.LayoutConstants.ContentPadding;
				int num2 = num - padding.Right;
				bool flag2 = this.image != null;
				if (flag2)
				{
					num2 -= this.imageSize + 5;
				}
				sizeF = e.MeasureString(this.caption, this.captionStyle.TextFont, num2);
			}
			else
			{
				sizeF = e.MeasureString(this.caption, this.captionStyle.TextFont);
				sizeF.Width = global::System.Math.Min(sizeF.Width, 200f);
			}
			global::System.Drawing.Size result = new global::System.Drawing.Size((int)global::System.Math.Ceiling((double)sizeF.Width), (int)global::System.Math.Ceiling((double)sizeF.Height));
			return result;
		}
	}
}
