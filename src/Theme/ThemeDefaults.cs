/*
 * Provides theme constants and style factories for the controls in this namespace. ThemeDefaults
 * holds fixed sizes and colors, plus methods that build a new TextStyle, Font or StringFormat on
 * every call, and nested classes for card, layout and alert values. StyleFactory maps a ThemeKind
 * to a box style and a text style. AccentColors keeps the one mutable piece of state: the current
 * accent and a cached darker hover shade. GetPalette and the Default style builders read it at
 * call time, so a SetAccent affects only styles built afterwards, while ComponentResources lazily
 * creates a ResourceManager and loads a bitmap through it.
 */
using System.Windows.Forms;
using System.Drawing;
using Point = System.Drawing.Point;
using System.Drawing.Drawing2D;
using System.ComponentModel;
using System.Drawing.Printing;
using System.Drawing.Imaging;

namespace Theme
{
	/// <summary>
	/// A plain grid-size holder with public fields and no validation.
	/// </summary>
	public class Dimensions
	{
	    public int Columns;
	    public int Rows;
	    public int Gap;
	}

	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0"), global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
	internal class ComponentResources
	{
	    private static global::System.Resources.ResourceManager resourceMan;
	    private static global::System.Globalization.CultureInfo resourceCulture;

	    internal ComponentResources()
	    {
	    }

	    [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
	    internal static global::System.Resources.ResourceManager ResourceLoader {
	        // The first get creates the manager and stores it in resourceMan; every later get
	        // returns that same instance.
	        get {
	            if ((resourceMan == null)) {
	                resourceMan = new global::System.Resources.ResourceManager("Properties.ResourcesComponents", typeof(ComponentResources).Assembly);
	            }
	            return resourceMan;
	        }
	    }

	    [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
	    internal static global::System.Globalization.CultureInfo Culture {
	        // Passed to every lookup; while it is null, ResourceManager resolves against the
	        // current UI culture.
	        get { return resourceCulture; }
	        set { resourceCulture = value; }
	    }

	    internal static global::System.Drawing.Bitmap GetBitmap()
	    {
	        // Loads the object stored under the key that App2.ResourceStrings.afyv() returns. A
	        // missing resource yields null, and an object of another type makes the cast throw
	        // InvalidCastException.
	        object obj = ResourceLoader.GetObject(App2.ResourceStrings.afyv(), resourceCulture);
	        return ((global::System.Drawing.Bitmap)obj);
	    }
	}

	/// <summary>
	/// Its readonly fields can't be reassigned, but each Color array is a single shared instance,
	/// so a change to an element is seen by every reader.
	/// </summary>
	public class ThemeDefaults
	{
	    public static readonly int PaddingTiny = 10;
	    public static readonly int PaddingMedium = 20;
	    public static readonly int PaddingSmall = 5;
	    public static readonly int HeaderHeight = 40;
	    public static readonly int ItemHeight = 24;
	    public static readonly int FooterHeight = 46;
	    public static readonly Color BackColor = Color.FromArgb(239, 239, 235);
	    public static readonly Color PanelColor = Color.FromArgb(239, 239, 235);
	    /// <summary>
	    /// Six shades, ordered from darkest to lightest.
	    /// </summary>
	    public static readonly Color[] ShadowColors = { Color.FromArgb(204, 204, 204), Color.FromArgb(231, 231, 231), Color.FromArgb(235, 235, 235), Color.FromArgb(238, 238, 238), Color.FromArgb(241, 241, 241), Color.FromArgb(244, 244, 244) };
	    public static readonly Color GradientTop = Color.FromArgb(253, 253, 253);
	    public static readonly Color GradientBottom = Color.FromArgb(238, 238, 238);
	    /// <summary>
	    /// Read by BorderPainter.DrawStripes, which draws index 0 highest and index 2 on the bottom
	    /// row.
	    /// </summary>
	    public static readonly Color[] BorderBands = { Color.FromArgb(185, 185, 185), Color.FromArgb(216, 216, 216), Color.FromArgb(243, 243, 243) };
	    public static readonly Color HoverColor = Color.FromArgb(245, 245, 245);
	    public static readonly Color PressColor = Color.FromArgb(245, 245, 245);
	    public static readonly Color TextColor = Color.FromArgb(51, 51, 51);
	    public const string ForeColorHex = "0x333333";
	    public static readonly int TabHeight = 56;
	    public static readonly Color SeparatorColor = Color.FromArgb(235, 235, 235);
	    public static readonly Color ButtonBack = Color.White;
	    public static readonly Color InputBack = Color.White;
	    public static readonly Color[] FrameColors = { Color.FromArgb(221, 221, 221) };
	    public static readonly Color[] GlossColors = { Color.FromArgb(229, 239, 249), Color.FromArgb(203, 213, 223), Color.FromArgb(252, 252, 252) };
	    public static readonly Color[] EdgeColors = { Color.FromArgb(200, 210, 220), Color.FromArgb(175, 185, 195), Color.FromArgb(240, 240, 240) };
	    public const string DefaultFontSpec = "Segoe UI, 9.75pt";
	    /// <summary>
	    /// Returns a new six-entry array: the hover shade first, then the current accent five
	    /// times, both read from AccentColors at the moment of the call.
	    /// </summary>
	    public static Color[] GetPalette()
	    {
	        return new[] { AccentColors.GetAccentHover(), AccentColors.GetAccent(), AccentColors.GetAccent(), AccentColors.GetAccent(), AccentColors.GetAccent(), AccentColors.GetAccent() };
	    }

	    /// <summary>
	    /// Each StringFormat factory returns a new instance that the caller owns and disposes; this
	    /// one centers text both horizontally and vertically.
	    /// </summary>
	    public static StringFormat CenteredFormat()
	    {
	        StringFormat obj = new StringFormat();
	        obj.Alignment = StringAlignment.Center;
	        obj.LineAlignment = StringAlignment.Center;
	        return obj;
	    }

	    /// <summary>
	    /// Near-aligned horizontally and centered vertically; text that doesn't fit is cut and
	    /// ended with an ellipsis.
	    /// </summary>
	    public static StringFormat EllipsisFormat()
	    {
	        StringFormat sf = new StringFormat();
	        sf.Alignment = StringAlignment.Near;
	        sf.LineAlignment = StringAlignment.Center;
	        sf.Trimming = StringTrimming.EllipsisCharacter;
	        return sf;
	    }

	    /// <summary>
	    /// Same trimming as EllipsisFormat, but anchored to the top-left.
	    /// </summary>
	    public static StringFormat TopLeftEllipsisFormat()
	    {
	        StringFormat sf = new StringFormat();
	        sf.Alignment = StringAlignment.Near;
	        sf.LineAlignment = StringAlignment.Near;
	        sf.Trimming = StringTrimming.EllipsisCharacter;
	        return sf;
	    }

	    /// <summary>
	    /// Every TextStyle factory builds a fresh object on each call, so callers may change the
	    /// result without affecting other users. Those that set TextFont also create a new Font
	    /// whose family name comes from App2.ResourceStrings.afff().
	    /// </summary>
	    public static TextStyle LightStyle()
	    {
	        TextStyle StyleClone = new TextStyle();
	        StyleClone.PressedColor = Color.FromArgb(255, 255, 255);
	        StyleClone.BorderColor = Color.FromArgb(255, 255, 255);
	        StyleClone.GradientColors = new Color[] { Color.FromArgb(204, 204, 204) };
	        return StyleClone;
	    }

	    /// <summary>
	    /// Differs from LightStyle only in its 240 grey pressed and border colors.
	    /// </summary>
	    public static TextStyle GreyStyle()
	    {
	        TextStyle StyleClone = new TextStyle();
	        StyleClone.PressedColor = Color.FromArgb(240, 240, 240);
	        StyleClone.BorderColor = Color.FromArgb(240, 240, 240);
	        StyleClone.GradientColors = new Color[] { Color.FromArgb(204, 204, 204) };
	        return StyleClone;
	    }

	    /// <summary>
	    /// Same as LightStyle except for a darker single gradient color.
	    /// </summary>
	    public static TextStyle DarkBorderStyle()
	    {
	        TextStyle StyleClone = new TextStyle();
	        StyleClone.PressedColor = Color.FromArgb(255, 255, 255);
	        StyleClone.BorderColor = Color.FromArgb(255, 255, 255);
	        StyleClone.GradientColors = new Color[] { Color.FromArgb(77, 77, 77) };
	        return StyleClone;
	    }

	    /// <summary>
	    /// Same as LightStyle, but its gradient uses the same value as AccentColors.DefaultAccent.
	    /// </summary>
	    public static TextStyle AccentStyle()
	    {
	        TextStyle StyleClone = new TextStyle();
	        StyleClone.PressedColor = Color.FromArgb(255, 255, 255);
	        StyleClone.BorderColor = Color.FromArgb(255, 255, 255);
	        StyleClone.GradientColors = new Color[] { Color.FromArgb(0, 170, 210) };
	        return StyleClone;
	    }

	    /// <summary>
	    /// Shares its pressed, border and gradient colors with TitleCardStyle; only the 8.25 point
	    /// size and black text differ.
	    /// </summary>
	    public static TextStyle BoldLabelStyle()
	    {
	        TextStyle StyleClone = new TextStyle();
	        StyleClone.PressedColor = Color.FromArgb(228, 228, 228);
	        StyleClone.BorderColor = Color.FromArgb(253, 253, 253);
	        StyleClone.GradientColors = new Color[] { Color.FromArgb(167, 167, 167) };
	        StyleClone.TextFont = new Font(App2.ResourceStrings.afff(), 8.25f, FontStyle.Bold);
	        StyleClone.TextColor = Color.FromArgb(0, 0, 0);
	        return StyleClone;
	    }

	    /// <summary>
	    /// Text only: no pressed, border or gradient colors are set, so they keep TextStyle's
	    /// defaults.
	    /// </summary>
	    public static TextStyle TitleStyle()
	    {
	        TextStyle StyleClone = new TextStyle();
	        StyleClone.TextFont = new Font(App2.ResourceStrings.afff(), 12.0f, FontStyle.Bold);
	        StyleClone.TextColor = Color.FromArgb(0, 51, 102);
	        return StyleClone;
	    }

	    public static TextStyle TitleCardStyle()
	    {
	        TextStyle StyleClone = new TextStyle();
	        StyleClone.PressedColor = Color.FromArgb(228, 228, 228);
	        StyleClone.BorderColor = Color.FromArgb(253, 253, 253);
	        StyleClone.GradientColors = new Color[] { Color.FromArgb(167, 167, 167) };
	        StyleClone.TextFont = new Font(App2.ResourceStrings.afff(), 12.0f, FontStyle.Bold);
	        StyleClone.TextColor = Color.FromArgb(0, 51, 102);
	        return StyleClone;
	    }

	    /// <summary>
	    /// Same font and text color as TitleCardStyle, with darker pressed and border colors.
	    /// </summary>
	    public static TextStyle HeaderStyle()
	    {
	        TextStyle StyleClone = new TextStyle();
	        StyleClone.PressedColor = Color.FromArgb(184, 184, 184);
	        StyleClone.BorderColor = Color.FromArgb(207, 207, 207);
	        StyleClone.GradientColors = new Color[] { Color.FromArgb(167, 167, 167) };
	        StyleClone.TextFont = new Font(App2.ResourceStrings.afff(), 12.0f, FontStyle.Bold);
	        StyleClone.TextColor = Color.FromArgb(0, 51, 102);
	        return StyleClone;
	    }

	    /// <summary>
	    /// Regular 9.75 point font, the same size DefaultFont uses.
	    /// </summary>
	    public static TextStyle WhiteTextStyle()
	    {
	        TextStyle StyleClone = new TextStyle();
	        StyleClone.TextFont = new Font(App2.ResourceStrings.afff(), 9.75f, FontStyle.Regular);
	        StyleClone.TextColor = Color.White;
	        return StyleClone;
	    }

	    /// <summary>
	    /// Sets only pressed and border colors; no font or text color.
	    /// </summary>
	    public static TextStyle PanelStyle()
	    {
	        TextStyle StyleClone = new TextStyle();
	        StyleClone.PressedColor = Color.FromArgb(208, 218, 228);
	        StyleClone.BorderColor = Color.FromArgb(233, 243, 253);
	        return StyleClone;
	    }

	    /// <summary>
	    /// Differs from TabStyle only in TextCase set to ContentKind.Pie and in its text color.
	    /// Both use transparent pressed and border colors and a new EllipsisFormat.
	    /// </summary>
	    public static TextStyle SelectedTabStyle()
	    {
	        TextStyle StyleClone = new TextStyle();
	        StyleClone.TextCase = ContentKind.Pie;
	        StyleClone.TextFormat = EllipsisFormat();
	        StyleClone.PressedColor = Color.Transparent;
	        StyleClone.BorderColor = Color.Transparent;
	        StyleClone.TextFont = new Font(App2.ResourceStrings.afff(), 12.0f, FontStyle.Bold);
	        StyleClone.TextColor = Color.FromArgb(68, 60, 134);
	        return StyleClone;
	    }

	    public static TextStyle TabStyle()
	    {
	        TextStyle StyleClone = new TextStyle();
	        StyleClone.TextFormat = EllipsisFormat();
	        StyleClone.PressedColor = Color.Transparent;
	        StyleClone.BorderColor = Color.Transparent;
	        StyleClone.TextFont = new Font(App2.ResourceStrings.afff(), 12.0f, FontStyle.Bold);
	        StyleClone.TextColor = Color.FromArgb(51, 51, 51);
	        return StyleClone;
	    }

	    /// <summary>
	    /// Builds a new 9.75 point regular Font on each call; the caller owns and disposes it.
	    /// </summary>
	    public static Font DefaultFont()
	    {
	        Font DefaultFont = new Font(App2.ResourceStrings.afff(), 9.75f, FontStyle.Regular);
	        return DefaultFont;
	    }

	    public class StateStyles
	    {
	        public const int ActiveLevel = 2;
	        /// <summary>
	        /// Red gets one background color and every other ThemeKind shares the other; the
	        /// gradient color is the same for all kinds.
	        /// </summary>
	        public static TextStyle GetCardStyle(ThemeKind kind)
	        {
	            TextStyle style = new TextStyle();
	            style.GradientColors = new Color[] { Color.FromArgb(51, 51, 51) };

	            ThemeKind selected = kind;
	            if (selected == ThemeKind.Red)
	            {
	                style.BackColor = Color.FromArgb(244, 233, 235);
	            }
	            else
	            {
	                style.BackColor = Color.FromArgb(230, 247, 251);
	            }

	            return style;
	        }
	    }

	    public class LayoutConstants
	    {
	        public const string DefaultSize = "20";
	        /// <summary>
	        /// Padding order is left, top, right, bottom: 15, 8, 14, 7.
	        /// </summary>
	        public static readonly Padding ContentPadding = new Padding(15, 8, 14, 7);
	        public const int CornerSize = 5;
	        public const int MinimumWidth = 0;
	        public const int MaximumWidth = 200;
	    }

	    public class StatusStyles
	    {
	        /// <summary>
	        /// Public and not readonly, so an assignment anywhere changes the value for every later
	        /// reader.
	        /// </summary>
	        public static int AlertRadius = 10;
	        /// <summary>
	        /// Red gets one background and gradient pair and every other kind gets the other; the
	        /// text color is the same either way.
	        /// </summary>
	        public static TextStyle GetAlertStyle(ThemeKind kind)
	        {
	            TextStyle style = new TextStyle();

	            if (kind == ThemeKind.Red)
	            {
	                style.BackColor = Color.FromArgb(222, 188, 194);
	                style.GradientColors = new Color[] { Color.FromArgb(210, 165, 173) };
	                style.TextColor = Color.FromArgb(51, 51, 51);
	            }
	            else
	            {
	                style.BackColor = Color.FromArgb(254, 236, 194);
	                style.GradientColors = new Color[] { Color.FromArgb(253, 223, 154) };
	                style.TextColor = Color.FromArgb(51, 51, 51);
	            }

	            return style;
	        }
	    }
	}

	/// <summary>
	/// Maps a ThemeKind to a box style or a text style; Default and any value not listed both fall
	/// to the Default builders.
	/// </summary>
	class StyleFactory
	{
	    public static readonly int DefaultLevel = 5;
	    public static TextStyle GetStyleForState(ThemeKind kind)
	    {
	        switch (kind)
	        {
	            case ThemeKind.Default:
	                return DefaultStyle();
	            case ThemeKind.Orange:
	                return OrangeStyle();
	            case ThemeKind.Red:
	                return RedStyle();
	            case ThemeKind.Violet:
	                return VioletStyle();
	            case ThemeKind.Yellow:
	                return YellowStyle();
	            default:
	                return DefaultStyle();
	        }
	    }

	    public static TextStyle GetTextStyleForState(ThemeKind kind)
	    {
	        switch (kind)
	        {
	            case ThemeKind.Default:
	                return DefaultTextStyle();
	            case ThemeKind.Orange:
	                return OrangeTextStyle();
	            case ThemeKind.Red:
	                return RedTextStyle();
	            case ThemeKind.Violet:
	                return VioletTextStyle();
	            case ThemeKind.Yellow:
	                return YellowTextStyle();
	            default:
	                return DefaultTextStyle();
	        }
	    }

	    /// <summary>
	    /// The box-style builders share the 245 grey background and differ only in the gradient
	    /// color, which is repeated in both array slots.
	    /// </summary>
	    private static TextStyle OrangeStyle()
	    {
	        TextStyle style = new TextStyle();
	        style.BackColor = Color.FromArgb(245, 245, 245);
	        style.GradientColors = new Color[] { Color.FromArgb(0, 86, 106), Color.FromArgb(0, 86, 106) };
	        return style;
	    }

	    /// <summary>
	    /// Every text-style builder uses a bold 12 point font and white text. This one and
	    /// VioletTextStyle set BackColor, while Default, Red and Yellow instead set BorderColor and
	    /// PressedColor to one color.
	    /// </summary>
	    private static TextStyle OrangeTextStyle()
	    {
	        TextStyle style = new TextStyle();
	        style.TextFont = new Font(App2.ResourceStrings.afff(), 12f, FontStyle.Bold);
	        style.TextColor = Color.White;
	        style.BackColor = Color.FromArgb(64, 191, 221);
	        style.HighlightColors = new Color[] { Color.FromArgb(0, 143, 176) };
	        return style;
	    }

	    private static TextStyle DefaultStyle()
	    {
	        TextStyle style = new TextStyle();
	        style.BackColor = Color.FromArgb(245, 245, 245);
	        // Reads the accent at call time, so styles built before a SetAccent keep the old
	        // color.
	        style.GradientColors = new Color[] { AccentColors.GetAccent(), AccentColors.GetAccent() };
	        return style;
	    }

	    private static TextStyle DefaultTextStyle()
	    {
	        TextStyle style = new TextStyle();
	        style.TextFont = new Font(App2.ResourceStrings.afff(), 12f, FontStyle.Bold);
	        style.TextColor = Color.White;
	        // Border and pressed colors follow the current accent; the highlight uses its cached
	        // hover shade.
	        style.BorderColor = AccentColors.GetAccent();
	        style.PressedColor = AccentColors.GetAccent();
	        style.HighlightColors = new Color[] { AccentColors.GetAccentHover() };
	        return style;
	    }

	    private static TextStyle RedStyle()
	    {
	        TextStyle style = new TextStyle();
	        style.BackColor = Color.FromArgb(245, 245, 245);
	        style.GradientColors = new Color[] { Color.FromArgb(72, 30, 50), Color.FromArgb(72, 30, 50) };
	        return style;
	    }

	    private static TextStyle RedTextStyle()
	    {
	        TextStyle style = new TextStyle();
	        style.TextFont = new Font(App2.ResourceStrings.afff(), 12f, FontStyle.Bold);
	        style.TextColor = Color.White;
	        style.BorderColor = Color.FromArgb(143, 30, 50);
	        style.PressedColor = Color.FromArgb(143, 30, 50);
	        style.HighlightColors = new Color[] { Color.FromArgb(90, 30, 50) };
	        return style;
	    }

	    private static TextStyle VioletStyle()
	    {
	        TextStyle style = new TextStyle();
	        style.BackColor = Color.FromArgb(245, 245, 245);
	        style.GradientColors = new Color[] { Color.FromArgb(68, 60, 134), Color.FromArgb(68, 60, 134) };
	        return style;
	    }

	    private static TextStyle VioletTextStyle()
	    {
	        TextStyle style = new TextStyle();
	        style.TextFont = new Font(App2.ResourceStrings.afff(), 12f, FontStyle.Bold);
	        style.TextColor = Color.White;
	        style.BackColor = Color.FromArgb(87, 80, 147);
	        style.HighlightColors = new Color[] { Color.FromArgb(68, 60, 134) };
	        return style;
	    }

	    private static TextStyle YellowStyle()
	    {
	        TextStyle style = new TextStyle();
	        style.BackColor = Color.FromArgb(245, 245, 245);
	        style.GradientColors = new Color[] { Color.FromArgb(188, 134, 6), Color.FromArgb(188, 134, 6) };
	        return style;
	    }

	    private static TextStyle YellowTextStyle()
	    {
	        TextStyle style = new TextStyle();
	        style.TextFont = new Font(App2.ResourceStrings.afff(), 12f, FontStyle.Bold);
	        style.TextColor = Color.White;
	        style.BorderColor = Color.FromArgb(250, 180, 20);
	        style.PressedColor = Color.FromArgb(250, 180, 20);
	        style.HighlightColors = new Color[] { Color.FromArgb(221, 157, 7) };
	        return style;
	    }
	}

	/// <summary>
	/// Every member works on the same static fields, so the accent is shared by all callers in the
	/// process.
	/// </summary>
	public class AccentColors
	{
	    /// <summary>
	    /// A separate constant: the live accent starts from a different value, and SetAccent never
	    /// changes DefaultAccent.
	    /// </summary>
	    public static readonly Color DefaultAccent = Color.FromArgb(0, 170, 210);
	    public static readonly Color DefaultText = Color.FromArgb(51, 51, 51);
	    private static Color accent = Color.FromArgb(64, 191, 221);
	    /// <summary>
	    /// Null means the hover shade must be recomputed from accent on the next GetAccentHover.
	    /// </summary>
	    private static Color? accentHover = null;

	    public static Color GetAccent()
	    {
	        return accent;
	    }

	    public static void SetAccent(Color color)
	    {
	        // Clearing the cache only on change keeps the computed shade when the same color is
	        // set again. Color equality also compares named-color state, so Color.White and
	        // FromArgb(255, 255, 255) count as different here.
	        if (accent != color)
	        {
	            accentHover = null;
	        }
	        accent = color;
	    }

	    public static Color GetAccentHover()
	    {
	        if (!accentHover.HasValue)
	        {
	            // Computed once per accent value with ControlPaint.Dark, then reused until
	            // SetAccent changes the accent.
	            accentHover = ControlPaint.Dark(accent, 0.1f);
	        }
	        return accentHover.Value;
	    }
	}
}
