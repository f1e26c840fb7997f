/*
 * An abstract WinForms button that paints its own rounded shape, an optional icon, a caption and
 * an optional secondary line, and sizes itself to fit them. Subclasses supply the looks through
 * ComputeAppearance. UpdateAppearance calls it whenever the scheme, a flag or the pointer state
 * changes, and caches the two TextStyle results that measuring and painting read. Properties that
 * affect layout call UpdateSize, which measures the text, stores contentBounds and
 * secondaryTextSize, and resizes the control unless it is docked. OnPaint then draws the
 * background, shape, icon, caption and secondary text in that order from the cached bounds.
 */
using App.Xml;
using Theme;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Windows.Forms;

namespace App.Designers
{
    public abstract class GeckoButtonBase : Button
    {
        #region Member Fields

        /// <summary>
        /// Scheme passed to ComputeAppearance on every appearance refresh.
        /// </summary>
        private ThemeKind colorScheme = ThemeKind.Default;
        private StringFormat centeredFormat = ThemeDefaults.CenteredFormat();

        /// <summary>
        /// Styles from ComputeAppearance: buttonStyle gives the shape colours and the caption font
        /// and colour, and descriptionStyle gives the secondary text. PaintButton and
        /// PaintSecondaryText skip drawing when theirs is null, but MeasureCaption reads
        /// buttonStyle.TextFont unchecked, so ComputeAppearance must return a caption style before
        /// the first UpdateSize.
        /// </summary>
        private TextStyle buttonStyle = null;
        private TextStyle descriptionStyle = null;
        /// <summary>
        /// Last pointer state requested of UpdateAppearance, before any flag overrides it; the flag
        /// setters pass it back in, so clearing a flag returns to the current pointer look.
        /// </summary>
        private ButtonState2 buttonState = ButtonState2.Normal;

        /// <summary>
        /// Chooses which of the current Width and Height ApplyStretch keeps as a minimum, and
        /// whether the secondary text wraps.
        /// </summary>
        private ButtonStyle mode = ButtonStyle.None;

        private Image icon = null;
        /// <summary>
        /// Side in pixels of the square icon area; when the height stretches, it is also a minimum
        /// for the inner height.
        /// </summary>
        private int imageSize = 20;
        private ImageAlignment imageAlignment = ImageAlignment.Left;

        /// <summary>
        /// A blank value means no secondary line is measured or added to the size.
        /// </summary>
        private string secondaryText = string.Empty;
        /// <summary>
        /// Cached measurement, refreshed only while secondaryText is non-blank; PaintSecondaryText
        /// uses it as the drawing rectangle.
        /// </summary>
        private Size secondaryTextSize = new Size();

        /// <summary>
        /// Flags outrank the pointer state in UpdateAppearance, in the order active, highlighted,
        /// muted.
        /// </summary>
        private bool isActive = false;
        private bool isHighlighted = false;
        private bool isMuted = false;

        /// <summary>
        /// Caption row including padding, set by UpdateSize at origin 0,0; the icon and caption are
        /// placed in it and the secondary line is drawn near its bottom.
        /// </summary>
        private Rectangle contentBounds = new Rectangle();

        #endregion

        #region Construction

        [ToolboxItem(true)]
        public GeckoButtonBase() : base()
        {
            // Runs before UpdateSize below, because measuring the caption needs buttonStyle's
            // font.
            UpdateAppearance(colorScheme, ButtonState2.Normal, out buttonStyle, out descriptionStyle);

            // Configure button to have a hand cursor on hover
            Cursor = Cursors.Hand;
            BackColor = Color.Transparent;

            // Load common settings of button
            if (!int.TryParse(App2.ResourceStrings.ajpx(), out imageSize))
            {
                // TryParse leaves 0 in imageSize on failure, so the 20-pixel default has to be
                // restored explicitly.
                imageSize = 20;
            }

            // Set default settings
            UpdateSize(false);
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// The DefaultValue matches the Transparent set in the constructor, so the designer treats
        /// it as the default and does not write it out.
        /// </summary>
        [DefaultValue(typeof(Color), "Transparent")]
        public override Color BackColor
        {
            get
            {
                return base.BackColor;
            }
            set
            {
                base.BackColor = value;
            }
        }

        [Category("Gecko")]
        [DefaultValue(typeof(ThemeKind), "Default")]
        public ThemeKind ColorScheme
        {
            get
            {
                return colorScheme;
            }
            set
            {
                colorScheme = value;
                // Resets the pointer state to Normal, so a scheme change while hovered shows the
                // normal look until the next mouse event.
                UpdateAppearance(colorScheme, ButtonState2.Normal, out buttonStyle, out descriptionStyle);
                Invalidate();
            }
        }

        /// <summary>
        /// Overridden to list under the Gecko category; resizing on change comes from
        /// OnTextChanged.
        /// </summary>
        [Category("Gecko")]
        public override string Text
        {
            get
            {
                return base.Text;
            }
            set
            {
                base.Text = value;
            }
        }

        /// <summary>
        /// Matches the Hand cursor set in the constructor.
        /// </summary>
        [DefaultValue("Hand")]
        public override Cursor Cursor
        {
            get
            {
                return base.Cursor;
            }
            set
            {
                base.Cursor = value;
            }
        }

        [Category("Gecko")]
        [Description("The orientation of the image to the text")]
        [DefaultValue(typeof(ImageAlignment), "Left")]
        public ImageAlignment ImageAlignment
        {
            get
            {
                return imageAlignment;
            }
            set
            {
                imageAlignment = value;
                UpdateSize(true);
            }
        }

        [Category("Gecko")]
        [DefaultValue("None")]
        public ButtonStyle Mode
        {
            get
            {
                return mode;
            }
            set
            {
                // Stretch rules depend on the mode, so the size is recomputed.
                mode = value;
                UpdateSize(true);
            }
        }

        [Category("Gecko")]
        [DefaultValue("")]
        public string SecondaryText
        {
            get
            {
                return secondaryText;
            }
            set
            {
                secondaryText = value;
                UpdateSize(true);
            }
        }

        [Category("Gecko")]
        [DefaultValue(typeof(Image), null)]
        public Image Icon
        {
            get
            {
                return icon;
            }
            set
            {
                // A non-null icon adds imageSize plus 5 pixels of width in UpdateSize.
                icon = value;
                UpdateSize(true);
            }
        }

        [Category("Gecko")]
        [DefaultValue(typeof(int), "20")]
        public int ImageSize
        {
            get
            {
                return imageSize;
            }
            set
            {
                imageSize = value;
                UpdateSize(true);
            }
        }

        [Category("Gecko")]
        [DefaultValue(typeof(bool), "False")]
        public bool IsActive
        {
            get
            {
                return isActive;
            }
            set
            {
                isActive = value;
                // Reuses the stored buttonState rather than Normal, so the pointer state survives
                // the flag change.
                UpdateAppearance(colorScheme, buttonState, out buttonStyle, out descriptionStyle);
                Invalidate();
            }
        }

        [Category("Gecko")]
        [DefaultValue(typeof(bool), "False")]
        public bool IsHighlighted
        {
            get
            {
                return isHighlighted;
            }
            set
            {
                isHighlighted = value;
                UpdateAppearance(colorScheme, buttonState, out buttonStyle, out descriptionStyle);
                Invalidate();
            }
        }

        [Category("Gecko")]
        [DefaultValue(typeof(bool), "False")]
        public bool IsMuted
        {
            get
            {
                return isMuted;
            }
            set
            {
                isMuted = value;
                UpdateAppearance(colorScheme, buttonState, out buttonStyle, out descriptionStyle);
                Invalidate();
            }
        }

        #endregion
        #region Protected Methods

        /// <summary>
        /// Maps a scheme and the effective state to the caption style and the description style. A
        /// null description disables the secondary line; a non-blank SecondaryText makes
        /// MeasureSecondaryText read description.TextFont.
        /// </summary>
        protected abstract void ComputeAppearance(ThemeKind scheme, ButtonState2 state, out TextStyle style, out TextStyle description);

        #endregion
        #region Appearance Handling

        private void UpdateAppearance(ThemeKind scheme, ButtonState2 state, out TextStyle style, out TextStyle description)
        {
            // Stored before the flags replace state. Example: with IsActive true, entering stores
            // Hover but computes Active; setting IsActive false later recomputes with Hover.
            buttonState = state;

            // Flags take precedence over the pointer state
            if (isActive)
            {
                state = ButtonState2.Active;
            }
            else if (isHighlighted)
            {
                state = ButtonState2.Hover;
            }
            else if (isMuted)
            {
                state = ButtonState2.Disabled;
            }

            ComputeAppearance(scheme, state, out style, out description);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            // The pointer is still over the button after release, so the state goes back to Hover
            // instead of Normal.
            UpdateAppearance(colorScheme, ButtonState2.Hover, out buttonStyle, out descriptionStyle);

            base.OnMouseUp(e);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            UpdateAppearance(colorScheme, ButtonState2.Pressed, out buttonStyle, out descriptionStyle);

            base.OnMouseDown(e);
        }

        protected override void OnMouseEnter(EventArgs e)
        {
            UpdateAppearance(colorScheme, ButtonState2.Hover, out buttonStyle, out descriptionStyle);

            base.OnMouseEnter(e);
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            // Leaving drops the pointer state to Normal; the flags can still override it.
            UpdateAppearance(colorScheme, ButtonState2.Normal, out buttonStyle, out descriptionStyle);

            base.OnMouseLeave(e);
        }

        protected override void OnTextChanged(EventArgs e)
        {
            // The event is raised first, then the layout is redone for the new caption width.
            base.OnTextChanged(e);

            UpdateSize(true);
        }
        protected override void OnPaint(PaintEventArgs e)
        {
            // The base paint runs first, so everything below draws over the standard button look.
            base.OnPaint(e);

            PaintBackground(e.Graphics);

            // Performance settings
            e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
            // Smoothing is set after the background fill so that it applies to the rounded shape
            // and the text.
            e.Graphics.TextRenderingHint = TextRenderingHint.ClearTypeGridFit;

            // Paint everything else
            PaintButton(e.Graphics);
            PaintImage(e.Graphics);
            PaintText(e.Graphics);
            PaintSecondaryText(e.Graphics);
        }

        private void PaintBackground(Graphics graphics)
        {
            // Fills the whole client area with BackColor, but only while the control has a parent.
            if (Parent != null)
            {
                using (var brush = new SolidBrush(BackColor))
                {
                    graphics.FillRectangle(brush, 0, 0, ClientSize.Width, ClientSize.Height);
                }
            }
        }

        private void PaintButton(Graphics graphics)
        {
            // Without a style no shape or outline is drawn, but the text steps still run.
            if (buttonStyle == null)
            {
                // No button style
                return;
            }

            var bounds = new Rectangle(ClientRectangle.X, ClientRectangle.Y, ClientRectangle.Width, ClientRectangle.Height);

            using (var path = DrawingHelper.BuildRoundedPath(bounds, 3, CornerStyle.All, 0))
            {
                // A vertical gradient from BorderColor to PressedColor is used when both are set;
                // otherwise a solid BackColor fill; otherwise no fill.
                if (buttonStyle.BorderColor != Color.Empty && buttonStyle.PressedColor != Color.Empty)
                {
                    using (var gradientBrush = new LinearGradientBrush(bounds, buttonStyle.BorderColor, buttonStyle.PressedColor, LinearGradientMode.Vertical))
                    {
                        graphics.FillPath(gradientBrush, path);
                    }
                }
                else if (buttonStyle.BackColor != Color.Empty)
                {
                    using (var solidBrush = new SolidBrush(buttonStyle.BackColor))
                    {
                        graphics.FillPath(solidBrush, path);
                    }
                }

                // The outline takes the first colour that is available: the first gradient colour,
                // then BackColor, BorderColor and PressedColor. Example: no gradient colours, an
                // empty BackColor and a set BorderColor give a BorderColor outline; if none is
                // available, no outline is drawn.
                var outlineColor = (buttonStyle.GradientColors.Length > 0) ? buttonStyle.GradientColors[0] : (buttonStyle.BackColor != Color.Empty) ? buttonStyle.BackColor : (buttonStyle.BorderColor != Color.Empty) ? buttonStyle.BorderColor : (buttonStyle.PressedColor != Color.Empty) ? buttonStyle.PressedColor : Color.Empty;

                if (outlineColor != Color.Empty)
                {
                    using (var pen = new Pen(outlineColor))
                    {
                        graphics.DrawPath(pen, path);
                    }
                }
            }
        }

        private void PaintImage(Graphics graphics)
        {
            if (icon != null)
            {
                // The icon box starts at the left padding and spans the caption row's full height,
                // so DrawImageCentered centres an imageSize square in that row.
                var imageBounds = new Rectangle(ThemeDefaults.LayoutConstants.ContentPadding.Left, contentBounds.Y, imageSize, contentBounds.Height);

                var size = new Size(imageSize, imageSize);

                DrawingHelper.DrawImageCentered(graphics, imageBounds, icon, size);
            }
        }

        private void PaintText(Graphics graphics)
        {
            // Determine starting x from image size
            var imageOffset = (icon != null) ? (imageSize + 5) : 0;

            // Determine starting point the actual text
            var left = contentBounds.X + ThemeDefaults.LayoutConstants.ContentPadding.Left + imageOffset;

            // Half the content height, rounded up, used as the y of the caption location; for
            // example, a height of 31 gives 15.5, which becomes 16.
            var middle = (int)Math.Ceiling((float)(contentBounds.Height / 2f));

            var location = new PointF(left, middle);

            using (var brush = new SolidBrush(buttonStyle.TextColor))
            {
                // Caption x is the left padding plus imageSize+5 when there is an icon; for
                // example, a padding of 10 and an icon of 20 give 35.
                DrawingHelper.DrawText(graphics, Text, buttonStyle, location);
            }
        }

        private void PaintSecondaryText(Graphics graphics)
        {
            // A null description style suppresses the secondary line even when SecondaryText is
            // set.
            if (descriptionStyle == null)
            {
                // No description style
                return;
            }

            var textBounds = new Rectangle();

            int left = ThemeDefaults.LayoutConstants.ContentPadding.Left;

            if (icon != null)
            {
                left += imageSize + 5;
            }

            // Starts the secondary line at the caption row's height minus the bottom padding; for
            // example, 40 - 8 = 32.
            int top = contentBounds.Height;

            top -= ThemeDefaults.LayoutConstants.ContentPadding.Bottom;

            var format = new StringFormat();
            // Text longer than the cached rectangle is cut with an ellipsis; the rectangle width
            // is capped at 200 when the width does not stretch.
            format.Trimming = StringTrimming.EllipsisCharacter;

            textBounds = new Rectangle(left, top, secondaryTextSize.Width, secondaryTextSize.Height);

            using (var brush = new SolidBrush(descriptionStyle.TextColor))
            {
                graphics.DrawString(secondaryText, descriptionStyle.TextFont, brush, textBounds, format);
            }
        }
        #endregion
        #region Button Sizing

        /// <summary>
        /// UpdateSize assigns Size when undocked, which can raise this handler again.
        /// </summary>
        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);

            UpdateSize(true);
        }

        /// <summary>
        /// Width is the caption width, plus imageSize+5 for an icon, plus the left and right
        /// padding; height is the caption height plus the top and bottom padding. Example: a 60x16
        /// caption, a 20 icon and 10 padding on every side give 105x36.
        /// </summary>
        private void UpdateSize(bool invalidate)
        {
            // Determine rectangle size
            var size = new Size();

            var hasImage = (icon != null);

            // Determine text size

            var hasSecondaryText = !TextHelper.IsNullOrBlank(secondaryText);

            Size textSize;

            // Reading Handle creates the window handle if needed, so text is measured against the
            // control's own device.
            using (var graphics = Graphics.FromHwnd(Handle))
            {
                textSize = MeasureCaption(graphics);

                size.Width += textSize.Width;
                size.Height += textSize.Height;

                if (hasSecondaryText)
                {
                    // When the secondary text is blank, the earlier secondaryTextSize is kept.
                    secondaryTextSize = MeasureSecondaryText(graphics);
                }
            }

            if (hasImage)
            {
                size.Width += imageSize;
                size.Width += 5;
            }

            size.Width += ThemeDefaults.LayoutConstants.ContentPadding.Left;
            size.Width += ThemeDefaults.LayoutConstants.ContentPadding.Right;
            size.Height += ThemeDefaults.LayoutConstants.ContentPadding.Top;
            size.Height += ThemeDefaults.LayoutConstants.ContentPadding.Bottom;

            if (hasSecondaryText)
            {
                // With secondary text, contentBounds is taken before stretching, so the caption
                // row keeps its natural height and the extra size goes to the secondary line.
                contentBounds = new Rectangle(0, 0, size.Width, size.Height);
                AddSecondaryTextSize(ref size, textSize);
                ApplyStretch(ref size);
            }
            else
            {
                // Without secondary text, the stretch comes first, so contentBounds covers the
                // whole stretched control; AddSecondaryTextSize then adds nothing.
                ApplyStretch(ref size);
                contentBounds = new Rectangle(0, 0, size.Width, size.Height);
                AddSecondaryTextSize(ref size, textSize);
            }

            // Docked controls keep the size docking gives them; contentBounds is still updated.
            if (Dock == DockStyle.None)
            {
                Size = size;
            }

            if (invalidate)
            {
                Invalidate();
            }
        }

        private void AddSecondaryTextSize(ref Size size, Size textSize)
        {
            if (!TextHelper.IsNullOrBlank(secondaryText))
            {
                // Replaces the caption width with the secondary width and keeps the larger; for
                // example, 105 - 60 + 120 = 165 beats 105. Height adds the secondary line below.
                var width = (size.Width - textSize.Width + secondaryTextSize.Width);

                size.Width = Math.Max(size.Width, width);

                size.Height += secondaryTextSize.Height;
            }
        }
        /// <summary>
        /// Keeps the current Width and/or Height as minimums. For height, padding is removed first:
        /// 36 - 10 - 10 = 16, raised to imageSize 20, then to a Height of 50, which gives 50.
        /// </summary>
        private void ApplyStretch(ref Size size)
        {
            if (StretchesWidth())
            {
                size.Width = Math.Max(size.Width, Width);
            }

            if (StretchesHeight())
            {
                var innerHeight = size.Height - ThemeDefaults.LayoutConstants.ContentPadding.Top - ThemeDefaults.LayoutConstants.ContentPadding.Bottom;

                var minimumHeight = Math.Max(innerHeight, imageSize);

                size.Height = Math.Max(minimumHeight, Height);
            }
        }

        private Size MeasureCaption(Graphics graphics)
        {
            // Measures the cased form of the caption so the width matches what DrawText renders.
            string caption = DrawingHelper.ApplyTextCase(Text, buttonStyle);

            SizeF measured = graphics.MeasureString(caption, buttonStyle.TextFont);

            // Rounds up so fractional sizes never clip the text.
            Size result = new Size((int)(Math.Ceiling((float)measured.Width)), (int)(Math.Ceiling((float)measured.Height)));

            return result;
        }

        private Size MeasureSecondaryText(Graphics graphics)
        {
            SizeF measured;

            // When the width stretches, the text wraps at the space left beside the icon, so the
            // height grows with the line count. Example: a Width of 300, 10+10 padding and a 20
            // icon leave 255. Otherwise the text is measured on one line and the width is capped
            // at 200.
            if (StretchesWidth())
            {
                int availableWidth = Width - ThemeDefaults.LayoutConstants.ContentPadding.Left - ThemeDefaults.LayoutConstants.ContentPadding.Right;

                if (icon != null)
                {
                    availableWidth -= imageSize + 5;
                }

                measured = graphics.MeasureString(secondaryText, descriptionStyle.TextFont, availableWidth);
            }
            else
            {
                measured = graphics.MeasureString(secondaryText, descriptionStyle.TextFont);

                measured.Width = Math.Min(measured.Width, 200);
            }

            var result = new Size((int)(Math.Ceiling((float)measured.Width)), (int)(Math.Ceiling((float)measured.Height)));

            return result;
        }

        /// <summary>
        /// Vertical and Both keep at least the current Height; Horizontal and Both keep at least
        /// the current Width.
        /// </summary>
        public bool StretchesHeight() => mode == ButtonStyle.Vertical || mode == ButtonStyle.Both;
        public bool StretchesWidth() => mode == ButtonStyle.Horizontal || mode == ButtonStyle.Both;

        #endregion
    }
}
