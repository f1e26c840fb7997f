/*
 * Paints a panel filled with a vertical two-color gradient inside a path with selectable rounded
 * corners. It can add a border whose sides can be hidden one by one, and a second gradient band
 * along the top. Every appearance property stores its value and invalidates, and OnResize also
 * invalidates, so OnPaint works from the current fields and ClientRectangle. OnPaint first clears
 * the client area with BackColor, then builds one path for the body fill and border and, when
 * enabled, a shorter path for the top band.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Windows.Forms.Design;
namespace App.Layouts
{
	/// <summary>
	/// ParentControlDesigner lets the Windows Forms designer drop child controls into this panel.
	/// </summary>
	[Designer("System.Windows.Forms.Design.ParentControlDesigner, System.Design", typeof(IDesigner))]
	public class RoundedPanel : Theme.TransparentUserControl
	{
		private Color borderColor = Color.FromArgb(153, 187, 232);
		private bool showBorder;
		private bool bottomBorder = true;
		private bool topBorder = true;
		private bool leftBorder = true;
		private bool rightBorder = true;
		/// <summary>
		/// Used both as the pen width and for the inset and the outward shift of hidden sides in
		/// OnPaint.
		/// </summary>
		private int borderWidth = 1;
		/// <summary>
		/// Both gradient colors start with the same value, giving a flat fill until one of them is
		/// changed.
		/// </summary>
		private Color gradientTopColor = Color.FromArgb(239, 239, 235);
		private Color gradientBottomColor = Color.FromArgb(239, 239, 235);
		private int cornerRadius = 5;
		private bool roundTopCorners;
		private bool roundBottomCorners;
		private bool roundLeftCorners;
		private bool roundRightCorners;
		private bool showPressedFill;
		private Color pressedTopColor = Color.FromArgb(231, 231, 231);
		private Color pressedBottomColor = Color.FromArgb(249, 249, 249);
		/// <summary>
		/// Height in pixels of the top band drawn when showPressedFill is set. It is adjusted by
		/// the same border offsets as the main rectangle.
		/// </summary>
		private int pressedHeight = 7;
		[Category("Gecko")]
		[DefaultValue(typeof(Color), "0xE7E7E7")]
		public virtual Color PressedTopColor
		{
			get
			{
				Color color = pressedTopColor;
				return color;
			}
			set
			{
				pressedTopColor = value;
				Invalidate();
			}
		}
		[Category("Gecko")]
		[DefaultValue(typeof(Color), "0xF9F9F9")]
		public virtual Color PressedBottomColor
		{
			get
			{
				Color color = pressedBottomColor;
				return color;
			}
			set
			{
				pressedBottomColor = value;
				Invalidate();
			}
		}
		[Category("Gecko")]
		[DefaultValue(typeof(int), "7")]
		public virtual int PressedHeight
		{
			get
			{
				int num = pressedHeight;
				return num;
			}
			set
			{
				pressedHeight = value;
				Invalidate();
			}
		}
		[Category("Gecko")]
		[DefaultValue(typeof(bool), "False")]
		public virtual bool ShowPressedFill
		{
			get
			{
				bool flag = showPressedFill;
				return flag;
			}
			set
			{
				showPressedFill = value;
				Invalidate();
			}
		}
		[Category("Gecko")]
		[Description("The color to use for the top portion of the gradient fill of the component.")]
		[DefaultValue(typeof(Color), "0xEFEFEB")]
		public virtual Color GradientTopColor
		{
			get
			{
				Color color = gradientTopColor;
				return color;
			}
			set
			{
				gradientTopColor = value;
				Invalidate();
			}
		}
		[Category("Gecko")]
		[Description("The color to use for the bottom portion of the gradient fill of the panel.")]
		[DefaultValue(typeof(Color), "0xEFEFEB")]
		public virtual Color GradientBottomColor
		{
			get
			{
				Color color = gradientBottomColor;
				return color;
			}
			set
			{
				gradientBottomColor = value;
				Invalidate();
			}
		}
		[Category("Gecko")]
		[Description("The color to use for the border.")]
		[DefaultValue(typeof(Color), "0x99BBE8")]
		public virtual Color BorderColor
		{
			get
			{
				Color color = borderColor;
				return color;
			}
			set
			{
				borderColor = value;
				Invalidate();
			}
		}
		[Category("Gecko")]
		[Description("True if there should be a border")]
		[DefaultValue(false)]
		public virtual bool ShowBorder
		{
			get
			{
				bool flag = showBorder;
				return flag;
			}
			set
			{
				showBorder = value;
				Invalidate();
			}
		}
		[Category("Gecko")]
		[Description("True if the bottom of the control should have a border.")]
		[DefaultValue(true)]
		public virtual bool BottomBorder
		{
			get
			{
				bool flag = bottomBorder;
				return flag;
			}
			set
			{
				bottomBorder = value;
				Invalidate();
			}
		}
		[Category("Gecko")]
		[Description("True if the top of the control should have a border.")]
		[DefaultValue(true)]
		public virtual bool TopBorder
		{
			get
			{
				bool flag = topBorder;
				return flag;
			}
			set
			{
				topBorder = value;
				Invalidate();
			}
		}
		[Category("Gecko")]
		[Description("True if the left of the control should have a border.")]
		[DefaultValue(true)]
		public virtual bool LeftBorder
		{
			get
			{
				bool flag = leftBorder;
				return flag;
			}
			set
			{
				leftBorder = value;
				Invalidate();
			}
		}
		[Category("Gecko")]
		[Description("True if the right of the control should have a border.")]
		[DefaultValue(true)]
		public virtual bool RightBorder
		{
			get
			{
				bool flag = rightBorder;
				return flag;
			}
			set
			{
				rightBorder = value;
				Invalidate();
			}
		}
		[Category("Gecko")]
		[Description("Set to the width of the border.")]
		[DefaultValue(1)]
		public virtual int BorderWidth
		{
			get
			{
				int num = borderWidth;
				return num;
			}
			set
			{
				borderWidth = value;
				Invalidate();
			}
		}
		[Category("Gecko")]
		[Description("The radius to use for the rounded corners.")]
		[DefaultValue(5)]
		public int CornerRadius
		{
			get
			{
				int num = cornerRadius;
				return num;
			}
			set
			{
				cornerRadius = value;
				Invalidate();
			}
		}
		[Category("Gecko")]
		[Description("The top of the button should have rounded corners.")]
		[DefaultValue(false)]
		public bool RoundTopCorners
		{
			get
			{
				bool flag = roundTopCorners;
				return flag;
			}
			set
			{
				roundTopCorners = value;
				Invalidate();
			}
		}
		[Category("Gecko")]
		[Description("The bottom of the button should have rounded corners.")]
		[DefaultValue(false)]
		public bool RoundBottomCorners
		{
			get
			{
				bool flag = roundBottomCorners;
				return flag;
			}
			set
			{
				roundBottomCorners = value;
				Invalidate();
			}
		}
		[Category("Gecko")]
		[Description("The left of the button should have rounded corners.")]
		[DefaultValue(false)]
		public bool RoundLeftCorners
		{
			get
			{
				bool flag = roundLeftCorners;
				return flag;
			}
			set
			{
				roundLeftCorners = value;
				Invalidate();
			}
		}
		[Category("Gecko")]
		[Description("The right of the button should have rounded corners.")]
		[DefaultValue(false)]
		public bool RoundRightCorners
		{
			get
			{
				bool flag = roundRightCorners;
				return flag;
			}
			set
			{
				roundRightCorners = value;
				Invalidate();
			}
		}
		private IContainer components;
		protected override void OnPaint(PaintEventArgs c)
		{
			Graphics graphics = c.Graphics;
			using (SolidBrush solidBrush = new SolidBrush(BackColor))
			{
				graphics.FillRectangle(solidBrush, ClientRectangle);
			}
			graphics.SmoothingMode = SmoothingMode.AntiAlias;
			// Skips all path and gradient work when the client area is 1 pixel or less in either
			// direction. The BackColor fill above has already run.
			if (ClientRectangle.Width - 1 <= 0 || ClientRectangle.Height - 1 <= 0)
			{
				return;
			}
			// Offsets for hidden sides. Each pushes that edge of the path outward by borderWidth,
			// so its stroke falls outside the client area and is clipped. num extends the bottom,
			// num2 raises the top, num3 moves the left edge left and num4 extends the right.
			int num = 0;
			int num2 = 0;
			int num3 = 0;
			int num4 = 0;
			if (!bottomBorder)
			{
				num = borderWidth;
			}
			if (!topBorder)
			{
				num2 = -borderWidth;
			}
			if (!leftBorder)
			{
				num3 = -borderWidth;
			}
			if (!rightBorder)
			{
				num4 = borderWidth;
			}
			// Half the border width insets the path so a pen centred on it stays inside the
			// control. Example: for a 100 by 30 client with borderWidth 2 and all sides on, the
			// inset is 1 and the rectangle is 1,1,98,28. With TopBorder off, Y becomes 0-2+1 = -1
			// and the height 30+2-2 = 30, putting the top stroke at -2..0, above the visible area.
			// With borderWidth 1 the cast truncates 0.5 to 0, giving 0,0,99,29.
			float num5 = (float)borderWidth / 2f;
			Rectangle rectangle = new Rectangle(ClientRectangle.X + num3 + (int)num5, ClientRectangle.Y + num2 + (int)num5, ClientRectangle.Width + num4 + -num3 - (int)(num5 * 2f), ClientRectangle.Height + num + -num2 - (int)(num5 * 2f));
			// The corner flags are passed in top, right, bottom, left order. The same path is
			// filled and, if showBorder is set, stroked, so the border follows the rounded shape
			// exactly.
			using (GraphicsPath path = Theme.RoundedRectangle.CreateRoundedPathWithCorners(rectangle, cornerRadius, 0, roundTopCorners, roundRightCorners, roundBottomCorners, roundLeftCorners))
			{
				using (LinearGradientBrush linearGradientBrush = new LinearGradientBrush(rectangle, gradientTopColor, gradientBottomColor, LinearGradientMode.Vertical))
				{
					graphics.FillPath(linearGradientBrush, path);
				}
				if (showBorder)
				{
					using (Pen pen = new Pen(borderColor, borderWidth))
					{
						graphics.DrawPath(pen, path);
					}
				}
			}
			if (!showPressedFill)
			{
				return;
			}
			// The top band reuses the main rectangle's left, top and width. Its height is
			// pressedHeight adjusted by the same hidden-side offsets and inset. With the defaults
			// (height 7, borderWidth 1, all sides on) that is 7+0+0-1 = 6.
			Rectangle rect = new Rectangle(ClientRectangle.X + num3 + (int)num5, ClientRectangle.Y + num2 + (int)num5, ClientRectangle.Width + num4 + -num3 - (int)(num5 * 2f), pressedHeight + num + -num2 - (int)(num5 * 2f));
			// Bottom corners are never rounded here, so the band meets the body fill with a
			// straight edge.
			using (GraphicsPath path2 = Theme.RoundedRectangle.CreateRoundedPathWithCorners(rect, cornerRadius, 0, roundTopCorners, roundRightCorners, false, roundLeftCorners))
			{
				// The rectangle grows by one pixel only after the path is built, so the gradient
				// brush spans one row more than the shape it fills.
				rect.Height++;
				using (LinearGradientBrush linearGradientBrush2 = new LinearGradientBrush(rect, pressedTopColor, pressedBottomColor, LinearGradientMode.Vertical))
				{
					graphics.FillPath(linearGradientBrush2, path2);
				}
			}
		}
		/// <summary>
		/// Every painted rectangle comes from ClientRectangle, so a size change needs a full
		/// repaint.
		/// </summary>
		protected override void OnResize(EventArgs c)
		{
			Invalidate();
			base.OnResize(c);
		}
		public RoundedPanel()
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
			Name = App2.ResourceStrings.RoundedPanelName();
			ResumeLayout(false);
		}
	}
}
