/*
 * Draws skinned window frames and supplies button color schemes. DialogRenderer picks a
 * ResourceManager from its mode and base theme, and LoadSkin reads an XML skin definition, segment
 * painters, glyph strips and caption colors from it into fields. PaintFrame then uses those fields
 * to draw the caption strip, its slot items, the caption and title text, and the outer border.
 * LoadSkin must run before PaintFrame, which dereferences the painters and image sets it fills.
 * The other classes override an appearance hook and, by theme kind and button state, build a
 * TextStyle with a font, a text color and either a fill or pressed and border colors.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Resources;
using System.Windows.Forms;
using System.Xml;
using App.Designers;
using App.Printing;
using App2;
using Theme;

namespace App.Layouts
{
    /// <summary>
    /// Renders skinned window frames and caption bars.
    /// </summary>
    public class DialogRenderer : RendererBase
    {
        /// <summary>
        /// Draws the outer border over the whole header rectangle, with index 0 when focused and 1
        /// otherwise; PaintFrame clips the caption strip out before using it.
        /// </summary>
        private SegmentPainter borderPen;
        /// <summary>
        /// Fills the caption strip itself, again with index 0 when focused and 1 when not.
        /// </summary>
        private SegmentPainter borderPenActive;
        private SegmentPainter tibb;
        /// <summary>
        /// Backgrounds behind hovered or selected caption slots; PaintFrame uses stbb when the
        /// paint context is expanded and tibb otherwise, both tinted with the brightened border
        /// color.
        /// </summary>
        private SegmentPainter stbb;
        private ImageSet ti;
        /// <summary>
        /// tiax, tiacx, ticax and ticacx take their cell size from the second skin node and are
        /// chosen when the paint context is expanded; the slot and window state pick among the
        /// rest.
        /// </summary>
        private ImageSet tiax;
        private ImageSet tiac;
        private ImageSet tiacx;
        private ImageSet tica;
        private ImageSet ticax;
        private ImageSet ticac;
        private ImageSet ticacx;
        /// <summary>
        /// Built only when ApplicationIcon is set; iconListSmall refers to the same ImageSet, so an
        /// expanded caption draws the icon at the same size.
        /// </summary>
        private ImageSet iconList;
        private ImageSet iconListSmall;
        /// <summary>
        /// Caption and title text colors, the first for a focused window and the second for an
        /// unfocused one.
        /// </summary>
        private Color scfont;
        private Color scinactivefont;
        /// <summary>
        /// When true, PaintFrame adds HorizontalCenter to both the caption and title text flags.
        /// </summary>
        private bool textalign;
        /// <summary>
        /// Set by SelectResourceSet; every skin string, bitmap and XML lookup in LoadSkin goes
        /// through it. An unmatched mode or base theme leaves its previous value in place.
        /// </summary>
        private ResourceManager Strings;
        /// <summary>
        /// Read by SelectResourceSet via GetMode; a new value takes effect only on the next
        /// LoadSkin call.
        /// </summary>
        private StepKind mode;

        public StepKind GetMode()
        {
            return mode;
        }

        public void SetMode(StepKind value)
        {
            mode = value;
        }

        /// <summary>
        /// Creates a new instance of the DialogRenderer class.
        /// </summary>
        /// <param name="theme">Skin variant to use.</param>
        /// <param name="border">Base color of the window decorations.</param>
        /// <param name="basetheme">Base color theme of the skin.</param>
        public DialogRenderer(StepKind theme, Color? border = null, StateCodes basetheme = StateCodes.Default)
        {
            // The constructor only stores settings; nothing is loaded until LoadSkin is called.
            this.SetMode(theme);
            this.BorderColor = border;
            this.BaseTheme = basetheme;
        }

        /// <summary>
        /// Maps a slot's flags to two indexes: state picks the glyph image (0 idle, 1 hover, 2
        /// selected, 3 unfocused window, 4 disabled) and standardType picks the background segment,
        /// with -1 meaning no background. Selected is checked before hovered, so a selected hovered
        /// slot in a focused window gives state 2 and background 1; a hovered slot in an unfocused
        /// window gives state 3 and background 0.
        /// </summary>
        private static void GetStandardButtonData(RenderItem ds, bool active, out int state, out int standardType)
        {
            if (!ds.IsEnabled)
            {
                standardType = -1;
                state = 4;
                return;
            }
            if (ds.IsSelected)
            {
                state = active ? 2 : 3;
                standardType = 1;
            }
            else if (ds.IsHovered)
            {
                state = active ? 1 : 3;
                standardType = 0;
            }
            else
            {
                state = (!active) ? 3 : 0;
                standardType = -1;
            }
        }

        /// <summary>
        /// Loads the skin definition and the caption glyphs of the current skin variant.
        /// </summary>
        public override void LoadSkin()
        {
            // Any failure inside, such as a missing XML element, a missing resource or a failed
            // bitmap cast, is rethrown as an ApplicationException carrying the original as inner
            // exception; fields assigned before the failure keep their new values.
            try
            {
                // Must come first, since every lookup below reads Strings.
                SelectResourceSet();
                XmlDocument xmlDocument = new XmlDocument();
                xmlDocument.LoadXml(Strings.GetString(ResourceStrings.ajot()));
                XmlElement documentElement = xmlDocument.DocumentElement;
                // The skin XML nests as root, then a theme element, then a child element holding
                // the two nodes read next; each level is looked up by element name.
                XmlNode theme = documentElement[ResourceStrings.aokk()];
                XmlNode xmlNode = theme[ResourceStrings.agdh()];
                XmlNode node = xmlNode[ResourceStrings.aokl()];
                XmlNode node2 = xmlNode[ResourceStrings.aokm()];
                // Brightening factor for the segment tint used by the slot background painters.
                double value = 1.15;

                Color? borderColor = BorderColor;
                Color? borderColor2 = null;
                if (borderColor.HasValue)
                {
                    var color = borderColor.Value;
                    // Scales each channel by 1.15 and clamps at 255: a channel of 200 becomes 230,
                    // while 240 would give 276 and is clamped to 255. The three-argument FromArgb
                    // gives an opaque color, so any alpha in BorderColor is dropped; with no
                    // BorderColor the tint stays null.
                    borderColor2 = Color.FromArgb(Math.Min(255, (int)((float)color.R * value)), Math.Min(255, (int)((float)color.G * value)), Math.Min(255, (int)((float)color.B * value)));
                }
                // The outer border segments come from the theme element, the caption strip
                // segments from its child; both are tinted with the unmodified BorderColor.
                borderPen = new SegmentPainter(ValueParser.ParseSegments(theme[ResourceStrings.aokn()], Strings, ResourceStrings.ajok(), BorderColor));
                borderPenActive = new SegmentPainter(ValueParser.ParseSegments(xmlNode[ResourceStrings.aoko()], Strings, ResourceStrings.ajol(), BorderColor));
                // This cell size, read from the first node, is shared by the four glyph strips
                // built next.
                Size size = ValueParser.ParseSize(node[ResourceStrings.aokp()].InnerText);
                ti = new ImageSet(true, size, (Bitmap)Strings.GetObject(ResourceStrings.ajoh()));
                tiac = new ImageSet(true, size, (Bitmap)Strings.GetObject(ResourceStrings.ajor()));
                tica = new ImageSet(true, size, (Bitmap)Strings.GetObject(ResourceStrings.ajon()));
                ticac = new ImageSet(true, size, (Bitmap)Strings.GetObject(ResourceStrings.ajop()));
                // Without an ApplicationIcon both icon fields keep whatever they held before.
                if (ApplicationIcon != null)
                {
                    iconList = new ImageSet(true, ApplicationIcon.Size, ApplicationIcon);
                    iconListSmall = iconList;
                }
                // Slot backgrounds read from the first node, tinted with the brightened color.
                tibb = new SegmentPainter(ValueParser.ParseSegments(node, Strings, ResourceStrings.ajom(), borderColor2));
                // The size variable is reused for the second node, whose cell size serves the four
                // expanded strips and their background painter.
                size = ValueParser.ParseSize(node2[ResourceStrings.aokp()].InnerText);
                tiax = new ImageSet(true, size, (Bitmap)Strings.GetObject(ResourceStrings.ajoi()));
                tiacx = new ImageSet(true, size, (Bitmap)Strings.GetObject(ResourceStrings.ajos()));
                ticax = new ImageSet(true, size, (Bitmap)Strings.GetObject(ResourceStrings.ajoo()));
                ticacx = new ImageSet(true, size, (Bitmap)Strings.GetObject(ResourceStrings.ajoq()));
                stbb = new SegmentPainter(ValueParser.ParseSegments(node2, Strings, ResourceStrings.ajom(), borderColor2));
                // Text colors and the alignment flag come straight from the theme element.
                scfont = ValueParser.ParseColor(theme[ResourceStrings.aokq()].InnerText);
                scinactivefont = ValueParser.ParseColor(theme[ResourceStrings.aokr()].InnerText);
                textalign = ValueParser.ParseBool(theme[ResourceStrings.aoks()].InnerText);
            }
            catch (Exception innerException)
            {
                throw new ApplicationException(ResourceStrings.aokt(), innerException);
            }
        }

        /// <summary>
        /// Virtual so a subclass can choose another resource set; it is called at the start of
        /// LoadSkin.
        /// </summary>
        protected virtual void SelectResourceSet()
        {
            switch (GetMode())
            {
                case StepKind.Light:
                    // Only the Light mode looks at BaseTheme, picking one of two resource
                    // managers; any other base theme leaves Strings unchanged.
                    if (BaseTheme == StateCodes.Default)
                    {
                        Strings = BrisatoLightSkinResources.ResourceManager;
                    }
                    else if (BaseTheme == StateCodes.Alternate)
                    {
                        Strings = BrisatoLight2SkinResources.ResourceManager;
                    }
                    break;
                case StepKind.Silver:
                    Strings = SilverSkinResources.ResourceManager;
                    break;
                case StepKind.Obsidian:
                    Strings = ObsidianSkinResources.ResourceManager;
                    break;
            }
        }

        /// <summary>
        /// Sets the form's region to a rectangle one pixel wider and taller than size, with zero
        /// corner rounding; a null form is ignored.
        /// </summary>
        public override void ApplyWindowRegion(Form f, Size size)
        {
            if (f != null)
            {
                Size size2 = new Size(0, 0);
                IntPtr intPtr = NativeMethods.CreateRoundRectRgn(0, 0, size.Width + 1, size.Height + 1, size2.Width, size2.Height);
                Region region = Region.FromHrgn(intPtr);
                f.Region = region;
                // The GDI region handle from CreateRoundRectRgn is released once the managed
                // Region has been built from it and assigned to the form.
                region.ReleaseHrgn(intPtr);
            }
        }

        /// <summary>
        /// Returns a new bitmap owned by the caller; the sized Icon it is drawn from is disposed on
        /// leaving the using block. A form without an icon gets an ArgumentException.
        /// </summary>
        public static Bitmap GetIconBitmap(Form f, int x, int y)
        {
            if (f.Icon == null)
            {
                throw new ArgumentException(ResourceStrings.aoku());
            }
            using (Icon icon = new Icon(f.Icon, x, y))
            {
                return icon.ToBitmap();
            }
        }

        /// <summary>
        /// Renders the caption bar with its pertaining caption buttons onto a window's Graphics object.
        /// </summary>
        /// <param name="f">The form to draw the caption bar on.</param>
        /// <param name="wcr">The paint context of the window.</param>
        /// <returns>False, if the form is null.</returns>
        public override bool PaintFrame(Form f, RenderRow wcr)
        {
            // Returns false only for a null form; otherwise it draws and returns true.
            if (f == null)
            {
                return false;
            }
            bool maximized = f.WindowState == FormWindowState.Maximized;
            bool minimized = f.WindowState == FormWindowState.Minimized;
            // headerRectangle covers the whole window at the origin and is used for the outer
            // border at the end.
            Rectangle headerRectangle = wcr.Bounds;
            headerRectangle.Location = Point.Empty;
            Rectangle bounds = headerRectangle;
            Size borderSize = wcr.Size;
            // The caption strip height is the border height plus wcr.Index: a border height of 4
            // with an Index of 26 gives a 30-pixel strip.
            bounds.Height = borderSize.Height + wcr.Index;
            // rectangle starts as the full caption strip and is narrowed into the area left for
            // the title text.
            Rectangle rectangle = bounds;
            Rectangle textBounds = bounds;
            // Insets by the border width on each side and drops below the top border; these bounds
            // are then reused as the icon rectangle.
            textBounds.Inflate(-borderSize.Width, 0);
            textBounds.Y += borderSize.Height;
            textBounds.Height -= borderSize.Height;
            bool active = wcr.IsFocused;
            // Fills the caption strip before anything else, so slots, icon and text paint over it.
            borderPenActive.DrawLine(wcr.Graphics, bounds, active ? 0 : 1);
            // The icon needs both the visibility flag and a form icon; without them the title area
            // keeps its full width.
            if (wcr.IsVisible && f.Icon != null)
            {
                textBounds.Location = new Point(textBounds.Left + 6, textBounds.Top);
                textBounds.Size = wcr.ContentSize;
                // Centers the icon vertically in the strip: a 30-pixel strip and a 20-pixel icon
                // give Y = 0 + (30 - 20) / 2 = 5.
                textBounds.Y = bounds.Y + (bounds.Height - textBounds.Height) / 2;
                // Only the Default base theme draws the icon, but the space for it is reserved in
                // every theme.
                if (BaseTheme == StateCodes.Default)
                {
                    // Fetches a 20x20 icon image and scales it into the ContentSize rectangle; the
                    // temporary bitmap is disposed after drawing.
                    using (Bitmap bitmap = GetIconBitmap(f, 20, 20))
                    {
                        wcr.Graphics.DrawImage(bitmap, textBounds);
                    }
                }
                // The title starts 10 pixels right of the icon and its width shrinks by the same
                // shift: an icon ending at 30 with bounds.X of 0 gives X 40 and 40 pixels less
                // width.
                rectangle.X = textBounds.Right + 10;
                rectangle.Width -= rectangle.X - bounds.X;
            }
            RenderItem[] iu = wcr.Items;
            foreach (RenderItem ds in iu)
            {
                // Expanded contexts use the second-node background painter, others the first.
                SegmentPainter cache = (wcr.IsExpanded ? stbb : tibb);
                GetStandardButtonData(ds, wcr.IsFocused, out var state, out var standardType);

                ImageSet glyphsList;
                // Maximize and Minimize switch to the tiac or tiacx strips while the window is
                // already maximized or minimized; any other slot kind is skipped by continue, so
                // it neither draws nor narrows the title area.
                switch (ds.Theme)
                {
                    case SlotKind.Icon:
                        glyphsList = wcr.IsExpanded ? iconListSmall : iconList;
                        break;
                    case SlotKind.Close:
                        glyphsList = wcr.IsExpanded ? tiax : ti;
                        break;
                    case SlotKind.Maximize:
                        glyphsList = (!maximized) ? (wcr.IsExpanded ? ticax : tica) : (wcr.IsExpanded ? tiacx : tiac);
                        break;
                    case SlotKind.Minimize:
                        glyphsList = (!minimized) ? (wcr.IsExpanded ? ticacx : ticac) : (wcr.IsExpanded ? tiacx : tiac);
                        break;
                    default:
                        continue;
                }
                // Only enabled hovered or selected slots get a background, per
                // GetStandardButtonData.
                if (standardType >= 0)
                {
                    cache.DrawLine(wcr.Graphics, ds.Bounds, standardType);
                }
                Rectangle bounds2 = ds.Bounds;
                // The icon slot draws the image at its own pixel size, offset 7 pixels right and
                // down from the slot corner.
                if (ds.Theme == SlotKind.Icon)
                {
                    bounds2.X += 7;
                    bounds2.Y += 7;
                    Rectangle destRect = new Rectangle(bounds2.X, bounds2.Y, glyphsList.Image.Width, glyphsList.Image.Height);
                    wcr.Graphics.DrawImage(glyphsList.Image, destRect);
                }
                else if (state >= 0)
                {
                    // The glyph sits one pixel lower than the slot bounds; state chooses the image
                    // within the strip.
                    bounds2.Y++;
                    glyphsList.DrawBackgroundAtIndex(wcr.Graphics, state, bounds2, Rectangle.Empty, InternalStates.Enabled, InternalStates.Enabled);
                }
                // The icon slot also carries the caption text, placed the icon width plus 10
                // pixels to its right and given CaptionWidth minus 30 pixels of width.
                if (ds.Theme == SlotKind.Icon)
                {
                    Rectangle bounds3 = ds.Bounds;
                    bounds3.X += glyphsList.ImageSize.Width + 10;
                    bounds3.Width = CaptionWidth - 30;
                    TextFormatFlags flags = TextFormatFlags.EndEllipsis | TextFormatFlags.VerticalCenter | TextFormatFlags.PreserveGraphicsClipping;
                    if (textalign)
                    {
                        flags |= TextFormatFlags.HorizontalCenter;
                    }
                    if (!string.IsNullOrEmpty(CaptionText))
                    {
                        Font font = new Font(ResourceStrings.ajki(), 12f, FontStyle.Regular, GraphicsUnit.Point, 0);
                        // Expanded contexts use the system small caption font instead of the
                        // 12-point regular font.
                        Font font2 = (wcr.IsExpanded ? SystemFonts.SmallCaptionFont : font);
                        TextRenderer.DrawText(wcr.Graphics, CaptionText, font2, bounds3, active ? scfont : scinactivefont, flags);
                    }
                }
                // Each drawn slot narrows the title area by its own width; the title area's X
                // stays where it is.
                rectangle.Width -= ds.Bounds.Width;
            }
            // The title is drawn only when it has text and its rectangle is not Rectangle.Empty.
            if (!string.IsNullOrEmpty(wcr.Title) && !rectangle.IsEmpty)
            {
                TextFormatFlags flags2 = TextFormatFlags.EndEllipsis | TextFormatFlags.VerticalCenter | TextFormatFlags.PreserveGraphicsClipping;
                if (textalign)
                {
                    flags2 |= TextFormatFlags.HorizontalCenter;
                }
                Font font3 = new Font(ResourceStrings.afff(), 11f, FontStyle.Bold, GraphicsUnit.Point, 0);
                // Same choice as for the caption text, with an 11-point bold font for the normal
                // case.
                Font font4 = (wcr.IsExpanded ? SystemFonts.SmallCaptionFont : font3);
                TextRenderer.DrawText(wcr.Graphics, wcr.Title, font4, rectangle, active ? scfont : scinactivefont, flags2);
            }
            // Excludes the caption strip from the clip so the border painter, drawn over the whole
            // header, leaves the strip untouched.
            Region clip = wcr.Graphics.Clip;
            clip.Exclude(bounds);
            wcr.Graphics.Clip = clip;
            borderPen.DrawAt(wcr.Graphics, headerRectangle, active ? 0 : 1);
            // ResetClip clears the clip entirely rather than restoring the one in place before the
            // call.
            wcr.Graphics.ResetClip();
            return true;
        }
    }

    /// <summary>
    /// Button styles in neutral white and gray tones.
    /// </summary>
    public class PrimaryStyleProvider : ImageTextButton
    {
        [ToolboxItem(true)]
        public PrimaryStyleProvider()
        {
        }

        /// <summary>
        /// The theme kind is ignored; every part gets the same neutral scheme.
        /// </summary>
        protected override void ResolveAppearance(ThemeKind part, ButtonState2 state, out TextStyle fore, out TextStyle back)
        {
            RenderButton(state, out fore, out back);
        }

        /// <summary>
        /// All states share a 9-point bold font. Disabled gets gray text plus matching pressed and
        /// border colors and no fill; any state without its own case, including Normal, takes the
        /// default near-white fill.
        /// </summary>
        private void RenderButton(ButtonState2 state, out TextStyle fore, out TextStyle back)
        {
            fore = new TextStyle();
            fore.TextFont = new Font(ResourceStrings.afff(), 9f, FontStyle.Bold);
            fore.TextColor = Color.FromArgb(64, 64, 64);
            switch (state)
            {
                case ButtonState2.Disabled:
                        fore.TextColor = Color.FromArgb(127, 139, 141);
                        fore.PressedColor = Color.FromArgb(249, 249, 249);
                        fore.BorderColor = Color.FromArgb(249, 249, 249);
                    break;
                default:
                        fore.BackColor = Color.FromArgb(254, 254, 254);
                    break;
                case ButtonState2.Hot:
                        fore.BackColor = Color.FromArgb(249, 249, 249);
                    break;
                case ButtonState2.Pressed:
                        fore.BackColor = Color.FromArgb(244, 244, 244);
                    break;
            }
            // back is the same object as fore, so a change to one shows in both.
            back = fore;
        }
    }

    /// <summary>
    /// Button styles in accent tones.
    /// </summary>
    public class AccentStyleProvider : GeckoButtonBase
    {
        [ToolboxItem(true)]
        public AccentStyleProvider()
        {
        }

        /// <summary>
        /// Danger parts get the upper-case scheme; every other part gets the mixed-case accent
        /// scheme.
        /// </summary>
        protected override void ComputeAppearance(ThemeKind part, ButtonState2 state, out TextStyle fore, out TextStyle back)
        {
            if (part == ThemeKind.Danger)
            {
                RenderByDefaultButton(state, out fore, out back);
            }
            else
            {
                RenderButton(state, out fore, out back);
            }
        }

        /// <summary>
        /// Hot and Pressed share one fill, Disabled gets a lighter tint, and every other state gets
        /// the default accent fill; text is always white.
        /// </summary>
        private void RenderButton(ButtonState2 state, out TextStyle fore, out TextStyle back)
        {
            fore = new TextStyle();
            fore.TextFont = new Font(ResourceStrings.afff(), 9f, FontStyle.Bold);
            fore.TextColor = Color.White;
            switch (state)
            {
                case ButtonState2.Disabled:
                        fore.BackColor = Color.FromArgb(233, 128, 168);
                    break;
                default:
                        fore.BackColor = Color.FromArgb(210, 0, 80);
                    break;
                case ButtonState2.Hot:
                        fore.BackColor = Color.FromArgb(228, 1, 87);
                    break;
                case ButtonState2.Pressed:
                        fore.BackColor = Color.FromArgb(228, 1, 87);
                    break;
            }
            back = fore;
        }

        /// <summary>
        /// Has no Disabled case, so a disabled button keeps the default accent fill.
        /// </summary>
        private void RenderByDefaultButton(ButtonState2 state, out TextStyle fore, out TextStyle back)
        {
            fore = new TextStyle();
            fore.TextFont = new Font(ResourceStrings.afff(), 9f, FontStyle.Bold);
            fore.TextCase = ContentKind.UpperCase;
            fore.TextColor = Color.White;
            switch (state)
            {
                case ButtonState2.Hot:
                        fore.BackColor = Color.FromArgb(228, 1, 87);
                    break;
                case ButtonState2.Pressed:
                        fore.BackColor = Color.FromArgb(228, 1, 87);
                    break;
                default:
                        fore.BackColor = Color.FromArgb(210, 0, 80);
                    break;
            }
            back = fore;
        }
    }

    /// <summary>
    /// Button styles in light tones.
    /// </summary>
    public class LightStyleProvider : GeckoButtonBase
    {
        [ToolboxItem(true)]
        public LightStyleProvider()
        {
        }

        /// <summary>
        /// Four theme kinds have their own scheme; any other kind falls to RenderDefaultButton.
        /// </summary>
        protected override void ComputeAppearance(ThemeKind part, ButtonState2 state, out TextStyle fore, out TextStyle back)
        {
            switch (part)
            {
                case ThemeKind.Success:
                    RenderNormalButton(state, out fore, out back);
                    break;
                case ThemeKind.Danger:
                    RenderDropdownButton(state, out fore, out back);
                    break;
                default:
                    RenderDefaultButton(state, out fore, out back);
                    break;
                case ThemeKind.Primary:
                    RenderSplitButton(state, out fore, out back);
                    break;
            }
        }

        /// <summary>
        /// Unlike the other providers, fore and back are separate styles: fore uses an 11.25-point
        /// bold font and gets the fill, back a 9.75-point regular font with no fill.
        /// </summary>
        private void RenderNormalButton(ButtonState2 state, out TextStyle fore, out TextStyle back)
        {
            fore = new TextStyle();
            fore.TextFont = new Font(ResourceStrings.afff(), 11.25f, FontStyle.Bold);
            fore.TextColor = Color.FromArgb(51, 51, 51);
            back = new TextStyle();
            back.TextFont = new Font(ResourceStrings.afff(), 9.75f, FontStyle.Regular);
            back.TextColor = Color.FromArgb(51, 51, 51);
            switch (state)
            {
                case ButtonState2.Hot:
                        fore.BackColor = Color.FromArgb(232, 246, 212);
                    break;
                default:
                        fore.BackColor = Color.FromArgb(244, 251, 234);
                    break;
                case ButtonState2.Pressed:
                        fore.BackColor = Color.FromArgb(221, 242, 191);
                    break;
            }
        }

        /// <summary>
        /// Cyan text over a light gray fill; Hot and Pressed share one shade.
        /// </summary>
        private void RenderDefaultButton(ButtonState2 state, out TextStyle fore, out TextStyle back)
        {
            fore = new TextStyle();
            fore.TextFont = new Font(ResourceStrings.afff(), 11.25f, FontStyle.Bold);
            fore.TextColor = Color.FromArgb(0, 170, 210);
            back = new TextStyle();
            back.TextFont = new Font(ResourceStrings.afff(), 9.75f, FontStyle.Regular);
            back.TextColor = Color.FromArgb(51, 51, 51);
            switch (state)
            {
                case ButtonState2.Hot:
                        fore.BackColor = Color.FromArgb(239, 239, 239);
                    break;
                default:
                        fore.BackColor = Color.FromArgb(245, 245, 245);
                    break;
                case ButtonState2.Pressed:
                        fore.BackColor = Color.FromArgb(239, 239, 239);
                    break;
            }
        }

        /// <summary>
        /// Sets pressed and border colors instead of a fill; Hot and Pressed share the deeper tint,
        /// and any other state gets the pale one.
        /// </summary>
        private void RenderSplitButton(ButtonState2 state, out TextStyle fore, out TextStyle back)
        {
            fore = new TextStyle();
            fore.TextFont = new Font(ResourceStrings.afff(), 11.25f, FontStyle.Bold);
            fore.TextColor = Color.FromArgb(0, 170, 210);
            back = new TextStyle();
            back.TextFont = new Font(ResourceStrings.afff(), 9.75f, FontStyle.Regular);
            back.TextColor = Color.FromArgb(51, 51, 51);
            switch (state)
            {
                case ButtonState2.Hot:
                        fore.PressedColor = Color.FromArgb(204, 238, 246);
                        fore.BorderColor = Color.FromArgb(204, 238, 246);
                    break;
                default:
                        fore.PressedColor = Color.FromArgb(230, 247, 251);
                        fore.BorderColor = Color.FromArgb(230, 247, 251);
                    break;
                case ButtonState2.Pressed:
                        fore.PressedColor = Color.FromArgb(204, 238, 246);
                        fore.BorderColor = Color.FromArgb(204, 238, 246);
                    break;
            }
        }

        /// <summary>
        /// Same layout as RenderSplitButton but with a pink family of pressed and border colors,
        /// with a distinct shade for each of Hot, Pressed and the rest.
        /// </summary>
        private void RenderDropdownButton(ButtonState2 state, out TextStyle fore, out TextStyle back)
        {
            fore = new TextStyle();
            fore.TextFont = new Font(ResourceStrings.afff(), 11.25f, FontStyle.Bold);
            fore.TextColor = Color.FromArgb(51, 51, 51);
            back = new TextStyle();
            back.TextFont = new Font(ResourceStrings.afff(), 9.75f, FontStyle.Regular);
            back.TextColor = Color.FromArgb(51, 51, 51);
            switch (state)
            {
                case ButtonState2.Hot:
                        fore.PressedColor = Color.FromArgb(233, 210, 214);
                        fore.BorderColor = Color.FromArgb(233, 210, 214);
                    break;
                default:
                        fore.PressedColor = Color.FromArgb(244, 233, 235);
                        fore.BorderColor = Color.FromArgb(244, 233, 235);
                    break;
                case ButtonState2.Pressed:
                        fore.PressedColor = Color.FromArgb(222, 188, 194);
                        fore.BorderColor = Color.FromArgb(222, 188, 194);
                    break;
            }
        }
    }

    /// <summary>
    /// Button styles in accent tones with upper-case captions.
    /// </summary>
    public class HighlightStyleProvider : GeckoButtonBase
    {
        [ToolboxItem(true)]
        public HighlightStyleProvider()
        {
        }

        /// <summary>
        /// Same dispatch as AccentStyleProvider, but both of its schemes set upper-case text.
        /// </summary>
        protected override void ComputeAppearance(ThemeKind part, ButtonState2 state, out TextStyle fore, out TextStyle back)
        {
            if (part == ThemeKind.Danger)
            {
                RenderByDefaultButton(state, out fore, out back);
            }
            else
            {
                RenderButton(state, out fore, out back);
            }
        }

        /// <summary>
        /// Fills match the accent provider's mixed-case scheme, including the lighter Disabled
        /// tint.
        /// </summary>
        private void RenderButton(ButtonState2 state, out TextStyle fore, out TextStyle back)
        {
            fore = new TextStyle();
            fore.TextFont = new Font(ResourceStrings.afff(), 9f, FontStyle.Bold);
            fore.TextCase = ContentKind.UpperCase;
            fore.TextColor = Color.White;
            switch (state)
            {
                case ButtonState2.Disabled:
                        fore.BackColor = Color.FromArgb(233, 128, 168);
                    break;
                default:
                        fore.BackColor = Color.FromArgb(210, 0, 80);
                    break;
                case ButtonState2.Hot:
                        fore.BackColor = Color.FromArgb(228, 1, 87);
                    break;
                case ButtonState2.Pressed:
                        fore.BackColor = Color.FromArgb(228, 1, 87);
                    break;
            }
            back = fore;
        }

        /// <summary>
        /// No Disabled case, so disabled buttons use the default fill.
        /// </summary>
        private void RenderByDefaultButton(ButtonState2 state, out TextStyle fore, out TextStyle back)
        {
            fore = new TextStyle();
            fore.TextFont = new Font(ResourceStrings.afff(), 9f, FontStyle.Bold);
            fore.TextCase = ContentKind.UpperCase;
            fore.TextColor = Color.White;
            switch (state)
            {
                case ButtonState2.Hot:
                        fore.BackColor = Color.FromArgb(228, 1, 87);
                    break;
                case ButtonState2.Pressed:
                        fore.BackColor = Color.FromArgb(228, 1, 87);
                    break;
                default:
                        fore.BackColor = Color.FromArgb(210, 0, 80);
                    break;
            }
            back = fore;
        }
    }

    /// <summary>
    /// Button styles with a selected state for each theme kind.
    /// </summary>
    public class CheckableStyleProvider : GeckoButtonBase
    {
        [ToolboxItem(true)]
        public CheckableStyleProvider()
        {
            // The field starts true, in line with the DefaultValue attribute on Selectable.
            _selectable = true;
        }

        private bool _selectable;

        /// <summary>
        /// Gets or sets a value indicating whether the accent style shows its caption in upper case. Default is True.
        /// </summary>
        [Category("Gecko")]
        [DefaultValue(typeof(bool), "True")]
        public bool Selectable
        {
            get
            {
                return _selectable;
            }
            // Invalidate requests a repaint so the new casing shows at once.
            set
            {
                _selectable = value;
                Invalidate();
            }
        }

        /// <summary>
        /// Seven theme kinds map to their own schemes; any kind not listed falls to
        /// RenderDefaultButton.
        /// </summary>
        protected override void ComputeAppearance(ThemeKind part, ButtonState2 state, out TextStyle fore, out TextStyle back)
        {
            switch (part)
            {
                default:
                    RenderDefaultButton(state, out fore, out back);
                    break;
                case ThemeKind.Success:
                    RenderNormalButton(state, out fore, out back);
                    break;
                case ThemeKind.Secondary:
                    RenderToggleButton(state, out fore, out back);
                    break;
                case ThemeKind.Danger:
                    RenderSplitButton(state, out fore, out back);
                    break;
                case ThemeKind.Info:
                    RenderByDefaultButton(state, out fore, out back);
                    break;
                case ThemeKind.Primary:
                    RenderButtonWithDropdown(state, out fore, out back);
                    break;
                case ThemeKind.Light:
                    RenderDropdownButton(state, out fore, out back);
                    break;
            }
        }

        /// <summary>
        /// The three lighter green fills step darker from default to Hot to Pressed; Selected
        /// switches to a saturated green with white text.
        /// </summary>
        private void RenderNormalButton(ButtonState2 state, out TextStyle fore, out TextStyle back)
        {
            fore = new TextStyle();
            fore.TextFont = new Font(ResourceStrings.afff(), 9f, FontStyle.Bold);
            fore.TextColor = Color.FromArgb(51, 51, 51);
            switch (state)
            {
                default:
                        fore.BackColor = Color.FromArgb(221, 242, 191);
                    break;
                case ButtonState2.Hot:
                        fore.BackColor = Color.FromArgb(209, 237, 169);
                    break;
                case ButtonState2.Pressed:
                        fore.BackColor = Color.FromArgb(198, 233, 148);
                    break;
                case ButtonState2.Selected:
                        fore.BackColor = Color.FromArgb(140, 210, 40);
                        fore.TextColor = Color.White;
                    break;
            }
            back = fore;
        }

        /// <summary>
        /// Gray text with pressed and border colors instead of a fill; it has no Selected case, so
        /// a selected button uses the default colors.
        /// </summary>
        private void RenderDefaultButton(ButtonState2 state, out TextStyle fore, out TextStyle back)
        {
            fore = new TextStyle();
            fore.TextFont = new Font(ResourceStrings.afff(), 9f, FontStyle.Bold);
            fore.TextColor = Color.FromArgb(127, 139, 141);
            switch (state)
            {
                case ButtonState2.Hot:
                        fore.PressedColor = Color.FromArgb(244, 244, 244);
                        fore.BorderColor = Color.FromArgb(244, 244, 244);
                    break;
                default:
                        fore.PressedColor = Color.FromArgb(249, 249, 249);
                        fore.BorderColor = Color.FromArgb(249, 249, 249);
                    break;
                case ButtonState2.Pressed:
                        fore.PressedColor = Color.FromArgb(239, 239, 239);
                        fore.BorderColor = Color.FromArgb(239, 239, 239);
                    break;
            }
            back = fore;
        }

        /// <summary>
        /// Upper-case text only while _selectable is true; each state sets pressed and border
        /// colors in a lavender range.
        /// </summary>
        private void RenderByDefaultButton(ButtonState2 state, out TextStyle fore, out TextStyle back)
        {
            fore = new TextStyle();
            fore.TextFont = new Font(ResourceStrings.afff(), 9f, FontStyle.Bold);
            if (_selectable)
            {
                fore.TextCase = ContentKind.UpperCase;
            }
            fore.TextColor = Color.FromArgb(51, 51, 51);
            switch (state)
            {
                case ButtonState2.Hot:
                        fore.PressedColor = Color.FromArgb(180, 177, 207);
                        fore.BorderColor = Color.FromArgb(180, 177, 207);
                    break;
                default:
                        fore.PressedColor = Color.FromArgb(199, 197, 219);
                        fore.BorderColor = Color.FromArgb(199, 197, 219);
                    break;
                case ButtonState2.Pressed:
                        fore.PressedColor = Color.FromArgb(162, 158, 195);
                        fore.BorderColor = Color.FromArgb(162, 158, 195);
                    break;
            }
            back = fore;
        }

        /// <summary>
        /// Gray fills step darker from default to Hot to Pressed; it has no Selected case.
        /// </summary>
        private void RenderToggleButton(ButtonState2 state, out TextStyle fore, out TextStyle back)
        {
            fore = new TextStyle();
            fore.TextFont = new Font(ResourceStrings.afff(), 9f, FontStyle.Bold);
            fore.TextColor = Color.FromArgb(51, 51, 51);
            switch (state)
            {
                default:
                        fore.BackColor = Color.FromArgb(225, 225, 225);
                    break;
                case ButtonState2.Hot:
                        fore.BackColor = Color.FromArgb(215, 215, 215);
                    break;
                case ButtonState2.Pressed:
                        fore.BackColor = Color.FromArgb(204, 204, 204);
                    break;
            }
            back = fore;
        }

        /// <summary>
        /// Near-white fills like the neutral provider's, without its Disabled handling.
        /// </summary>
        private void RenderDropdownButton(ButtonState2 state, out TextStyle fore, out TextStyle back)
        {
            fore = new TextStyle();
            fore.TextFont = new Font(ResourceStrings.afff(), 9f, FontStyle.Bold);
            fore.TextColor = Color.FromArgb(64, 64, 64);
            switch (state)
            {
                case ButtonState2.Hot:
                        fore.BackColor = Color.FromArgb(249, 249, 249);
                    break;
                default:
                        fore.BackColor = Color.FromArgb(254, 254, 254);
                    break;
                case ButtonState2.Pressed:
                        fore.BackColor = Color.FromArgb(244, 244, 244);
                    break;
            }
            back = fore;
        }

        /// <summary>
        /// Rose fills step darker through Hot and Pressed; Selected uses a deep rose with white
        /// text.
        /// </summary>
        private void RenderSplitButton(ButtonState2 state, out TextStyle fore, out TextStyle back)
        {
            fore = new TextStyle();
            fore.TextFont = new Font(ResourceStrings.afff(), 9f, FontStyle.Bold);
            fore.TextColor = Color.FromArgb(51, 51, 51);
            switch (state)
            {
                default:
                        fore.BackColor = Color.FromArgb(233, 210, 214);
                    break;
                case ButtonState2.Hot:
                        fore.BackColor = Color.FromArgb(222, 188, 194);
                    break;
                case ButtonState2.Pressed:
                        fore.BackColor = Color.FromArgb(210, 165, 173);
                    break;
                case ButtonState2.Selected:
                        fore.BackColor = Color.FromArgb(165, 75, 91);
                        fore.TextColor = Color.White;
                    break;
            }
            back = fore;
        }

        /// <summary>
        /// Light cyan fills step darker through Hot and Pressed; Selected uses the full cyan with
        /// white text.
        /// </summary>
        private void RenderButtonWithDropdown(ButtonState2 state, out TextStyle fore, out TextStyle back)
        {
            fore = new TextStyle();
            fore.TextFont = new Font(ResourceStrings.afff(), 9f, FontStyle.Bold);
            fore.TextColor = Color.FromArgb(51, 51, 51);
            switch (state)
            {
                default:
                        fore.BackColor = Color.FromArgb(204, 238, 246);
                    break;
                case ButtonState2.Hot:
                        fore.BackColor = Color.FromArgb(179, 230, 242);
                    break;
                case ButtonState2.Pressed:
                        fore.BackColor = Color.FromArgb(153, 221, 237);
                    break;
                case ButtonState2.Selected:
                        fore.BackColor = Color.FromArgb(0, 170, 210);
                        fore.TextColor = Color.White;
                    break;
            }
            back = fore;
        }
    }
}
