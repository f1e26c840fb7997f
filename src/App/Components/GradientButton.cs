/*
 * Draws a rounded panel as a clickable, checkable button that implements IButtonControl. There are
 * four looks: normal, hovered, checked, and checked while hovered. Each has its own outer border,
 * inner border and top and bottom gradient colors, and OnPaint picks one set from the hovered and
 * isChecked flags. Hover is tracked from the button's own mouse events and also from child
 * controls, through handlers that OnLoad attaches to the whole child tree. Clicks on children are
 * sent on to OnClick, which hands a DialogResult to the form. Subclasses react through
 * OnCheckedChanged and OnHoverChanged and read state through IsCheckedState and IsHoveredState.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using App.Layouts;
using Theme;

namespace App.Components;

[DefaultEvent("Click")]
public class GradientButton : RoundedPanel, IButtonControl
{
	/// <summary>
	/// Outer border for the normal state. This field and every color field below it is parsed once
	/// per instance with ThemeDefinitions.ColorHelper.ParseColor from an App2.ResourceStrings
	/// value. Each matching property setter replaces the field and calls Invalidate.
	/// </summary>
	private Color borderColor = ThemeDefinitions.ColorHelper.ParseColor(App2.ResourceStrings.aisp());

	private Color innerBorderColor = ThemeDefinitions.ColorHelper.ParseColor(App2.ResourceStrings.aisp());

	/// <summary>
	/// Hover set: OnPaint uses it when hovered is true and isChecked is false.
	/// </summary>
	private Color hoverTopColor = ThemeDefinitions.ColorHelper.ParseColor(App2.ResourceStrings.apks());

	private Color hoverBottomColor = ThemeDefinitions.ColorHelper.ParseColor(App2.ResourceStrings.apkt());

	private Color hoverBorderColor = ThemeDefinitions.ColorHelper.ParseColor(App2.ResourceStrings.apku());

	private Color hoverInnerBorderColor = ThemeDefinitions.ColorHelper.ParseColor(App2.ResourceStrings.apks());

	/// <summary>
	/// Checked set: OnPaint uses it when isChecked is true and hovered is false.
	/// </summary>
	private Color checkedTopColor = ThemeDefinitions.ColorHelper.ParseColor(App2.ResourceStrings.apkv());

	private Color checkedBottomColor = ThemeDefinitions.ColorHelper.ParseColor(App2.ResourceStrings.apkv());

	private Color checkedBorderColor = ThemeDefinitions.ColorHelper.ParseColor(App2.ResourceStrings.apkw());

	private Color checkedInnerBorderColor = ThemeDefinitions.ColorHelper.ParseColor(App2.ResourceStrings.apkx());

	/// <summary>
	/// Checked-and-hovered set: OnPaint tests this case first, so it wins when both flags are set.
	/// </summary>
	private Color checkedHoverTopColor = ThemeDefinitions.ColorHelper.ParseColor(App2.ResourceStrings.apkv());

	private Color checkedHoverBottomColor = ThemeDefinitions.ColorHelper.ParseColor(App2.ResourceStrings.apkv());

	private Color checkedHoverBorderColor = ThemeDefinitions.ColorHelper.ParseColor(App2.ResourceStrings.apkw());

	private Color checkedHoverInnerBorderColor = ThemeDefinitions.ColorHelper.ParseColor(App2.ResourceStrings.apkx());

	/// <summary>
	/// Guards OnLoad so the child handlers are attached once, not again on a later load.
	/// </summary>
	private bool hooksAttached = false;

	/// <summary>
	/// Set to true and false both by the button's own MouseEnter/MouseLeave overrides and by the
	/// child handlers.
	/// </summary>
	private bool hovered = false;

	private bool isChecked = false;

	/// <summary>
	/// Only changed through IsPressed(bool). The Checked setter reads it to choose the cursor.
	/// </summary>
	private bool pressed = false;

	/// <summary>
	/// Backing value for DialogResult. Its default is DialogResult.None, and OnClick skips the form
	/// for that value.
	/// </summary>
	private DialogResult dialogResult;

	/// <summary>
	/// Stores the last value passed to NotifyDefault.
	/// </summary>
	private bool isDefault;

	private IContainer components = null;

	/// <summary>
	/// Lets subclasses read the flags that OnPaint uses without changing them.
	/// </summary>
	protected bool IsCheckedState()
	{
		return isChecked;
	}

	protected bool IsHoveredState()
	{
		return hovered;
	}

	/// <summary>
	/// Only adds the designer default Hand; the constructor is what actually sets the Hand cursor.
	/// </summary>
	[DefaultValue(typeof(Cursor), "Hand")]
	public override Cursor Cursor
	{
		get
		{
			Cursor result = base.Cursor;
			return result;
		}
		set
		{
			base.Cursor = value;
		}
	}

	/// <summary>
	/// Like GradientBottomColor and BackColor below, this override only changes the designer
	/// default to Transparent.
	/// </summary>
	[DefaultValue(typeof(Color), "Transparent")]
	public override Color GradientTopColor
	{
		get
		{
			Color result = base.GradientTopColor;
			return result;
		}
		set
		{
			base.GradientTopColor = value;
		}
	}

	[DefaultValue(typeof(Color), "Transparent")]
	public override Color GradientBottomColor
	{
		get
		{
			Color result = base.GradientBottomColor;
			return result;
		}
		set
		{
			base.GradientBottomColor = value;
		}
	}

	[DefaultValue(typeof(Color), "Transparent")]
	public override Color BackColor
	{
		get
		{
			Color result = base.BackColor;
			return result;
		}
		set
		{
			base.BackColor = value;
		}
	}

	/// <summary>
	/// The color to use for the border.
	/// </summary>
	/// <value>
	/// Transparent
	/// </value>
	[Category("Gecko")]
	[Description("The color to use for the border.")]
	[DefaultValue(typeof(Color), "Transparent")]
	public virtual Color BorderColor2
	{
		get
		{
			Color result = borderColor;
			return result;
		}
		set
		{
			borderColor = value;
			Invalidate();
		}
	}

	/// <summary>
	/// Inner border color.
	/// </summary>
	/// <value>
	/// Transparent
	/// </value>
	[Category("Gecko")]
	[Description("Inner border color.")]
	[DefaultValue(typeof(Color), "Transparent")]
	public virtual Color InnerBorderColor
	{
		get
		{
			Color result = innerBorderColor;
			return result;
		}
		set
		{
			innerBorderColor = value;
			Invalidate();
		}
	}

	/// <summary>
	/// True for this button to be in the checked state.
	/// </summary>
	/// <value>
	/// false
	/// </value>
	[Category("Gecko")]
	[Description("True for this button to be in the checked state.")]
	[DefaultValue(false)]
	public virtual bool Checked
	{
		get
		{
			bool result = isChecked;
			return result;
		}
		set
		{
			// Records whether the value really changed before it is overwritten. OnCheckedChanged
			// receives it, because the hook runs on every assignment, including one that repeats
			// the current value.
			bool num = isChecked != value;
			isChecked = value;
			// A checked button that is not pressed shows the default arrow; any other case shows
			// Hand.
			if (isChecked && !pressed)
			{
				Cursor = Cursors.Default;
			}
			else
			{
				Cursor = Cursors.Hand;
			}
			OnCheckedChanged(isChecked, num);
			Invalidate();
		}
	}

	/// <summary>
	/// The color to use for the top portion of the gradient fill of the component.
	/// </summary>
	/// <value>
	/// 0xEEF9D7
	/// </value>
	[Category("Gecko")]
	[Description("The color to use for the top portion of the gradient fill of the component.")]
	[DefaultValue(typeof(Color), "0xEEF9D7")]
	public virtual Color CheckedTopColor
	{
		get
		{
			Color result = checkedTopColor;
			return result;
		}
		set
		{
			checkedTopColor = value;
			Invalidate();
		}
	}

	/// <summary>
	/// The color to use for the bottom portion of the gradient fill of the panel.
	/// </summary>
	/// <value>
	/// 0xEEF9D7
	/// </value>
	[Category("Gecko")]
	[Description("The color to use for the bottom portion of the gradient fill of the panel.")]
	[DefaultValue(typeof(Color), "0xEEF9D7")]
	public virtual Color CheckedBottomColor
	{
		get
		{
			Color result = checkedBottomColor;
			return result;
		}
		set
		{
			checkedBottomColor = value;
			Invalidate();
		}
	}

	/// <summary>
	/// The color to use for the border.
	/// </summary>
	/// <value>
	/// 0x52A011
	/// </value>
	[Category("Gecko")]
	[Description("The color to use for the border.")]
	[DefaultValue(typeof(Color), "0x52A011")]
	public virtual Color CheckedBorderColor
	{
		get
		{
			Color result = checkedBorderColor;
			return result;
		}
		set
		{
			checkedBorderColor = value;
			Invalidate();
		}
	}

	/// <summary>
	/// Inner border color.
	/// </summary>
	/// <value>
	/// 0xF6FDE6
	/// </value>
	[Category("Gecko")]
	[Description("Inner border color.")]
	[DefaultValue(typeof(Color), "0xF6FDE6")]
	public virtual Color CheckedInnerBorderColor
	{
		get
		{
			Color result = checkedInnerBorderColor;
			return result;
		}
		set
		{
			checkedInnerBorderColor = value;
			Invalidate();
		}
	}

	/// <summary>
	/// The color to use for the top portion of the gradient fill of the component.
	/// </summary>
	/// <value>
	/// 0xEEF9D7
	/// </value>
	[Category("Gecko")]
	[Description("The color to use for the top portion of the gradient fill of the component.")]
	[DefaultValue(typeof(Color), "0xEEF9D7")]
	public virtual Color CheckedHoverTopColor
	{
		get
		{
			Color result = checkedHoverTopColor;
			return result;
		}
		set
		{
			checkedHoverTopColor = value;
			Invalidate();
		}
	}

	/// <summary>
	/// The color to use for the bottom portion of the gradient fill of the panel.
	/// </summary>
	/// <value>
	/// 0xEEF9D7
	/// </value>
	[Category("Gecko")]
	[Description("The color to use for the bottom portion of the gradient fill of the panel.")]
	[DefaultValue(typeof(Color), "0xEEF9D7")]
	public virtual Color CheckedHoverBottomColor
	{
		get
		{
			Color result = checkedHoverBottomColor;
			return result;
		}
		set
		{
			checkedHoverBottomColor = value;
			Invalidate();
		}
	}

	/// <summary>
	/// The color to use for the border.
	/// </summary>
	/// <value>
	/// 0x52A011
	/// </value>
	[Category("Gecko")]
	[Description("The color to use for the border.")]
	[DefaultValue(typeof(Color), "0x52A011")]
	public virtual Color CheckedHoverBorderColor
	{
		get
		{
			Color result = checkedHoverBorderColor;
			return result;
		}
		set
		{
			checkedHoverBorderColor = value;
			Invalidate();
		}
	}

	/// <summary>
	/// Inner border color.
	/// </summary>
	/// <value>
	/// 0xF6FDE6
	/// </value>
	[Category("Gecko")]
	[Description("Inner border color.")]
	[DefaultValue(typeof(Color), "0xF6FDE6")]
	public virtual Color CheckedHoverInnerBorderColor
	{
		get
		{
			Color result = checkedHoverInnerBorderColor;
			return result;
		}
		set
		{
			checkedHoverInnerBorderColor = value;
			Invalidate();
		}
	}

	/// <summary>
	/// The color to use for the top portion of the gradient fill of the component.
	/// </summary>
	/// <value>
	/// 0xF9F9F9
	/// </value>
	[Category("Gecko")]
	[Description("The color to use for the top portion of the gradient fill of the component.")]
	[DefaultValue(typeof(Color), "0xF9F9F9")]
	public virtual Color HoverTopColor
	{
		get
		{
			Color result = hoverTopColor;
			return result;
		}
		set
		{
			hoverTopColor = value;
			Invalidate();
		}
	}

	/// <summary>
	/// The color to use for the bottom portion of the gradient fill of the panel.
	/// </summary>
	/// <value>
	/// 0xF5F5F5
	/// </value>
	[Category("Gecko")]
	[Description("The color to use for the bottom portion of the gradient fill of the panel.")]
	[DefaultValue(typeof(Color), "0xF5F5F5")]
	public virtual Color HoverBottomColor
	{
		get
		{
			Color result = hoverBottomColor;
			return result;
		}
		set
		{
			hoverBottomColor = value;
			Invalidate();
		}
	}

	/// <summary>
	/// The color to use for the border.
	/// </summary>
	/// <value>
	/// 0xE1E1E1
	/// </value>
	[Category("Gecko")]
	[Description("The color to use for the border.")]
	[DefaultValue(typeof(Color), "0xE1E1E1")]
	public virtual Color HoverBorderColor
	{
		get
		{
			Color result = hoverBorderColor;
			return result;
		}
		set
		{
			hoverBorderColor = value;
			Invalidate();
		}
	}

	/// <summary>
	/// Inner border color.
	/// </summary>
	/// <value>
	/// 0xF9F9F9
	/// </value>
	[Category("Gecko")]
	[Description("Inner border color.")]
	[DefaultValue(typeof(Color), "0xF9F9F9")]
	public virtual Color HoverInnerBorderColor
	{
		get
		{
			Color result = hoverInnerBorderColor;
			return result;
		}
		set
		{
			hoverInnerBorderColor = value;
			Invalidate();
		}
	}

	/// <summary>
	/// A get/set method pair for the pressed flag, which only affects the cursor that Checked
	/// chooses.
	/// </summary>
	public bool IsPressed()
	{
		bool result = pressed;
		return result;
	}

	public void IsPressed(bool value)
	{
		pressed = value;
	}

	public DialogResult DialogResultValue
	{
		get
		{
			return dialogResult;
		}
	}

	public void SetDialogResultValue(DialogResult value)
	{
		dialogResult = value;
	}

	public bool IsDefaultValue
	{
		get
		{
			return isDefault;
		}
	}

	public void SetDefaultValue(bool value)
	{
		isDefault = value;
	}

	/// <summary>
	/// Values not defined in the DialogResult enum are dropped silently. For example,
	/// (DialogResult)99 leaves the earlier value in place.
	/// </summary>
	public DialogResult DialogResult
	{
		get
		{
			DialogResult result = DialogResultValue;
			return result;
		}
		set
		{
			bool flag = Enum.IsDefined(typeof(DialogResult), value);
			if (flag)
			{
				SetDialogResultValue(value);
			}
		}
	}

	/// <summary>
	/// Empty hook, called from the Checked setter after the new value and before the repaint.
	/// </summary>
	protected virtual void OnCheckedChanged(bool isCheckedNow, bool changed)
	{
	}

	/// <summary>
	/// InitializeComponent runs first and sets the 97x25 size, margin and name. Then the cursor,
	/// the two base gradient colors and a transparent BackColor are applied.
	/// </summary>
	public GradientButton()
	{
		InitializeComponent();
		Cursor = Cursors.Hand;
		base.GradientTopColor = ThemeDefinitions.ColorHelper.ParseColor(App2.ResourceStrings.aisp());
		GradientBottomColor = ThemeDefinitions.ColorHelper.ParseColor(App2.ResourceStrings.aisp());
		BackColor = Color.Transparent;
	}

	/// <summary>
	/// Only controls that are children at the first load get the hover and click handlers. Controls
	/// added later do not.
	/// </summary>
	protected override void OnLoad(EventArgs e)
	{
		bool flag = !hooksAttached;
		if (flag)
		{
			AttachHooks(this);
			hooksAttached = true;
		}
		base.OnLoad(e);
	}

	/// <summary>
	/// Walks the whole child tree. It skips the button itself, whose own events are handled by the
	/// overrides below.
	/// </summary>
	private void AttachHooks(Control control)
	{
		bool flag = control != this;
		if (flag)
		{
			control.Click += OnChildClick;
			control.MouseEnter += OnChildMouseEnter;
			control.MouseLeave += OnChildMouseLeave;
		}
		foreach (Control item in control.Controls)
		{
			AttachHooks(item);
		}
	}

	/// <summary>
	/// Mirrors AttachHooks, removing the same three handlers from every descendant.
	/// </summary>
	private void DetachHooks(Control control)
	{
		bool flag = control != this;
		if (flag)
		{
			control.Click -= OnChildClick;
			control.MouseEnter -= OnChildMouseEnter;
			control.MouseLeave -= OnChildMouseLeave;
		}
		foreach (Control item in control.Controls)
		{
			DetachHooks(item);
		}
	}

	/// <summary>
	/// The finally block makes base.Dispose() run even if detaching the handlers throws.
	/// </summary>
	public void DisposeHooks()
	{
		try
		{
			DetachHooks(this);
		}
		finally
		{
			base.Dispose();
		}
	}

	private void OnChildClick(object sender, EventArgs e)
	{
		// A click on a child control counts as a click on the button: its DialogResult and Click
		// subscribers.
		OnClick(EventArgs.Empty);
	}

	/// <summary>
	/// As a Button does, a DialogResult other than None is handed to the form first, so a modal
	/// dialog closes with it.
	/// </summary>
	protected override void OnClick(EventArgs e)
	{
		// FindForm returns null when the button is not on a form. In that case only the Click
		// event is raised.
		Form form = FindForm();
		if (form != null && DialogResult != DialogResult.None)
		{
			form.DialogResult = DialogResult;
		}
		base.OnClick(e);
	}

	/// <summary>
	/// Empty hook. It runs on every hover change, whether the change comes from the button or from
	/// a child, just before Invalidate.
	/// </summary>
	protected virtual void OnHoverChanged(bool isHovered)
	{
	}

	/// <summary>
	/// Does the same work as the OnMouseLeave override, then calls the base class directly. This
	/// raises the button's MouseLeave event without running that override a second time.
	/// </summary>
	private void OnChildMouseLeave(object sender, EventArgs e)
	{
		hovered = false;
		OnHoverChanged(hovered);
		Invalidate();
		base.OnMouseLeave(e);
	}

	/// <summary>
	/// Counterpart of OnChildMouseLeave. Entering any hooked child marks the whole button as
	/// hovered.
	/// </summary>
	private void OnChildMouseEnter(object sender, EventArgs e)
	{
		hovered = true;
		OnHoverChanged(hovered);
		Invalidate();
		base.OnMouseEnter(e);
	}

	protected override void OnMouseEnter(EventArgs e)
	{
		hovered = true;
		OnHoverChanged(hovered);
		Invalidate();
		base.OnMouseEnter(e);
	}

	protected override void OnMouseLeave(EventArgs e)
	{
		hovered = false;
		OnHoverChanged(hovered);
		Invalidate();
		base.OnMouseLeave(e);
	}

	/// <summary>
	/// Plain pass-through, as is OnMouseUp. Neither one touches the pressed flag.
	/// </summary>
	protected override void OnMouseDown(MouseEventArgs e)
	{
		base.OnMouseDown(e);
	}

	protected override void OnMouseUp(MouseEventArgs e)
	{
		base.OnMouseUp(e);
	}

	/// <summary>
	/// Stores the notification only when it differs from the current value.
	/// </summary>
	public void NotifyDefault(bool value)
	{
		bool flag = IsDefaultValue != value;
		if (flag)
		{
			SetDefaultValue(value);
		}
	}

	/// <summary>
	/// Does nothing when CanSelect is false. Otherwise it takes the same OnClick path as a real
	/// click, including the DialogResult hand-off.
	/// </summary>
	public void PerformClick()
	{
		if (CanSelect)
		{
			OnClick(EventArgs.Empty);
		}
	}

	/// <summary>
	/// Fills the client area with BackColor first, so that pixels outside the rounded corners show
	/// that color.
	/// </summary>
	protected override void OnPaint(PaintEventArgs pevent)
	{
		Graphics graphics = pevent.Graphics;
		using (SolidBrush brush = new SolidBrush(BackColor))
		{
			graphics.FillRectangle(brush, ClientRectangle);
		}
		graphics.SmoothingMode = SmoothingMode.AntiAlias;
		Color border = borderColor;
		Color innerBorder = innerBorderColor;
		Color topColor = GradientTopColor;
		Color bottomColor = GradientBottomColor;
		// Chooses one of four color sets, starting from the normal set: border fields plus the
		// inherited gradient colors.
		if (isChecked && hovered)
		{
			border = checkedHoverBorderColor;
			innerBorder = checkedHoverInnerBorderColor;
			topColor = checkedHoverTopColor;
			bottomColor = checkedHoverBottomColor;
		}
		else if (isChecked)
		{
			border = checkedBorderColor;
			innerBorder = checkedInnerBorderColor;
			topColor = checkedTopColor;
			bottomColor = checkedBottomColor;
		}
		else if (hovered)
		{
			border = hoverBorderColor;
			innerBorder = hoverInnerBorderColor;
			topColor = hoverTopColor;
			bottomColor = hoverBottomColor;
		}
		// Only in the normal state are edges without rounded corners pushed outward, so their
		// outer border line falls outside the control. With neither top nor bottom rounded and
		// Height 25, the rect runs from y -1 to y 26, so both horizontal lines are off-screen.
		// With only the top square, it runs from -1 to 24, and just the top line is hidden.
		int yOffset = 0;
		int heightAdjust = 0;
		int xOffset = 0;
		int widthAdjust = 0;
		if (!hovered && !isChecked)
		{
			if (!RoundTopCorners && !RoundBottomCorners)
			{
				yOffset = -1;
				heightAdjust = 3;
			}
			else if (!RoundTopCorners)
			{
				yOffset = -1;
				heightAdjust = 1;
			}
			else if (!RoundBottomCorners)
			{
				heightAdjust = 2;
			}
			if (!RoundLeftCorners && !RoundRightCorners)
			{
				xOffset = -1;
				widthAdjust = 3;
			}
			else if (!RoundLeftCorners)
			{
				xOffset = -1;
				widthAdjust = 1;
			}
			else if (!RoundRightCorners)
			{
				widthAdjust = 2;
			}
		}
		// Width-1 and Height-1 keep a one-pixel pen stroke inside the client area. At 97x25 with
		// no adjustments the rect is 0,0,96,24.
		Rectangle rect = new Rectangle(ClientRectangle.X + xOffset, ClientRectangle.Y + yOffset, ClientRectangle.Width - 1 + widthAdjust, ClientRectangle.Height - 1 + heightAdjust);
		// The gradient and the border share one path, built from CornerRadius and the four corner
		// flags, so the fill and the outline line up.
		using (GraphicsPath path = RoundedRectangle.CreateRoundedPathWithCorners(rect, CornerRadius, 0, RoundTopCorners, RoundRightCorners, RoundBottomCorners, RoundLeftCorners))
		{
			using LinearGradientBrush brush2 = new LinearGradientBrush(rect, topColor, bottomColor, LinearGradientMode.Vertical);
			graphics.FillPath(brush2, path);
			using Pen pen = new Pen(border);
			graphics.DrawPath(pen, path);
		}
		// The inner border is inset one pixel on every side, with a radius one smaller. At 97x25
		// with all corners rounded the rect is 1,1,94,22.
		Rectangle rect2 = new Rectangle(ClientRectangle.X + 1 + xOffset, ClientRectangle.Y + 1 + yOffset, ClientRectangle.Width - 3 + widthAdjust, ClientRectangle.Height - 3 + heightAdjust);
		using GraphicsPath path2 = RoundedRectangle.CreateRoundedPathWithCorners(rect2, CornerRadius - 1, 0, RoundTopCorners, RoundRightCorners, RoundBottomCorners, RoundLeftCorners);
		using Pen pen2 = new Pen(innerBorder);
		graphics.DrawPath(pen2, path2);
	}

	protected override void Dispose(bool disposing)
	{
		bool flag = disposing && components != null;
		if (flag)
		{
			components.Dispose();
		}
		base.Dispose(disposing);
	}

	/// <summary>
	/// Designer setup: a 3-pixel side margin, no vertical margin, a 97x25 default size, and the
	/// name taken from App2.ResourceStrings.
	/// </summary>
	private void InitializeComponent()
	{
		SuspendLayout();
		Margin = new Padding(3, 0, 3, 0);
		Name = App2.ResourceStrings.apky();
		Size = new Size(97, 25);
		ResumeLayout(false);
	}
}
