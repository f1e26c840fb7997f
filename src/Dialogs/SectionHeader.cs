/*
 * Shows a title label centred on a GradientButton whose checked state is toggled by clicks. Each
 * checked change recolors the title, shows the indent label when indenting is on and raises
 * StateChanged, unless SetExpandedSilently is making the change. The variant supplies the checked
 * and checked-hover fill and border colors. LayoutTitle re-centres the title after title, indent,
 * arrow or size changes.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using global::Theme;
using global::App.Layouts;
using global::App.Components;
namespace Dialogs
{
public class SectionHeader : GradientButton
{
private Color selectedTextColor = Color.Black;
private Color textColor = Color.Black;
private Color hoverTextColor = Color.Black;
private SectionHeaderVariant variant = SectionHeaderVariant.Default;
private bool indentTitle;
private bool suppressStateChanged;
/// <summary>
/// A public delegate field rather than an event. OnCheckedChanged invokes it with this header as
/// sender.
/// </summary>
public EventHandler StateChanged;
private TextLabel titleLabel;
private TextLabel indentLabel;
private PictureBox arrowPictureBox;
	[DefaultValue(typeof(Font), "Segoe UI, 9.75pt")]
	public override Font Font
	{
		get
		{
			Font font = base.Font;
			return font;
		}
		set
		{
			base.Font = value;
		}
	}
	public override Color ForeColor
	{
		get
		{
			Color foreColor = base.ForeColor;
			return foreColor;
		}
		set
		{
			// The title label takes the color too, but UpdateTitleColor overwrites it at the next
			// hover or checked change.
			titleLabel.ForeColor = value;
			base.ForeColor = value;
		}
	}
	[Category("Gecko")]
	[Description("Whether or not the text is underlined")]
	[DefaultValue(false)]
	public bool TextUnderlined
	{
		get
		{
			bool underline = titleLabel.Font.Underline;
			return underline;
		}
		set
		{
			Font font = titleLabel.Font;
			Font font2 = null;
			// A new Font replaces the label's whole style, so false yields Regular and also clears
			// any bold or italic.
			font2 = (value ? new Font(font, FontStyle.Underline) : new Font(font, FontStyle.Regular));
			titleLabel.Font = font2;
		}
	}
	public SectionHeaderVariant GetVariant()
	{
		SectionHeaderVariant result = this.variant;
		return result;
	}
	public void SetVariant(SectionHeaderVariant c)
	{
		this.variant = c;
		this.ApplyVariantColors();
	}
	/// <summary>
	/// The setters of SelectedTextColor and HoverTextColor do not recolor the title. A new color
	/// appears at the next hover or checked change.
	/// </summary>
	[Category("Gecko")]
	[DefaultValue("Black")]
	public Color SelectedTextColor
	{
		get
		{
			Color result = this.selectedTextColor;
			return result;
		}
		set
		{
			this.selectedTextColor = value;
		}
	}
	[Category("Gecko")]
	[DefaultValue(typeof(Color), "Black")]
	public virtual Color HoverTextColor
	{
		get
		{
			Color result = this.hoverTextColor;
			return result;
		}
		set
		{
			this.hoverTextColor = value;
		}
	}
	public bool GetIndentTitle()
	{
		bool result = this.indentTitle;
		return result;
	}
	public void SetIndentTitle(bool c)
	{
		this.indentTitle = c;
		this.LayoutTitle();
	}
	[Category("Gecko")]
	[DefaultValue("Title")]
	[Description("The title.")]
	[System.ComponentModel.Editor("System.ComponentModel.Design.MultilineStringEditor, System.Design", typeof(System.Drawing.Design.UITypeEditor))]
	public string Title
	{
		get
		{
			string text = this.titleLabel.Text;
			return text;
		}
		set
		{
			this.titleLabel.Text = value;
			this.LayoutTitle();
		}
	}
	[Category("Gecko")]
	[Description("Whether or not to show the arrow icon")]
	[DefaultValue(false)]
	public bool ShowArrow
	{
		get
		{
			bool visible = this.arrowPictureBox.Visible;
			return visible;
		}
		set
		{
			this.arrowPictureBox.Visible = value;
			this.LayoutTitle();
		}
	}
	public SectionHeader()
	{
		this.InitializeComponent();
		this.ApplyVariantColors();
	}
	private void ApplyVariantColors()
	{
		Color top;
		Color bottom;
		Color border;
		Color innerBorder;
		switch (this.variant)
		{
		// Custom leaves the checked colors as they are, so values set directly on the base
		// properties survive.
		case SectionHeaderVariant.Custom:
			return;
		case SectionHeaderVariant.Primary:
			top = ThemeDefinitions.ColorHelper.ParseColor(App2.ResourceStrings.SectionHeaderAccentFillColor());
			bottom = top;
			border = ThemeDefinitions.ColorHelper.ParseColor(App2.ResourceStrings.SectionHeaderAccentBorderColor());
			innerBorder = ThemeDefinitions.ColorHelper.ParseColor(App2.ResourceStrings.SectionHeaderAccentInnerBorderColor());
			break;
		case SectionHeaderVariant.Alternate:
			top = ThemeDefinitions.ColorHelper.ParseColor(App2.ResourceStrings.SectionHeaderAltTopColor());
			bottom = ThemeDefinitions.ColorHelper.ParseColor(App2.ResourceStrings.SectionHeaderAltBottomColor());
			border = ThemeDefinitions.ColorHelper.ParseColor(App2.ResourceStrings.SectionHeaderAltBorderColor());
			innerBorder = top;
			break;
		default:
			top = ThemeDefinitions.ColorHelper.ParseColor(App2.ResourceStrings.SectionHeaderLightColor());
			bottom = ThemeDefinitions.ColorHelper.ParseColor(App2.ResourceStrings.SectionHeaderDarkColor());
			border = bottom;
			innerBorder = top;
			break;
		}
		// The checked-hover colors copy the checked ones, so a checked header keeps the same fill
		// and border when hovered.
		base.CheckedTopColor = top;
		base.CheckedBottomColor = bottom;
		base.CheckedBorderColor = border;
		base.CheckedInnerBorderColor = innerBorder;
		base.CheckedHoverTopColor = top;
		this.CheckedHoverBottomColor = bottom;
		this.CheckedHoverBorderColor = border;
		this.CheckedHoverInnerBorderColor = innerBorder;
	}
	private void OnHeaderClick(object c, EventArgs m)
	{
		// Not checked: becomes checked. Checked and IsPressed() true: becomes unchecked. Checked
		// and IsPressed() false: stays checked.
		base.Checked = (this.IsPressed() || !base.Checked) ? (!base.Checked) : base.Checked;
	}
	protected override void OnResize(EventArgs c)
	{
		this.LayoutTitle();
		base.OnResize(c);
	}
	protected override void OnHoverChanged(bool c)
	{
		this.UpdateTitleColor();
		base.OnHoverChanged(c);
	}
	protected override void OnCheckedChanged(bool c, bool m)
	{
		this.UpdateTitleColor();
		if (this.indentTitle)
		{
			// The indent label is shown or hidden with the first argument, and only while
			// indenting is on.
			this.indentLabel.Visible = c;
		}
		if (this.StateChanged != null && !this.suppressStateChanged)
		{
			this.StateChanged(this, EventArgs.Empty);
		}
		base.OnCheckedChanged(c, m);
	}
	public void SetExpandedSilently(bool c)
	{
		// Nothing happens when the state already matches. The try/finally clears the flag even if
		// the Checked setter throws, so only a StateChanged raised while that setter runs is
		// suppressed.
		if (base.Checked != c)
		{
			this.suppressStateChanged = true;
			try
			{
				base.Checked = c;
			}
			finally
			{
				this.suppressStateChanged = false;
			}
		}
	}
	private void LayoutTitle()
	{
		// Returns while the label has not been created yet, as before InitializeComponent runs.
		if (this.titleLabel == null)
		{
			return;
		}
		this.SuspendLayout();
		try
		{
			int num = 0;
			if (this.indentTitle)
			{
				num = 5;
			}
			// Centres the label and adds 5 pixels when indenting, with Math.Ceiling rounding half
			// an odd size up. Example: a client 120 wide and a label 33 wide give 60-17 = 43, or
			// 48 indented. A client 28 high and a label 17 high give 14-9 = 5.
			this.titleLabel.Left = base.ClientSize.Width / 2 - (int)Math.Ceiling((double)((float)this.titleLabel.Width / 2f)) + num;
			this.titleLabel.Top = base.ClientSize.Height / 2 - (int)Math.Ceiling((double)((float)this.titleLabel.Height / 2f));
			if (this.indentTitle)
			{
				// The indent label takes the title's top but keeps the left position set in
				// InitializeComponent.
				this.indentLabel.Top = base.ClientSize.Height / 2 - (int)Math.Ceiling((double)((float)this.titleLabel.Height / 2f));
			}
		}
		finally
		{
			// After every layout pass, a CheckIndicatorHost parent is repainted along with its
			// children.
			if (this.Parent is CheckIndicatorHost)
			{
				this.Parent.Invalidate(true);
			}
			this.ResumeLayout();
		}
	}
	private void UpdateTitleColor()
	{
		// Checked takes priority over hover, and hover over the plain textColor.
		if (this.IsCheckedState())
		{
			this.titleLabel.ForeColor = this.selectedTextColor;
		}
		else if (this.IsHoveredState())
		{
			this.titleLabel.ForeColor = this.hoverTextColor;
		}
		else
		{
			this.titleLabel.ForeColor = this.textColor;
		}
	}
	private IContainer components;
	protected override void Dispose(bool c)
	{
		if (c && this.components != null)
		{
			this.components.Dispose();
		}
		base.Dispose(c);
	}
	/// <summary>
	/// Builds the title, indent and arrow children and rounds all four corners with radius 3. Click
	/// is hooked to OnHeaderClick last. The arrow is anchored top-right and is not moved by
	/// LayoutTitle.
	/// </summary>
	private void InitializeComponent()
	{
		this.components = new global::System.ComponentModel.Container();
		this.titleLabel = new global::Theme.TextLabel();
		this.indentLabel = new global::Theme.TextLabel();
		this.arrowPictureBox = new global::System.Windows.Forms.PictureBox();
		((global::System.ComponentModel.ISupportInitialize)this.arrowPictureBox).BeginInit();
		this.SuspendLayout();
		this.indentLabel.AutoSize = true;
		this.indentLabel.BackColor = global::System.Drawing.Color.Transparent;
		this.indentLabel.ForeColor = global::System.Drawing.Color.Black;
		this.indentLabel.Location = new global::System.Drawing.Point(0, 0);
		this.indentLabel.MinimumSize = new global::System.Drawing.Size(5, 0);
		this.indentLabel.Name = App2.ResourceStrings.SectionHeaderIndentLabelName();
		this.indentLabel.Size = new global::System.Drawing.Size(5, 17);
		this.indentLabel.TabIndex = 5;
		this.indentLabel.Text = App2.ResourceStrings.SectionHeaderIndentText();
		this.indentLabel.Visible = false;
		this.titleLabel.AutoSize = true;
		this.titleLabel.BackColor = global::System.Drawing.Color.Transparent;
		this.titleLabel.ForeColor = global::System.Drawing.Color.Black;
		this.titleLabel.Location = new global::System.Drawing.Point(0, 0);
		this.titleLabel.Name = App2.ResourceStrings.SectionHeaderTitleLabelName();
		this.titleLabel.Size = new global::System.Drawing.Size(32, 17);
		this.titleLabel.TabIndex = 5;
		this.titleLabel.Text = App2.ResourceStrings.SectionHeaderTitleText();
		this.arrowPictureBox.Anchor = (global::System.Windows.Forms.AnchorStyles.Top | global::System.Windows.Forms.AnchorStyles.Right);
		this.arrowPictureBox.BackColor = global::System.Drawing.Color.Transparent;
		this.arrowPictureBox.Image = global::Theme.ImageResources.Bitmap17();
		this.arrowPictureBox.Location = new global::System.Drawing.Point(34, 10);
		this.arrowPictureBox.Name = App2.ResourceStrings.SectionHeaderArrowName();
		this.arrowPictureBox.Size = new global::System.Drawing.Size(12, 12);
		this.arrowPictureBox.SizeMode = global::System.Windows.Forms.PictureBoxSizeMode.StretchImage;
		this.arrowPictureBox.TabIndex = 6;
		this.arrowPictureBox.TabStop = false;
		this.arrowPictureBox.Visible = false;
		this.AutoSize = true;
		base.CornerRadius = 3;
		base.RoundLeftCorners = true;
		base.RoundTopCorners = true;
		base.RoundRightCorners = true;
		base.RoundBottomCorners = true;
		this.Controls.Add(this.arrowPictureBox);
		this.Controls.Add(this.titleLabel);
		this.Controls.Add(this.indentLabel);
		base.Font = new global::System.Drawing.Font(App2.ResourceStrings.DefaultFontFamily(), 9.75f);
		this.Name = App2.ResourceStrings.SectionHeaderName();
		this.Size = new global::System.Drawing.Size(20, 28);
		this.MinimumSize = new global::System.Drawing.Size(20, 17);
		((global::System.ComponentModel.ISupportInitialize)this.arrowPictureBox).EndInit();
		this.ResumeLayout(false);
		this.PerformLayout();
		this.Click += new global::System.EventHandler(this.OnHeaderClick);
	}
}
}
