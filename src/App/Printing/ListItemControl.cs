/*
 * A double-buffered list row that paints a colored body and a 20-pixel header showing its index,
 * an optional caption and up to four clickable glyph icons. Selection, validity and two color
 * flags decide which StyleSchemes palette UpdateVisuals builds into the three style fields, which
 * painting then reads; ApplyTheme instead sets a palette straight from a phase code. Each paint
 * records the icons' hit rectangles, and the mouse handlers test against them to raise Clicked,
 * Pressed, Released or Hovered. Child controls can be hooked so their focus and mouse activity
 * focuses, selects or toggles this row.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Threading;
using System.Windows.Forms;
using App.Xml;
using Theme;

namespace App.Printing
{
	/// <summary>
	/// Subscriptions go through Add/Remove methods rather than event declarations, so callers
	/// register with calls such as AddClicked(handler).
	/// </summary>
	public class ListItemControl : UserControl
	{
		public const char CloseGlyph = '✖';

		public const char DownGlyph = '▼';

		public const char UpGlyph = '▲';

		/// <summary>
		/// The three styles are always rebuilt together by one StyleSchemes call: normal for the
		/// body, header for the top strip and its text, glyph for the icon characters.
		/// </summary>
		private TextStyle normalStyle;

		private TextStyle headerStyle;

		private TextStyle glyphStyle;

		/// <summary>
		/// Each handler field holds the combined delegate for one event; null means no subscribers,
		/// and the Add/Remove methods swap it atomically.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private EventHandler clickedHandler;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private EventHandler refreshedHandler;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private EventHandler valueChangedHandler;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private EventHandler pressedHandler;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private EventHandler releasedHandler;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private EventHandler hoveredHandler;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private EventHandler selectedHandler;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private EventHandler deselectedHandler;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private EventHandler toggledHandler;

		/// <summary>
		/// OnValueChanged hands these to subscribers rather than its own argument, and resets them
		/// to Empty after each raise.
		/// </summary>
		private EventArgs pendingValueChangedArgs = EventArgs.Empty;

		/// <summary>
		/// Starts at 1, matching the DefaultValue attribute, so IsEvenIndex is false for a new row
		/// and it gets the odd neutral scheme.
		/// </summary>
		private int index = 1;

		/// <summary>
		/// showCloseButton gates the first icon and canMove gates the second and third inside their
		/// Set…Visible methods; changing these later does not recompute the visibility flags.
		/// </summary>
		private bool showCloseButton = true;

		private bool canMove = true;

		private bool focused;

		private bool selected;

		private bool valid = true;

		/// <summary>
		/// Set while Clicked handlers run from OnMouseClick, so a nested click during that time
		/// does not raise Clicked again.
		/// </summary>
		private bool clickInProgress;

		private bool useStandardColors = true;

		private bool useCustomHighlight;

		/// <summary>
		/// Read by PaintHeader; the first three are changed only by their setters, which request no
		/// repaint.
		/// </summary>
		private bool firstIconVisible;

		private bool secondIconVisible;

		private bool thirdIconVisible;

		private bool fourthIconVisible;

		private string caption = string.Empty;

		/// <summary>
		/// Hit rectangles written by PaintHeader on each paint (empty when the icon is hidden) and
		/// read by OnMouseMove and OnMouseClick, so before the first paint no icon responds.
		/// </summary>
		private Rectangle firstIconBounds = default(Rectangle);

		private Rectangle secondIconBounds = default(Rectangle);

		private Rectangle thirdIconBounds = default(Rectangle);

		private Rectangle fourthIconBounds = default(Rectangle);

		private IContainer components = null;

		/// <summary>
		/// Reflects whichever scheme UpdateVisuals or ApplyTheme built last.
		/// </summary>
		public Color GetNormalColor()
		{
			return normalStyle.BackColor;
		}

		[Category("Gecko")]
		[Description("The index of this control in a list.")]
		[DefaultValue(1)]
		public int Index
		{
			get
			{
				int result = index;
				return result;
			}
			set
			{
				index = value;
				// The palette is rebuilt because the neutral scheme depends on the index's parity.
				UpdateVisuals();
			}
		}

		/// <summary>
		/// 0 and 2 give true, 1 gives false; the C# remainder keeps the sign, so -3 % 2 is -1 and
		/// gives false.
		/// </summary>
		public bool IsEvenIndex()
		{
			return index % 2 == 0;
		}

		[Category("Gecko")]
		[Description("True to show the close button.")]
		[DefaultValue(true)]
		public bool ShowCloseButton
		{
			get
			{
				bool result = showCloseButton;
				return result;
			}
			set
			{
				showCloseButton = value;
				Invalidate();
			}
		}

		[Category("Gecko")]
		[Description("True if this item can move up or down.")]
		[DefaultValue(true)]
		public bool CanMove
		{
			get
			{
				bool result = canMove;
				return result;
			}
			set
			{
				canMove = value;
				Invalidate();
			}
		}

		[Category("Gecko")]
		[Description("True if this has the focus.")]
		[DefaultValue(false)]
		public new bool Focused
		{
			get
			{
				bool result = focused;
				return result;
			}
			set
			{
				// Goes through SetFocused, so setting the current value does nothing and a change
				// raises GotFocus or LostFocus.
				SetFocused(value);
			}
		}

		[Category("Gecko")]
		[Description("True if the contents of this are marked as valid.")]
		[DefaultValue(true)]
		public bool Valid
		{
			get
			{
				bool result = valid;
				return result;
			}
			set
			{
				SetValid(value);
			}
		}

		[Category("Gecko")]
		[Description("True if this is selected.")]
		[DefaultValue(false)]
		public bool Selected
		{
			get
			{
				bool result = selected;
				return result;
			}
			set
			{
				// Goes through SetSelected, which also clears focus when deselecting.
				SetSelected(value);
			}
		}

		[Category("Gecko")]
		[DefaultValue("")]
		public string Caption
		{
			get
			{
				string result = caption;
				return result;
			}
			set
			{
				// Null or blank captions are skipped when painting.
				caption = value;
				Invalidate();
			}
		}

		[Category("Gecko")]
		[Description("True if this item uses standard selected colors.")]
		[DefaultValue(true)]
		public bool UseStandardColors
		{
			get
			{
				bool result = useStandardColors;
				return result;
			}
			set
			{
				// Only repaints; the palette keeps its old scheme until UpdateVisuals runs again.
				useStandardColors = value;
				Invalidate();
			}
		}

		[Category("Gecko")]
		[Description("True if this item uses special highlighting colors instead of defaults.")]
		[DefaultValue(false)]
		public bool UseCustomHighlight
		{
			get
			{
				bool result = useCustomHighlight;
				return result;
			}
			set
			{
				// Like UseStandardColors, this does not rebuild the palette by itself.
				useCustomHighlight = value;
				Invalidate();
			}
		}

		/// <summary>
		/// Lock-free subscribe: combine onto a snapshot, then CompareExchange publishes it only if
		/// the field still holds that snapshot; if another thread changed it meanwhile, the
		/// returned value differs and the loop retries with it. Every Add/Remove method below
		/// follows this pattern for its own field.
		/// </summary>
		public void AddClicked(EventHandler value)
		{
			EventHandler previous;
			EventHandler current = clickedHandler;
			do
			{
				previous = current;
				EventHandler combined = (EventHandler)Delegate.Combine(previous, value);
				current = Interlocked.CompareExchange(ref clickedHandler, combined, previous);
			}
			while (current != previous);
		}

		/// <summary>
		/// Delegate.Remove drops the last occurrence of value; removing a handler that was never
		/// added leaves the list unchanged.
		/// </summary>
		public void RemoveClicked(EventHandler value)
		{
			EventHandler previous;
			EventHandler current = clickedHandler;
			do
			{
				previous = current;
				EventHandler remaining = (EventHandler)Delegate.Remove(previous, value);
				current = Interlocked.CompareExchange(ref clickedHandler, remaining, previous);
			}
			while (current != previous);
		}

		/// <summary>
		/// Refreshed is raised at the end of every UpdateVisuals.
		/// </summary>
		internal void AddRefreshed(EventHandler value)
		{
			EventHandler previous;
			EventHandler current = refreshedHandler;
			do
			{
				previous = current;
				EventHandler combined = (EventHandler)Delegate.Combine(previous, value);
				current = Interlocked.CompareExchange(ref refreshedHandler, combined, previous);
			}
			while (current != previous);
		}

		internal void RemoveRefreshed(EventHandler value)
		{
			EventHandler previous;
			EventHandler current = refreshedHandler;
			do
			{
				previous = current;
				EventHandler remaining = (EventHandler)Delegate.Remove(previous, value);
				current = Interlocked.CompareExchange(ref refreshedHandler, remaining, previous);
			}
			while (current != previous);
		}

		public void AddValueChanged(EventHandler value)
		{
			EventHandler previous;
			EventHandler current = valueChangedHandler;
			do
			{
				previous = current;
				EventHandler combined = (EventHandler)Delegate.Combine(previous, value);
				current = Interlocked.CompareExchange(ref valueChangedHandler, combined, previous);
			}
			while (current != previous);
		}

		public void RemoveValueChanged(EventHandler value)
		{
			EventHandler previous;
			EventHandler current = valueChangedHandler;
			do
			{
				previous = current;
				EventHandler remaining = (EventHandler)Delegate.Remove(previous, value);
				current = Interlocked.CompareExchange(ref valueChangedHandler, remaining, previous);
			}
			while (current != previous);
		}

		public void AddPressed(EventHandler value)
		{
			EventHandler previous;
			EventHandler current = pressedHandler;
			do
			{
				previous = current;
				EventHandler combined = (EventHandler)Delegate.Combine(previous, value);
				current = Interlocked.CompareExchange(ref pressedHandler, combined, previous);
			}
			while (current != previous);
		}

		public void RemovePressed(EventHandler value)
		{
			EventHandler previous;
			EventHandler current = pressedHandler;
			do
			{
				previous = current;
				EventHandler remaining = (EventHandler)Delegate.Remove(previous, value);
				current = Interlocked.CompareExchange(ref pressedHandler, remaining, previous);
			}
			while (current != previous);
		}

		public void AddReleased(EventHandler value)
		{
			EventHandler previous;
			EventHandler current = releasedHandler;
			do
			{
				previous = current;
				EventHandler combined = (EventHandler)Delegate.Combine(previous, value);
				current = Interlocked.CompareExchange(ref releasedHandler, combined, previous);
			}
			while (current != previous);
		}

		public void RemoveReleased(EventHandler value)
		{
			EventHandler previous;
			EventHandler current = releasedHandler;
			do
			{
				previous = current;
				EventHandler remaining = (EventHandler)Delegate.Remove(previous, value);
				current = Interlocked.CompareExchange(ref releasedHandler, remaining, previous);
			}
			while (current != previous);
		}

		public void AddHovered(EventHandler value)
		{
			EventHandler previous;
			EventHandler current = hoveredHandler;
			do
			{
				previous = current;
				EventHandler combined = (EventHandler)Delegate.Combine(previous, value);
				current = Interlocked.CompareExchange(ref hoveredHandler, combined, previous);
			}
			while (current != previous);
		}

		public void RemoveHovered(EventHandler value)
		{
			EventHandler previous;
			EventHandler current = hoveredHandler;
			do
			{
				previous = current;
				EventHandler remaining = (EventHandler)Delegate.Remove(previous, value);
				current = Interlocked.CompareExchange(ref hoveredHandler, remaining, previous);
			}
			while (current != previous);
		}

		public void AddSelected(EventHandler value)
		{
			EventHandler previous;
			EventHandler current = selectedHandler;
			do
			{
				previous = current;
				EventHandler combined = (EventHandler)Delegate.Combine(previous, value);
				current = Interlocked.CompareExchange(ref selectedHandler, combined, previous);
			}
			while (current != previous);
		}

		public void RemoveSelected(EventHandler value)
		{
			EventHandler previous;
			EventHandler current = selectedHandler;
			do
			{
				previous = current;
				EventHandler remaining = (EventHandler)Delegate.Remove(previous, value);
				current = Interlocked.CompareExchange(ref selectedHandler, remaining, previous);
			}
			while (current != previous);
		}

		/// <summary>
		/// Deselected is raised by SetSelected when selection turns off.
		/// </summary>
		internal void AddDeselected(EventHandler value)
		{
			EventHandler previous;
			EventHandler current = deselectedHandler;
			do
			{
				previous = current;
				EventHandler combined = (EventHandler)Delegate.Combine(previous, value);
				current = Interlocked.CompareExchange(ref deselectedHandler, combined, previous);
			}
			while (current != previous);
		}

		internal void RemoveDeselected(EventHandler value)
		{
			EventHandler previous;
			EventHandler current = deselectedHandler;
			do
			{
				previous = current;
				EventHandler remaining = (EventHandler)Delegate.Remove(previous, value);
				current = Interlocked.CompareExchange(ref deselectedHandler, remaining, previous);
			}
			while (current != previous);
		}

		/// <summary>
		/// Toggled is raised on mouse-up in any hooked child control.
		/// </summary>
		internal void AddToggled(EventHandler value)
		{
			EventHandler previous;
			EventHandler current = toggledHandler;
			do
			{
				previous = current;
				EventHandler combined = (EventHandler)Delegate.Combine(previous, value);
				current = Interlocked.CompareExchange(ref toggledHandler, combined, previous);
			}
			while (current != previous);
		}

		internal void RemoveToggled(EventHandler value)
		{
			EventHandler previous;
			EventHandler current = toggledHandler;
			do
			{
				previous = current;
				EventHandler remaining = (EventHandler)Delegate.Remove(previous, value);
				current = Interlocked.CompareExchange(ref toggledHandler, remaining, previous);
			}
			while (current != previous);
		}

		public void SetFirstIconVisible(bool flag)
		{
			// Takes effect only at the next paint; passing true while the close button is hidden
			// still leaves the icon off.
			firstIconVisible = flag && showCloseButton;
		}

		public void SetSecondIconVisible(bool flag)
		{
			// The second and third icons both require canMove.
			secondIconVisible = flag && canMove;
		}

		public void SetThirdIconVisible(bool flag)
		{
			thirdIconVisible = flag && canMove;
		}

		public void SetFourthIconVisible(bool flag)
		{
			// Repaints the whole control, since the icon bounds are only set during paint.
			fourthIconVisible = flag;
			Invalidate();
		}

		/// <summary>
		/// Handlers run synchronously on the calling thread with this row as sender.
		/// </summary>
		protected virtual void OnClicked(EventArgs e)
		{
			try
			{
				if (clickedHandler != null)
				{
					clickedHandler(this, e);
				}
			}
			finally
			{
			}
		}

		protected virtual void OnRefreshed(EventArgs e)
		{
			try
			{
				if (refreshedHandler != null)
				{
					refreshedHandler(this, e);
				}
			}
			finally
			{
			}
		}

		public ListItemControl()
		{
			InitializeComponent();
			DoubleBuffered = true;
			// Built here because UpdateVisuals is not run during construction; with index 1 the
			// neutral scheme gets false for evenness.
			StyleSchemes.BuildNeutralScheme(IsEvenIndex(), out normalStyle, out headerStyle, out glyphStyle);
		}

		/// <summary>
		/// The finally reset runs even if a handler throws, so the next raise starts from Empty.
		/// </summary>
		protected virtual void OnValueChanged(EventArgs e)
		{
			try
			{
				if (valueChangedHandler != null)
				{
					valueChangedHandler(this, pendingValueChangedArgs);
				}
			}
			finally
			{
				pendingValueChangedArgs = EventArgs.Empty;
			}
		}

		/// <summary>
		/// Subscribes this control and every current descendant recursively; children added later
		/// are not hooked, and UnhookFocusEvents must walk the same tree to detach.
		/// </summary>
		private void HookFocusEvents(Control c)
		{
			c.GotFocus += ChildGotFocus;
			c.LostFocus += ChildLostFocus;
			foreach (Control control in c.Controls)
			{
				HookFocusEvents(control);
			}
		}

		private void UnhookFocusEvents(Control c)
		{
			c.GotFocus -= ChildGotFocus;
			c.LostFocus -= ChildLostFocus;
			foreach (Control control in c.Controls)
			{
				UnhookFocusEvents(control);
			}
		}

		/// <summary>
		/// Any hooked child losing focus clears the row's focus and the next child gaining it sets
		/// it again; SetFocused ignores repeats.
		/// </summary>
		private void ChildLostFocus(object sender, EventArgs e)
		{
			SetFocused(false);
		}

		private void ChildGotFocus(object sender, EventArgs e)
		{
			SetFocused(true);
		}

		/// <summary>
		/// Focus first, then selection, so GotFocus fires before Selected on a fresh activation.
		/// </summary>
		public void ActivateItem()
		{
			SetFocused(true);
			SetSelected(true);
		}

		protected void HookMouseEvents(Control c)
		{
			c.MouseDown += ChildMouseDown;
			c.MouseUp += ChildMouseUp;
			foreach (Control control in c.Controls)
			{
				HookMouseEvents(control);
			}
		}

		protected void UnhookMouseEvents(Control c)
		{
			c.MouseDown -= ChildMouseDown;
			c.MouseUp -= ChildMouseUp;
			foreach (Control control in c.Controls)
			{
				UnhookMouseEvents(control);
			}
		}

		/// <summary>
		/// Pressing a mouse button in a hooked child activates the row; releasing it raises
		/// Toggled.
		/// </summary>
		private void ChildMouseDown(object sender, MouseEventArgs e)
		{
			ActivateItem();
		}

		private void ChildMouseUp(object sender, MouseEventArgs e)
		{
			OnToggled(EventArgs.Empty);
		}

		/// <summary>
		/// Bounds come from the last paint; hidden icons have empty rectangles, which contain no
		/// point, so only visible icons show the hand cursor.
		/// </summary>
		protected override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove(e);
			if (firstIconBounds.Contains(e.Location))
			{
				Cursor.Current = Cursors.Hand;
				return;
			}
			if (secondIconBounds.Contains(e.Location))
			{
				Cursor.Current = Cursors.Hand;
				return;
			}
			if (thirdIconBounds.Contains(e.Location))
			{
				Cursor.Current = Cursors.Hand;
				return;
			}
			if (fourthIconBounds.Contains(e.Location))
			{
				Cursor.Current = Cursors.Hand;
			}
			else
			{
				Cursor.Current = Cursors.Default;
			}
		}

		/// <summary>
		/// Only the first icon whose bounds contain the click is handled, tested in the order
		/// first, second, third, fourth; the finally clears the guard even if a handler throws.
		/// </summary>
		protected override void OnMouseClick(MouseEventArgs e)
		{
			base.OnMouseClick(e);
			try
			{
				if (firstIconBounds.Contains(e.Location))
				{
					if (!clickInProgress)
					{
						clickInProgress = true;
						OnClicked(EventArgs.Empty);
					}
				}
				else if (secondIconBounds.Contains(e.Location))
				{
					OnPressed(EventArgs.Empty);
				}
				else if (thirdIconBounds.Contains(e.Location))
				{
					OnReleased(EventArgs.Empty);
				}
				else if (fourthIconBounds.Contains(e.Location))
				{
					OnHovered(EventArgs.Empty);
				}
			}
			finally
			{
				clickInProgress = false;
			}
		}

		protected virtual void OnPressed(EventArgs e)
		{
			try
			{
				if (pressedHandler != null)
				{
					pressedHandler(this, e);
				}
			}
			finally
			{
			}
		}

		protected virtual void OnReleased(EventArgs e)
		{
			try
			{
				if (releasedHandler != null)
				{
					releasedHandler(this, e);
				}
			}
			finally
			{
			}
		}

		protected virtual void OnHovered(EventArgs e)
		{
			try
			{
				if (hoveredHandler != null)
				{
					hoveredHandler(this, e);
				}
			}
			finally
			{
			}
		}

		/// <summary>
		/// Only a real change updates the palette, raises Refreshed, and then raises the base
		/// control's GotFocus or LostFocus.
		/// </summary>
		private void SetFocused(bool flag)
		{
			try
			{
				if (focused != flag)
				{
					focused = flag;
					UpdateVisuals();
					if (flag)
					{
						OnGotFocus(EventArgs.Empty);
					}
					else
					{
						OnLostFocus(EventArgs.Empty);
					}
				}
			}
			finally
			{
			}
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			// Background first so the header strip is drawn over it.
			base.OnPaint(e);
			PaintBackground(e.Graphics);
			PaintHeader(e.Graphics);
		}

		/// <summary>
		/// Fills the client area with the body color, then draws a one-pixel line along the bottom
		/// row in the first gradient color when the style has any.
		/// </summary>
		private void PaintBackground(Graphics graphics)
		{
			if (normalStyle == null)
			{
				return;
			}
			using (SolidBrush solidBrush = new SolidBrush(normalStyle.BackColor))
			{
				graphics.FillRectangle(solidBrush, ClientRectangle);
			}
			if (normalStyle.GradientColors.Length != 0)
			{
				using (Pen pen = new Pen(normalStyle.GradientColors[0]))
				{
					graphics.DrawLine(pen, 0, ClientRectangle.Height - 1, ClientRectangle.Width, ClientRectangle.Height - 1);
				}
			}
		}

		private void PaintHeader(Graphics graphics)
		{
			if (headerStyle == null)
			{
				return;
			}
			Rectangle rectangle;
			Size size = ClientRectangle.Size;
			// The strip is 20 pixels high and one pixel narrower than the client area, so
			// DrawRectangle's outline, which spans width+1 pixels, stays inside.
			rectangle = new Rectangle(0, 0, size.Width - 1, 20);
			using (SolidBrush solidBrush = new SolidBrush(headerStyle.BackColor))
			{
				graphics.FillRectangle(solidBrush, rectangle);
			}
			// Smoothing off for crisp one-pixel edges, then back on before drawing text.
			graphics.SmoothingMode = SmoothingMode.None;
			using (Pen pen = new Pen(headerStyle.BackColor))
			{
				graphics.DrawRectangle(pen, rectangle);
			}
			if (headerStyle.GradientColors.Length != 0)
			{
				using (Pen pen2 = new Pen(headerStyle.GradientColors[0], 1f))
				{
					// Height + 1 puts the separator at y = 21, just below the outline that
					// DrawRectangle draws through y = 20.
					graphics.DrawLine(pen2, 0, rectangle.Height + 1, ClientRectangle.Width, rectangle.Height + 1);
				}
			}
			graphics.SmoothingMode = SmoothingMode.AntiAlias;
			string text = string.Format(App2.ResourceStrings.IndexFormat(), Index);
			// Index text starts 4 px from the left at the strip's middle (y = 10), as DrawText
			// positions it.
			Point point = new Point(rectangle.X + 4, rectangle.Height / 2);
			DrawingHelper.DrawText(graphics, text, headerStyle, point);
			if (!TextHelper.IsNullOrBlank(caption))
			{
				SizeF sizeF = graphics.MeasureString(text, headerStyle.TextFont);
				// The caption follows the measured index text plus a 4 px gap; an index text 30.2
				// px wide moves the caption from x = 4 to 4 + 31 + 4 = 39.
				point.X += (int)Math.Ceiling(sizeF.Width) + 4;
				DrawingHelper.DrawText(graphics, caption, headerStyle, point);
			}
			// Icons run right to left from a center 12 px inside the strip's right edge: a
			// 640-wide control gives a 639-wide strip, so the first icon is centered at (627, 10)
			// with bounds (619, 2, 16, 16); each later visible icon moves 18 px left, leaving a 2
			// px gap, and hidden icons take no space.
			point = new Point(rectangle.Width - 4 - 8, (int)Math.Ceiling((float)rectangle.Height / 2f));
			if (firstIconVisible)
			{
				firstIconBounds = new Rectangle(point.X - 8, point.Y - 8, 16, 16);
				DrawingHelper.DrawText(graphics, App2.ResourceStrings.FirstIconGlyph(), glyphStyle, point);
			}
			else
			{
				// Reset to empty so the hit tests stop matching an icon hidden since the last
				// paint.
				firstIconBounds = default(Rectangle);
			}
			// The third icon is placed before the second, so from the right the order is first,
			// third, second, fourth.
			if (thirdIconVisible)
			{
				point.X -= 18;
				thirdIconBounds = new Rectangle(point.X - 8, point.Y - 8, 16, 16);
				DrawingHelper.DrawText(graphics, App2.ResourceStrings.ThirdIconGlyph(), glyphStyle, point);
			}
			else
			{
				thirdIconBounds = default(Rectangle);
			}
			if (secondIconVisible)
			{
				point.X -= 18;
				secondIconBounds = new Rectangle(point.X - 8, point.Y - 8, 16, 16);
				DrawingHelper.DrawText(graphics, App2.ResourceStrings.SecondIconGlyph(), glyphStyle, point);
			}
			else
			{
				secondIconBounds = default(Rectangle);
			}
			if (fourthIconVisible)
			{
				point.X -= 18;
				fourthIconBounds = new Rectangle(point.X - 8, point.Y - 8, 16, 16);
				DrawingHelper.DrawText(graphics, App2.ResourceStrings.FourthIconGlyph(), glyphStyle, point);
			}
			else
			{
				fourthIconBounds = default(Rectangle);
			}
		}

		protected override void OnResize(EventArgs e)
		{
			// Repaint on resize, since icon positions depend on the width.
			Invalidate();
			base.OnResize(e);
		}

		/// <summary>
		/// Deselecting clears focus first, so LostFocus fires before Deselected; selecting leaves
		/// focus as it is. Repeating the current value raises nothing.
		/// </summary>
		private void SetSelected(bool flag)
		{
			if (selected != flag)
			{
				if (!flag)
				{
					SetFocused(false);
				}
				selected = flag;
				UpdateVisuals();
				if (flag)
				{
					OnSelected(EventArgs.Empty);
				}
				else
				{
					OnDeselected(EventArgs.Empty);
				}
			}
		}

		protected virtual void OnSelected(EventArgs e)
		{
			try
			{
				if (selectedHandler != null)
				{
					selectedHandler(this, e);
				}
			}
			finally
			{
			}
		}

		protected virtual void OnDeselected(EventArgs e)
		{
			try
			{
				if (deselectedHandler != null)
				{
					deselectedHandler(this, e);
				}
			}
			finally
			{
			}
		}

		protected virtual void OnToggled(EventArgs e)
		{
			try
			{
				if (toggledHandler != null)
				{
					toggledHandler(this, e);
				}
			}
			finally
			{
			}
		}

		/// <summary>
		/// Only a change rebuilds the palette; an invalid row shows the danger scheme unless a
		/// selected, standard-colored scheme takes precedence.
		/// </summary>
		private void SetValid(bool flag)
		{
			if (valid != flag)
			{
				valid = flag;
				UpdateVisuals();
			}
		}

		/// <summary>
		/// Picks a scheme by priority: selected with standard colors gives muted when custom
		/// highlight is on, otherwise warning; then invalid gives danger; then custom highlight
		/// gives success; else the neutral scheme by index parity. A selected row with
		/// UseStandardColors off therefore falls through to the validity check. Afterwards
		/// Refreshed is raised and the row repainted.
		/// </summary>
		public void UpdateVisuals()
		{
			if (selected && useStandardColors && useCustomHighlight)
			{
				StyleSchemes.BuildMutedScheme(out normalStyle, out headerStyle, out glyphStyle);
			}
			else if (selected && useStandardColors)
			{
				StyleSchemes.BuildWarningScheme(out normalStyle, out headerStyle, out glyphStyle);
			}
			else if (!valid)
			{
				StyleSchemes.BuildDangerScheme(out normalStyle, out headerStyle, out glyphStyle);
			}
			else if (useCustomHighlight)
			{
				StyleSchemes.BuildSuccessScheme(out normalStyle, out headerStyle, out glyphStyle);
			}
			else
			{
				StyleSchemes.BuildNeutralScheme(IsEvenIndex(), out normalStyle, out headerStyle, out glyphStyle);
			}
			OnRefreshed(EventArgs.Empty);
			Invalidate();
		}

		/// <summary>
		/// Sets a palette straight from the phase, ignoring the selected, valid and color flags,
		/// and raises no Refreshed; Normal and Inactive both give the neutral scheme, and a value
		/// outside these cases keeps the current palette. The next UpdateVisuals replaces whatever
		/// this chose. Returns the resulting body color.
		/// </summary>
		public Color ApplyTheme(PhaseCodes phase)
		{
			switch (phase)
			{
			case PhaseCodes.Normal:
				StyleSchemes.BuildNeutralScheme(IsEvenIndex(), out normalStyle, out headerStyle, out glyphStyle);
				break;
			case PhaseCodes.Selected:
				StyleSchemes.BuildWarningScheme(out normalStyle, out headerStyle, out glyphStyle);
				break;
			case PhaseCodes.Invalid:
				StyleSchemes.BuildDangerScheme(out normalStyle, out headerStyle, out glyphStyle);
				break;
			case PhaseCodes.Inactive:
				StyleSchemes.BuildNeutralScheme(IsEvenIndex(), out normalStyle, out headerStyle, out glyphStyle);
				break;
			case PhaseCodes.Highlighted:
				StyleSchemes.BuildSuccessScheme(out normalStyle, out headerStyle, out glyphStyle);
				break;
			case PhaseCodes.SelectedHighlighted:
				StyleSchemes.BuildMutedScheme(out normalStyle, out headerStyle, out glyphStyle);
				break;
			}
			Invalidate();
			return normalStyle.BackColor;
		}

		protected override void Dispose(bool disposing)
		{
			// components stays null unless designer-added parts create it, in which case only the
			// base disposal runs.
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.SuspendLayout();
			this.AutoScaleDimensions = new System.Drawing.SizeF(6f, 13f);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.DoubleBuffered = true;
			this.Name = App2.ResourceStrings.ControlName();
			this.Size = new System.Drawing.Size(639, 350);
			this.ResumeLayout(false);
		}
	}
}
