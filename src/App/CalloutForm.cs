/*
 * A borderless, rounded window drawn entirely by hand: an optional themed header with title and
 * icon, a glow strip under it, a footer band that can carry a message, and a themed frame. OnLoad
 * wires the mouse handlers once, and OnFormClosing removes them again. The form, and any control
 * passed to HookDragEvents, moves the window when dragged. If Resizable is true at load, presses
 * within six pixels of an edge resize the window instead. The hover zone kept by
 * DetectResizeGripPosition decides whether a press starts a drag or a resize. Every resize
 * rebuilds the rounded clip region, and ShowFooterText and HideFooter grow and shrink the window
 * around the footer message.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing.Drawing2D;
using App.Layouts;
using Concurrency;
using Theme;
using Utilities;
using ResizeZone = Theme.ResizeEdge;

namespace App
{
	namespace Components
	{
		public class CalloutForm : BorderlessForm
		{

			#region Members

			private bool m_Resizable;
			private ThemeKind m_Theme;
			private bool m_ShowGlow;
			private bool m_ShowHeader;
			private bool m_ShowFooter;

			/// <summary>
			/// Native region handle currently applied to the window, kept so OnResize can delete it
			/// once a replacement exists; 0 means none has been created yet.
			/// </summary>
			private long m_RegionHandle = 0;
			/// <summary>
			/// Edge or corner under the pointer while no resize is under way, set by
			/// DetectResizeGripPosition; None also lets a press start a window drag.
			/// </summary>
			private ResizeZone m_HoverZone = ResizeZone.None;
			/// <summary>
			/// Edge being dragged: copied from the hover zone on mouse down and cleared on mouse
			/// up; while it is not None, mouse moves resize instead of probing edges.
			/// </summary>
			private ResizeZone m_ActiveZone = ResizeZone.None;
			/// <summary>
			/// Pointer position in screen coordinates at the press that began a resize;
			/// ResizeByGrip measures its offsets from here.
			/// </summary>
			private System.Drawing.Point m_ResizeStartLocation = new System.Drawing.Point(0, 0);
			private System.Drawing.Size m_ResizeStartSize = new System.Drawing.Size(0, 0);
			/// <summary>
			/// True from a press outside any resize zone until mouse up or click; while set, mouse
			/// moves drag the window.
			/// </summary>
			private bool m_mouseDown = false;

			/// <summary>
			/// Guards OnLoad so handlers are hooked only once per load and close cycle;
			/// OnFormClosing clears it after unhooking.
			/// </summary>
			private bool m_Initialized = false;

			/// <summary>
			/// Press position in the sender's client coordinates, the grab offset kept under the
			/// cursor while dragging.
			/// </summary>
			private Point m_MouseDownLocation = new Point(0, 0);

			private string m_Title = App2.ResourceStrings.DefaultTitle();
			private string m_Caption = App2.ResourceStrings.DefaultCaption();
			private Image m_Icon = null;
			private string m_FooterText = null;
			/// <summary>
			/// Window height saved when a footer message first appears, restored by HideFooter.
			/// </summary>
			private int m_HeightWithoutFooter = 0;

			/// <summary>
			/// Content control whose bottom anchor is lifted while the footer changes the window
			/// height, so its own height stays put; may be null.
			/// </summary>
			protected Control contentHost = null;
			private IContainer components = null;

			#endregion

			[DefaultValue(typeof(Color), "0x333333")]
			public override Color ForeColor
			{
				get { return base.ForeColor; }
				set { base.ForeColor = value; }
			}

			[DefaultValue(typeof(Font), "Segoe UI, 9.75pt")]
			public override Font Font
			{
				get { return base.Font; }
				set { base.Font = value; }
			}

			/// <summary>
			/// Each of these setters stores the value and invalidates, so the next paint picks it
			/// up; none of them changes the size or the hooked handlers.
			/// </summary>
			[Category("Gecko")]
			[DefaultValue(typeof(ThemeKind), "Default")]
			public ThemeKind Theme
			{
				get { return this.m_Theme; }
				set
				{
					this.m_Theme = value;
					this.Invalidate();
				}
			}

			[Category("Gecko")]
			[DefaultValue("Title")]
			public string Title
			{
				get { return this.m_Title; }
				set
				{
					this.m_Title = value;
					this.Invalidate();
				}
			}

			[Category("Gecko")]
			[DefaultValue("")]
			public string Caption
			{
				get { return this.m_Caption; }
				set
				{
					this.m_Caption = value;
					this.Invalidate();
				}
			}

			[Category("Gecko")]
			[DefaultValue(null)]
			public new Image Icon
			{
				get { return this.m_Icon; }
				set
				{
					this.m_Icon = value;
					this.Invalidate();
				}
			}

			[Category("Gecko")]
			[DefaultValue(false)]
			public bool ShowGlow
			{
				get { return this.m_ShowGlow; }
				set
				{
					this.m_ShowGlow = value;
					this.Invalidate();
				}
			}

			[Category("Gecko")]
			[DefaultValue(true)]
			public bool ShowHeader
			{
				get { return this.m_ShowHeader; }
				set
				{
					this.m_ShowHeader = value;
					this.Invalidate();
				}
			}

			[Category("Gecko")]
			[DefaultValue(true)]
			public bool ShowFooter
			{
				get { return this.m_ShowFooter; }
				set
				{
					this.m_ShowFooter = value;
					this.Invalidate();
				}
			}

			/// <summary>
			/// Only its value at load decides whether resize handlers are hooked; changing it later
			/// only alters the border drawn by DrawWindowBorder.
			/// </summary>
			[Category("Gecko")]
			[DefaultValue(false)]
			public bool Resizable
			{
				get { return this.m_Resizable; }
				set
				{
					this.m_Resizable = value;
					this.Invalidate();
				}
			}

			/// <summary>
			/// True while a message set by ShowFooterText has not been cleared by HideFooter,
			/// whatever the value of ShowFooter.
			/// </summary>
			public bool HasFooter()
			{
				return m_FooterText != null;
			}

			#region Constructor

			/// <summary>
			/// Fields are set after InitializeComponent, so these values are the starting point:
			/// header and footer bands shown, glow and resizing off.
			/// </summary>
			public CalloutForm()
			{
				InitializeComponent();

				this.ShowInTaskbar = false;
				base.ForeColor = ThemeDefaults.TextColor;
				base.Font = ThemeDefaults.DefaultFont();
				this.m_Resizable = false;
				this.m_ShowHeader = true;
				this.m_ShowGlow = false;
				this.m_ShowFooter = true;
				this.m_Theme = ThemeKind.Default;
			}

			#endregion // #Constructor

			#region Visual effects

			/// <summary>
			/// Sets the window height from the lowest bottom edge among the visible children of c
			/// that are not in excluded, plus TabHeight and 15 pixels. A child at Top 40 with
			/// Height 100 gives 140, so with a TabHeight of 30 the window becomes 185 tall. With no
			/// qualifying children the height is TabHeight plus 15.
			/// </summary>
			protected void ResizeToContent(Control c, UniqueSet<Control> excluded)
			{
				int maxY = 0;

				foreach (Control ctrl in c.Controls)
				{
					if (ctrl.Visible && !excluded.Contains(ctrl))
					{
						int ctrlTop = ctrl.Top + ctrl.Height;

						if (ctrlTop > maxY)
							maxY = ctrlTop;
					}
				}

				this.Height = maxY + ThemeDefaults.TabHeight + 15;
			}

			/// <summary>
			/// Makes c a drag handle for the window; OnLoad hooks the form itself, and subclasses
			/// can hook child controls the same way.
			/// </summary>
			protected void HookDragEvents(Control c)
			{
				c.MouseDown += new MouseEventHandler(OnControlMouseDown);
				c.MouseMove += new MouseEventHandler(OnControlMouseMove);
				c.MouseUp += new MouseEventHandler(OnControlMouseUp);
				c.Click += new System.EventHandler(OnControlClick);
			}

			/// <summary>
			/// Removal works because delegates built from the same method and target compare equal,
			/// so these new instances match the ones added.
			/// </summary>
			protected void UnhookDragEvents(Control c)
			{
				c.MouseDown -= new MouseEventHandler(OnControlMouseDown);
				c.MouseMove -= new MouseEventHandler(OnControlMouseMove);
				c.MouseUp -= new MouseEventHandler(OnControlMouseUp);
				c.Click -= new System.EventHandler(OnControlClick);
			}

			/// <summary>
			/// A click also ends any drag, so the press state cannot outlive the gesture.
			/// </summary>
			private void OnControlClick(object sender, EventArgs e)
			{
				this.m_mouseDown = false;
			}

			private void OnControlMouseDown(object sender, MouseEventArgs e)
			{
				// Presses on a resize edge are left to OnFormMouseDown, so one press never both
				// resizes and moves the window.
				if (m_HoverZone == ResizeZone.None)
				{
					this.m_mouseDown = true;
					this.m_MouseDownLocation = e.Location;
				}
			}

			private void OnControlMouseUp(object sender, MouseEventArgs e)
			{
				this.m_mouseDown = false;
			}

			private void OnControlMouseMove(object sender, MouseEventArgs e)
			{
				if (this.m_mouseDown)
				{
					// The new location is the pointer's screen position minus the grab offset:
					// grabbing at (50, 10) and moving the pointer to screen (650, 310) puts the
					// window at (600, 300). The form is borderless, so its client and window
					// origins coincide.
					Point screenPosition = this.PointToScreen(e.Location);
					this.Location = new Point(screenPosition.X - m_MouseDownLocation.X, screenPosition.Y - m_MouseDownLocation.Y);
				}
			}

			#endregion

			#region Window resize

			/// <summary>
			/// Form-level handlers do the resizing. Every descendant present at this moment also
			/// gets a MouseEnter hook, because the form stops receiving mouse moves once the
			/// pointer passes onto a child. Controls added later are not covered.
			/// </summary>
			private void HookResizeEvents()
			{
				MouseDown += new MouseEventHandler(OnFormMouseDown);
				MouseMove += new MouseEventHandler(OnFormMouseMove);
				MouseUp += new MouseEventHandler(OnFormMouseUp);

				foreach (Control ctrl in Controls)
					HookChildEnter(ctrl);
			}

			/// <summary>
			/// Recurses through the whole child tree of c.
			/// </summary>
			private void HookChildEnter(Control c)
			{
				c.MouseEnter += new EventHandler(OnChildMouseEnter);

				foreach (Control ctrl in c.Controls)
					HookChildEnter(ctrl);
			}

			private void UnhookResizeEvents()
			{
				MouseDown -= new MouseEventHandler(OnFormMouseDown);
				MouseMove -= new MouseEventHandler(OnFormMouseMove);
				MouseUp -= new MouseEventHandler(OnFormMouseUp);

				foreach (Control ctrl in Controls)
					UnhookChildEnter(ctrl);
			}

			protected void UnhookChildEnter(Control c)
			{
				c.MouseEnter -= new EventHandler(OnChildMouseEnter);

				foreach (Control ctrl in c.Controls)
					UnhookChildEnter(ctrl);
			}

			/// <summary>
			/// Captures the zone, the pointer's screen position and the window size at the press;
			/// ResizeByGrip measures every later move against these.
			/// </summary>
			private void OnFormMouseDown(object sender, MouseEventArgs e)
			{
				if (m_Resizable)
				{
					this.m_ActiveZone = this.m_HoverZone;
					this.m_ResizeStartLocation = this.PointToScreen(e.Location);
					this.m_ResizeStartSize = this.Size;
				}
			}

			private void OnChildMouseEnter(object sender, EventArgs e)
			{
				// After the pointer leaves an edge for a child, no more form mouse moves arrive to
				// clear the hover zone, so it is cleared here and the cursor restored.
				if (m_Resizable && this.m_HoverZone != ResizeZone.None)
				{
					this.m_HoverZone = ResizeZone.None;
					this.Cursor = Cursors.Default;
				}
			}

			private void OnFormMouseMove(object sender, MouseEventArgs e)
			{
				if (m_Resizable)
				{
					// Before a press, moves only update the hover zone and cursor; after one, they
					// resize.
					if (this.m_ActiveZone == ResizeZone.None)
						DetectResizeGripPosition(e);
					else
						ResizeByGrip(e);
				}
			}

			private void OnFormMouseUp(object sender, MouseEventArgs e)
			{
				if (m_Resizable)
				{
					this.m_ActiveZone = ResizeZone.None;
				}
			}

			private void DetectResizeGripPosition(MouseEventArgs e)
			{
				// Grip bands are six pixels wide on every side: with a Width of 374, the left band
				// is X 0 to 5 and the right band X 368 to 373. When two bands overlap, the corner
				// zone is chosen rather than either edge.
				bool regionLeft = e.Location.X < 6;
				bool regionRight = e.Location.X > this.Width - 7;
				bool regionTop = e.Location.Y < 6;
				bool regionBottom = e.Location.Y > this.Height - 7;

				if (regionLeft)
				{
					if (regionTop)
					{
						this.m_HoverZone = ResizeZone.TopLeft;
						this.Cursor = Cursors.SizeNWSE;
					}
					else if (regionBottom)
					{
						this.m_HoverZone = ResizeZone.BottomLeft;
						this.Cursor = Cursors.SizeNESW;
					}
					else
					{
						this.m_HoverZone = ResizeZone.Left;
						this.Cursor = Cursors.SizeWE;
					}
				}
				else if (regionRight)
				{
					if (regionTop)
					{
						this.m_HoverZone = ResizeZone.TopRight;
						this.Cursor = Cursors.SizeNESW;
					}
					else if (regionBottom)
					{
						this.m_HoverZone = ResizeZone.BottomRight;
						this.Cursor = Cursors.SizeNWSE;
					}
					else
					{
						this.m_HoverZone = ResizeZone.Right;
						this.Cursor = Cursors.SizeWE;
					}
				}
				else if (regionTop)
				{
					this.m_HoverZone = ResizeZone.Top;
					this.Cursor = Cursors.SizeNS;
				}
				else if (regionBottom)
				{
					this.m_HoverZone = ResizeZone.Bottom;
					this.Cursor = Cursors.SizeNS;
				}
				else
				{
					// Outside all bands the zone is None, which lets a press start a drag.
					this.m_HoverZone = ResizeZone.None;
					this.Cursor = Cursors.Default;
				}
			}

			private void ResizeByGrip(MouseEventArgs e)
			{
				// Offsets are measured from the press rather than from the previous move, so each
				// move computes the bounds afresh.
				System.Drawing.Point p = this.PointToScreen(e.Location);
				System.Drawing.Point offset = new Point(p.X - m_ResizeStartLocation.X, p.Y - m_ResizeStartLocation.Y);

				// Layout of the whole tree is suspended while several bounds properties change. It
				// is resumed in finally, even if a setter throws.
				this.PauseControlRendering(this);

				try
				{
					switch (this.m_ActiveZone)
					{
						// Left-side grips put the left edge at the pointer's current screen X,
						// which is the start plus the offset. They grow the width by as much as
						// the pointer moved left: dragging 20 pixels left from a width of 374
						// gives an offset of -20 and a width of 394. Top grips work the same way
						// on Y and Height.
						case ResizeZone.Left:
							this.Left = this.m_ResizeStartLocation.X + offset.X;
							this.Width = this.m_ResizeStartSize.Width - offset.X;
							break;

						case ResizeZone.Right:
							this.Width = this.m_ResizeStartSize.Width + offset.X;
							break;

						case ResizeZone.Top:
							this.Top = this.m_ResizeStartLocation.Y + offset.Y;
							this.Height = this.m_ResizeStartSize.Height - offset.Y;
							break;

						case ResizeZone.Bottom:
							this.Height = this.m_ResizeStartSize.Height + offset.Y;
							break;

						case ResizeZone.TopLeft:
							this.Top = this.m_ResizeStartLocation.Y + offset.Y;
							this.Height = this.m_ResizeStartSize.Height - offset.Y;
							this.Left = this.m_ResizeStartLocation.X + offset.X;
							this.Width = this.m_ResizeStartSize.Width - offset.X;
							break;

						case ResizeZone.TopRight:
							this.Top = this.m_ResizeStartLocation.Y + offset.Y;
							this.Height = this.m_ResizeStartSize.Height - offset.Y;
							this.Width = this.m_ResizeStartSize.Width + offset.X;
							break;

						case ResizeZone.BottomLeft:
							this.Height = this.m_ResizeStartSize.Height + offset.Y;
							this.Left = this.m_ResizeStartLocation.X + offset.X;
							this.Width = this.m_ResizeStartSize.Width - offset.X;
							break;

						case ResizeZone.BottomRight:
							this.Height = this.m_ResizeStartSize.Height + offset.Y;
							this.Width = this.m_ResizeStartSize.Width + offset.X;
							break;
					}
				}
				finally
				{
					this.ResumeControlRendering(this);
				}
			}

			/// <summary>
			/// Suspends layout on c and every descendant; each call must be paired with
			/// ResumeControlRendering on the same tree.
			/// </summary>
			private void PauseControlRendering(Control c)
			{
				c.SuspendLayout();

				foreach (Control ctrl in c.Controls)
					PauseControlRendering(ctrl);
			}

			private void ResumeControlRendering(Control c)
			{
				c.ResumeLayout();

				foreach (Control ctrl in c.Controls)
					ResumeControlRendering(ctrl);
			}

			#endregion

			#region Painting

			/// <summary>
			/// Handlers are hooked only on the first load after construction or closing, and resize
			/// handlers only when Resizable is true at that point. m_ParentHandle is static, so
			/// every instance that loads while it is non-zero registers the same handle.
			/// </summary>
			protected override void OnLoad(EventArgs e)
			{
				if (this.m_Initialized == false)
				{
					if (this.Resizable)
						HookResizeEvents();

					HookDragEvents(this);
					this.m_Initialized = true;
				}

				if (m_ParentHandle != IntPtr.Zero)
				{
					HandleRegistry.Register(m_ParentHandle);
				}

				base.OnLoad(e);
			}

			/// <summary>
			/// The base call runs first, so Cancel reflects every closing handler. Handlers are
			/// removed only when the close goes ahead, and clearing m_Initialized lets a later load
			/// hook them again.
			/// </summary>
			protected override void OnFormClosing(FormClosingEventArgs e)
			{
				base.OnFormClosing(e);

				if (this.m_Initialized && !e.Cancel)
				{
					if (this.Resizable)
						UnhookResizeEvents();

					UnhookDragEvents(this);
					this.m_Initialized = false;
				}
			}

			protected override void OnResize(EventArgs e)
			{
				base.OnResize(e);

				// The region is rebuilt at the new size on every resize. The previous handle is
				// saved first and deleted in finally, after the new region has been applied, and
				// it is deleted even if building the new one fails.
				long handle = m_RegionHandle;

				try
				{
					m_RegionHandle = i.GdiNative.CreateRoundRectRgn(0, 0, this.Width + 1, this.Height + 1, StyleFactory.DefaultLevel, StyleFactory.DefaultLevel);
					this.Region = System.Drawing.Region.FromHrgn(new IntPtr(m_RegionHandle));

					// During an active grip resize, the window and its children are repainted at
					// once instead of waiting for queued paint messages.
					if (m_ActiveZone != ResizeZone.None)
					{
						this.Invalidate(true);
						this.Update();
					}
				}
				finally
				{
					if (handle != 0)
					{
						i.GdiNative.DeleteObject(new IntPtr(handle));
					}
				}
			}

			protected override void OnPaint(PaintEventArgs e)
			{
				// Painting is skipped for an empty client area, where the gradient brushes below
				// cannot be created. The order matters: background, footer, header and glow strip,
				// then the border last so it lies on top of them all.
				if (this.ClientRectangle.Width != 0 && this.ClientRectangle.Height != 0)
				{
					e.Graphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
					DrawBackground(e.Graphics);
					DrawFooter(e.Graphics);
					DrawHeaderBackground(e.Graphics);
					DrawGlowStrip(e.Graphics);
					DrawWindowBorder(e.Graphics);
				}
			}

			private void DrawBackground(Graphics g)
			{
				// A gradient fills the window when any band is shown; with all three off, the
				// surface is plain white.
				if (this.m_ShowHeader || this.m_ShowFooter || this.m_ShowGlow)
				{
					using (LinearGradientBrush b = new LinearGradientBrush(this.ClientRectangle, ThemeDefaults.HoverColor, ThemeDefaults.PressColor, LinearGradientMode.Horizontal))
					{
						g.FillRectangle(b, this.ClientRectangle);
					}
				}
				else
				{
					using (SolidBrush b = new SolidBrush(Color.White))
					{
						g.FillRectangle(b, this.ClientRectangle);
					}
				}
			}

			private void DrawHeaderBackground(Graphics g)
			{
				if (this.m_ShowHeader)
				{
					// The header spans the full width at the top and is HeaderHeight tall; all of
					// its parts use the text style for the current theme.
					Rectangle headerRectangle = new Rectangle(0, 0, this.Width, ThemeDefaults.HeaderHeight);
					TextStyle style = StyleFactory.GetTextStyleForState(this.m_Theme);

					DrawHeaderBase(g, headerRectangle, style);
					DrawHeaderMainGradient(g, headerRectangle, style);
					DrawHeaderTitle(g, headerRectangle, style);
					DrawHeaderIcon(g, headerRectangle);
				}
			}

			private void DrawHeaderBase(Graphics g, Rectangle r, TextStyle style)
			{
				r = new Rectangle(r.X, r.Y, r.Width, r.Height);

				// Draws a two-color vertical gradient when both colors are set, otherwise a solid
				// back color, otherwise nothing.
				if (style.BorderColor != System.Drawing.Color.Empty && style.PressedColor != System.Drawing.Color.Empty)
				{
					using (LinearGradientBrush b = new LinearGradientBrush(r, style.BorderColor, style.PressedColor, LinearGradientMode.Vertical))
					{
						g.FillRectangle(b, r);
					}
				}
				else if (style.BackColor != System.Drawing.Color.Empty)
				{
					using (SolidBrush b = new SolidBrush(style.BackColor))
					{
						g.FillRectangle(b, r);
					}
				}
			}

			private void DrawHeaderMainGradient(Graphics g, Rectangle r, TextStyle style)
			{
				Rectangle a = new Rectangle(r.Location, r.Size);
				a.Y--;

				DrawingHelper.DrawBorders(g, a, style.HighlightColors);
			}

			private void DrawHeaderTitle(Graphics g, Rectangle r, TextStyle style)
			{
				// The title starts 10 pixels in, or past the icon and another 10 pixels when an
				// icon is set. Its Y is half the header height plus the number of theme gradient
				// colors: a 30-pixel header with two colors gives 17.
				int x = r.Left + 10;

				if (this.m_Icon != null)
				{
					x += ThemeDefaults.ItemHeight + 10;
				}

				TextStyle stateStyle = StyleFactory.GetStyleForState(this.m_Theme);
				PointF p = new PointF(x, r.Height / 2 + stateStyle.GradientColors.Length);
				StringFormat sf = ThemeDefaults.EllipsisFormat();

				using (SolidBrush b = new SolidBrush(style.TextColor))
				{
					g.DrawString(this.m_Title, style.TextFont, b, p, sf);
				}
			}

			private void DrawHeaderIcon(Graphics g, Rectangle r)
			{
				if (this.m_Icon != null)
				{
					// The icon sits in a square as tall as the header at its left end, centered
					// and scaled to ItemHeight on each side.
					Rectangle rIcon = new Rectangle(0, 0, r.Height, r.Height);
					DrawingHelper.DrawImageCentered(g, rIcon, this.m_Icon, new Size(ThemeDefaults.ItemHeight, ThemeDefaults.ItemHeight));
				}
			}

			private void DrawGlowStrip(Graphics g)
			{
				if (ShowGlow)
				{
					// The strip sits directly under the header, or at the top when the header is
					// hidden, and is FooterHeight tall.
					int headerOffset = m_ShowHeader ? ThemeDefaults.HeaderHeight : 0;
					Rectangle strip = new Rectangle(0, headerOffset, this.Width, ThemeDefaults.FooterHeight);

					using (LinearGradientBrush b = new LinearGradientBrush(strip, ThemeDefaults.BackColor, ThemeDefaults.PanelColor, LinearGradientMode.Vertical))
					{
						g.FillRectangle(b, strip);
					}

					// Shadow lines fill the last rows of the strip, one per color, with the last
					// color on the bottom row: a strip from Y 30 with height 20 and three colors
					// draws rows 47, 48 and 49.
					for (int i = 0; i < ThemeDefaults.ShadowColors.Length; i++)
					{
						Pen p = new Pen(ThemeDefaults.ShadowColors[i]);
						int pHeight = strip.Top + strip.Height - ThemeDefaults.ShadowColors.Length + i;

						g.DrawLine(p, 1, pHeight, strip.Width, pHeight);
					}
				}
			}

			private void DrawFooter(Graphics g)
			{
				if (m_ShowFooter)
				{
					Size s = Size.Empty;
					// The band is TabHeight tall, plus the measured text height and PaddingTiny
					// when a message is set, and is pinned to the bottom edge. Its height is
					// recomputed from the current text on every paint.
					int htFooter = ThemeDefaults.TabHeight;

					if (m_FooterText != null)
					{
						MeasureFooterText(out s);
						htFooter += s.Height + ThemeDefaults.PaddingTiny;
					}

					Rectangle r = new Rectangle(0, this.Height - htFooter, this.Width, htFooter);

					DrawFooterBase(g, r);
					DrawFooterBorder(g, r);

					if (m_FooterText != null)
					{
						DrawFooterText(g, r, s);
					}
				}
			}

			private void DrawFooterBase(Graphics g, Rectangle r)
			{
				r = new Rectangle(r.X, r.Y, r.Width, r.Height);

				using (LinearGradientBrush b = new LinearGradientBrush(r, ThemeDefaults.ButtonBack, ThemeDefaults.InputBack, LinearGradientMode.Vertical))
				{
					g.FillRectangle(b, r);
				}
			}

			private void DrawFooterBorder(Graphics g, Rectangle r)
			{
				// Width and height are reduced by one because DrawRectangle covers one pixel
				// beyond them, which would push the right and bottom edges outside the band.
				Rectangle p = new Rectangle(r.Left, r.Top, r.Width - 1, r.Height - 1);

				using (Pen pen = new Pen(ThemeDefaults.SeparatorColor))
				{
					g.DrawRectangle(pen, p);
				}

				// Frame colors then overwrite the top rows of the band, one row per color starting
				// at its top edge.
				for (int i = 0; i < ThemeDefaults.FrameColors.Length; i++)
				{
					Pen pen = new Pen(ThemeDefaults.FrameColors[i]);
					int pHeight = r.Top + i;

					g.DrawLine(pen, r.Left, pHeight, r.Width, pHeight);
				}
			}

			private void DrawFooterText(Graphics g, Rectangle r, Size s)
			{
				// The text block is centered horizontally and sits PaddingTiny below the band's
				// top. Its icon is a PaddingMedium square at the block's left, and the text starts
				// PaddingSmall past the icon.
				int x = (r.Width - s.Width) / 2;
				Rectangle rt = new Rectangle(x, r.Y + ThemeDefaults.PaddingTiny, s.Width, s.Height);

				TextStyle style = StyleFactory.GetTextStyleForState(this.m_Theme);
				Rectangle im = new Rectangle(rt.X, rt.Y, ThemeDefaults.PaddingMedium, ThemeDefaults.PaddingMedium + 1);

				DrawingHelper.DrawImageCentered(g, im, ImageResources.Bitmap22(), new Size(ThemeDefaults.PaddingMedium, ThemeDefaults.PaddingMedium));

				Rectangle r3 = new Rectangle(rt.X + ThemeDefaults.PaddingSmall + ThemeDefaults.PaddingMedium, rt.Y, s.Width, s.Height);
				Font f1 = new Font(style.TextFont, FontStyle.Regular);

				StringFormat sf = ThemeDefaults.TopLeftEllipsisFormat();

				using (SolidBrush bb = new SolidBrush(Color.FromArgb(210, 0, 80)))
				{
					g.DrawString(this.m_FooterText, f1, bb, r3, sf);
				}
			}

			private void DrawWindowBorder(Graphics g)
			{
				// Resizable windows take a palette, a one-pixel corner inset and the palette's
				// first color for the corners. Other windows take the theme's gradient colors, an
				// inset equal to their count, and the last color. Either array must be non-empty,
				// since its first or last element is read.
				Rectangle sr = this.ClientRectangle;
				Rectangle r = new Rectangle(sr.Left, sr.Top, sr.Width - 1, sr.Height - 1);

				Color[] colors;

				int offsetX, offsetY;
				Color lineColor;

				if (m_Resizable)
				{
					colors = ThemeDefaults.GetPalette();
					offsetX = 1;
					offsetY = 1;
					lineColor = colors[0];
				}
				else
				{
					TextStyle style = StyleFactory.GetStyleForState(this.m_Theme);
					colors = style.GradientColors;

					offsetX = colors.Length;
					offsetY = colors.Length;
					lineColor = colors[colors.Length - 1];
				}

				DrawingHelper.DrawBorders(g, r, colors);

				// Resizable windows add an inner line that runs from the header's bottom down the
				// left side, across the bottom and back up the right, inset by the palette length
				// minus one.
				if (m_Resizable)
				{
					using (Pen p = new Pen(colors[0]))
					{
						g.DrawLine(p, colors.Length - 1, ThemeDefaults.HeaderHeight - 1, colors.Length - 1, this.Height - colors.Length);
						g.DrawLine(p, colors.Length - 1, this.Height - colors.Length, this.Width - colors.Length, this.Height - colors.Length);
						g.DrawLine(p, this.Width - colors.Length, this.Height - colors.Length, this.Width - colors.Length, ThemeDefaults.HeaderHeight - 1);
					}
				}

				using (Pen p = new Pen(lineColor))
				{
					// Draws a short two-pixel diagonal at each of the four corners, inset by the
					// offsets.
					g.DrawLine(p, offsetX - 1, offsetY - 1, offsetX, offsetY);
					g.DrawLine(p, this.Width - offsetX, offsetY, this.Width - offsetX - 1, offsetY);
					g.DrawLine(p, offsetX - 1, this.Height - offsetY, offsetX, this.Height - offsetY - 1);
					g.DrawLine(p, this.Width - offsetX, this.Height - offsetY, this.Width - offsetX - 1, this.Height - offsetY - 1);
				}
			}

			#endregion

			#region Properties

			/// <summary>
			/// Only the first message changes the window. The current height is saved, the content
			/// host's bottom anchor is lifted so the added height goes to the footer alone, and the
			/// window grows by the message height plus PaddingTiny. It then moves up if it would
			/// pass the bottom of the screen's working area: with a working-area bottom of 1040 and
			/// a window bottom of 1060 it moves up 20. The text is stored before measuring, since
			/// MeasureFooterText reads the field. Later calls only replace the text and repaint.
			/// </summary>
			protected void ShowFooterText(string text)
			{
				DialogResult = DialogResult.None;

				bool footerPresent = m_FooterText != null;
				m_FooterText = text;

				if (!footerPresent)
				{
					m_HeightWithoutFooter = this.Height;
					DetachContentBottom();
					Size s;
					MeasureFooterText(out s);
					this.Height += s.Height + ThemeDefaults.PaddingTiny;

					Rectangle r = Screen.FromControl(this).WorkingArea;

					if (r.Bottom < this.Bounds.Bottom)
					{
						int viewportSizeBottom = this.Bounds.Bottom - r.Bottom;
						Point p = new Point(Location.X, Location.Y);
						p.Y -= viewportSizeBottom;
						Location = p;
					}

					AttachContentBottom();
				}

				Invalidate();
			}

			private void DetachContentBottom()
			{
				if (contentHost != null)
				{
					contentHost.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
				}
			}

			private void AttachContentBottom()
			{
				if (contentHost != null)
				{
					contentHost.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
				}
			}

			/// <summary>
			/// Restores the height saved by the first ShowFooterText, again with the content's
			/// bottom anchor lifted so only the footer space is removed; does nothing when no
			/// message is set.
			/// </summary>
			protected void HideFooter()
			{
				bool footerPresent = m_FooterText != null;

				if (footerPresent)
				{
					m_FooterText = null;
					DetachContentBottom();
					this.Height = m_HeightWithoutFooter;

					AttachContentBottom();

					Invalidate();
				}
			}

			/// <summary>
			/// Text wraps at the window width less PaddingTiny on both sides, the icon width and
			/// the gap after it. The result is rounded up to whole pixels and is never shorter than
			/// the PaddingMedium icon. Reading Handle creates the window handle if it does not
			/// exist yet.
			/// </summary>
			private void MeasureFooterText(out Size s)
			{
				TextStyle style = StyleFactory.GetTextStyleForState(m_Theme);

				int maxWidth = Width - ThemeDefaults.PaddingTiny * 2 - ThemeDefaults.PaddingMedium - ThemeDefaults.PaddingSmall;

				Font f = new Font(style.TextFont, FontStyle.Regular);

				SizeF sizeF;

				using (Graphics g = Graphics.FromHwnd(Handle))
				{
					sizeF = g.MeasureString(m_FooterText, f, maxWidth);
				}

				s = new Size((int)Math.Ceiling(sizeF.Width), (int)Math.Ceiling(sizeF.Height));
				s.Height = Math.Max(s.Height, ThemeDefaults.PaddingMedium);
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

			/// <summary> 
			/// This method is required for Windows Forms designer support.
			/// Do not change the contents of this method with the code editor.
			/// </summary>
			private void InitializeComponent()
			{
				this.SuspendLayout();
				// 
				// CalloutForm
				// 
				this.AutoScaleMode = AutoScaleMode.None;
				this.BackColor = Color.Gainsboro;
				this.ClientSize = new Size(374, 323);
				this.DoubleBuffered = true;
				this.FormBorderStyle = FormBorderStyle.None;
				base.Icon = LoadFormIcon();
				this.MinimumSize = new Size(100, 100);
				this.Name = App2.ResourceStrings.CalloutFormName();
				this.Text = App2.ResourceStrings.CalloutFormName();
				this.ResumeLayout(false);

			}

			/// <summary>
			/// Static, so one value is shared by every instance; OnLoad registers it when it is
			/// non-zero.
			/// </summary>
			private static IntPtr m_ParentHandle = IntPtr.Zero;

			#endregion // Component Designer generated Code
		}

	}

}
