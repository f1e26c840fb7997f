/*
 * Renders HTML-formatted text inside a panel by turning Text into a parsed HtmlTextBlock of
 * StyledLabel nodes (Reparse and LoadDocument), flowing those nodes into a LineBoxes collection of
 * HtmlLine rows, and painting them (LayoutAndDraw and DrawNode). Measuring goes through the same
 * LayoutAndDraw with drawing switched off: ContentWidth, ContentHeight, GetPreferredSize,
 * MeasureForWidth and MeasureContentInRect all use it, and contentWidth equal to -1 marks the
 * cached size as stale. Most property setters do one of three things: they reparse to rebuild the
 * nodes, clear lineBoxes to force a new flow on the next paint, or only invalidate to repaint.
 * Mouse handlers hit-test the node bounds that DrawNode records, raising link, hover and tooltip
 * events. BeginInit and EndInit hold back parsing until initialization ends, and blur effects are
 * queued on a shared BlurRenderer and cancelled on each Reparse and on Dispose.
 */
namespace App.Layouts {
    using System;
    using System.ComponentModel;
    using System.ComponentModel.Design;
    using System.Drawing;
    using System.Drawing.Design;
    using System.Runtime.CompilerServices;
    using System.Windows.Forms;
    using App.Printing;
    using Theme;

    /// <summary>
    /// Provides support for HTML-based formatting of 
    /// text in a Windows Form Control.
    /// </summary>
    [Designer(typeof(SelectionRulesDesigner))]
    [ToolboxItem(true)]
    [ToolboxBitmap(typeof(HtmlLabel), "G 24bit.bmp")]
    [DefaultProperty("Text")]
    [Description("Control capable of displaying HTML formatted text")]
    public class HtmlLabel : GradientPanel, System.ComponentModel.ISupportInitialize
    {
        private System.ComponentModel.Container components;
        /// <summary>
        /// Parsed document built by LoadDocument. It stays null until the first Reparse that runs
        /// outside initialization, and while it is null LayoutAndDraw returns a zero size and draws
        /// nothing.
        /// </summary>
        private HtmlTextBlock textBlock;
        /// <summary>
        /// Holds the same list object as textBlock.parseErrors, reassigned on each Reparse and
        /// handed out by GetLinks; it is null before the first parse.
        /// </summary>
        private System.Collections.ArrayList parseErrors;
        private System.Drawing.Text.TextRenderingHint textRenderingHint;
        /// <summary>
        /// Cached content size, where -1 means stale. contentWidth alone is tested as the stale
        /// flag for both dimensions by ContentWidth and ContentHeight, and Reparse resets only
        /// contentWidth.
        /// </summary>
        private int contentHeight;
        private int contentWidth;
        private string wrapCharacters;
        /// <summary>
        /// The current flowed layout. LayoutAndDraw reuses it only while it is non-empty and was
        /// built for the same inner width and DpiY, so calling Clear() is enough to force a full
        /// re-flow; the hit tests also walk it.
        /// </summary>
        private LineBoxes lineBoxes;
        /// <summary>
        /// Set by BeginInit and reset by EndInit. While it is true, Reparse clears the layout but
        /// neither parses nor invalidates.
        /// </summary>
        private bool initializing;
        /// <summary>
        /// The control size at the time the parent was last asked to re-layout in layout-managed
        /// AutoSize mode. OnPaint compares against it so the parent is asked only once for each new
        /// size.
        /// </summary>
        private System.Drawing.Size lastLayoutSize;
        /// <summary>
        /// DpiY of the graphics used for the last rebuild. A different DpiY forces a rebuild and a
        /// fresh font-metric cache for every node.
        /// </summary>
        private float lastDpiY;
        /// <summary>
        /// Solid text brush shared across DrawNode calls; it is replaced only when the wanted
        /// colour changes and is disposed in Dispose.
        /// </summary>
        private System.Drawing.SolidBrush textBrush;
        /// <summary>
        /// TextRenderer flags filled once by the static constructor and shared by GDI measuring in
        /// FitCharacterCount and GDI drawing in DrawNode.
        /// </summary>
        internal static System.Windows.Forms.TextFormatFlags measureFlags;
        internal bool needsRelayout;
        /// <summary>
        /// Created by the first instance that finds it null, seeded from the current tick count.
        /// </summary>
        internal static System.Random sharedRandom;
        /// <summary>
        /// Extra pixels kept clear on both the left and the right inside the padding. LayoutAndDraw
        /// removes twice this value from the layout width and adds it back to the reported width.
        /// </summary>
        private int horizontalInset;
        /// <summary>
        /// Created lazily by DrawNode for text with no colour of its own while a foreground
        /// gradient and GDI+ are in use, and disposed at the end of every LayoutAndDraw, so each
        /// pass builds it for the current ClientRectangle.
        /// </summary>
        private System.Drawing.Brush gradientBrush;
        private string text;
        private System.Windows.Forms.BorderStyle borderStyle;
        private bool useGdiPlus;
        private GradientFill foregroundGradient;
        private bool underlineHyperlinks;
        private System.Drawing.Color hyperlinkColor;
        private bool wrapWords;
        private bool truncateWithEllipsis;
        private BorderSettings gaussianBlur;
        private bool autoHeight;
        private bool useSuperSubScript;
        private float superSubScriptScale;
        private LabelSizing textJustification;
        private LabelAlignment verticalAlignment;
        private float tabStopDistance;
        /// <summary>
        /// True when AutoSize is on and SetBoundsCore found a parent whose layout engine is not the
        /// default one. In that mode painting uses the client rectangle and growth is reported
        /// through Parent.PerformLayout instead of by setting Size.
        /// </summary>
        private bool layoutManaged;
        private ChangeHandler linkClicked;
        /// <summary>
        /// activeCursor is the link cursor currently applied, and savedCursor is the cursor that
        /// was in place before it; both are managed only by SetLinkCursor.
        /// </summary>
        private System.Windows.Forms.Cursor activeCursor;
        private System.Windows.Forms.Cursor savedCursor;
        /// <summary>
        /// StringFormat for GDI+ fitting, created on first use by FitCharacterCount.
        /// </summary>
        private System.Drawing.StringFormat measureFormat;
        /// <summary>
        /// The node under the mouse at the last OnMouseMove. Enter and leave events fire when it
        /// changes, and it is cleared by Reparse and by OnMouseLeave.
        /// </summary>
        private StyledLabel hoverNode;
        private System.Windows.Forms.ToolTip toolTip;
        private System.Drawing.Point lastMousePosition;
        private ResourceRequestHandler resourceRequest;
        private LinkMouseHandler linkMouseEnter;
        private LinkMouseHandler linkMouseLeave;
        private LinkMouseHandler linkMouseMove;
        private LinkMouseHandler linkMouseHover;
        private TooltipRequestHandler tooltipRequest;
        private System.EventHandler tooltipClosed;
        /// <summary>
        /// Obtained from BlurRenderer.Instance() the first time QueueBlurRendering finds a node
        /// that needs blur. It is cancelled for this control on each Reparse and released in
        /// Dispose.
        /// </summary>
        internal BlurRenderer blurRenderer;

        [Editor(typeof(MultilineStringEditor), typeof(UITypeEditor))]
        [Browsable(true)]
        public override string Text {
            get { return this.text; }
            set {
                // Uses a case-sensitive comparison under the invariant culture, or proceeds
                // whenever the new value is empty. That makes assigning an empty string reparse
                // even when the text is already empty.
                if (string.Compare(this.text, value, false, System.Globalization.CultureInfo.InvariantCulture) != 0 || value.Length == 0)
                {
                    // In design mode, when non-empty text is replaced by non-empty text, the
                    // current lineBoxes are released for this control before the text changes.
                    if (this.DesignMode && this.lineBoxes != null && this.text.Length > 0 && value.Length > 0)
                        this.lineBoxes.Release(this);

                    string oldText = this.text;

                    this.text = value;

                    // TextChanged is raised only for a real change, so an empty-to-empty
                    // assignment reparses without raising the event.
                    if (oldText != value)
                        base.OnTextChanged(System.EventArgs.Empty);

                    // Reparse rebuilds the nodes from the new text unless BeginInit is in effect,
                    // in which case EndInit does the parse later.
                    this.Reparse();
                }
            }
        }

        /// <summary>
        /// Border style of the control.  Changing it recalculates the layout and updates the window styles.
        /// </summary>
        [Description("Indicates whether the HTMLLabel should have a border")]
        [Category("Appearance")]
        [DefaultValue(BorderStyle.None)]
        public BorderStyle HasBorder {
            get { return this.borderStyle; }
            set {
                if (this.borderStyle != value)
                {
                    this.borderStyle = value;

                    // The border changes the size that AutoSize reports (LayoutAndDraw adds 2 or 4
                    // pixels), so cached measurements are dropped. UpdateStyles makes the window
                    // pick up the new CreateParams.
                    this.ResetMeasurements();
                    base.UpdateStyles();
                }
            }
        }


        /// <summary>
        /// Adds the window styles for the selected border.
        /// </summary>
        protected override CreateParams CreateParams {
            get {
                CreateParams createParams = base.CreateParams;            
                // FixedSingle adds a bit to the window style, Fixed3D adds a bit to the extended
                // style, and None leaves the base parameters as they are.
                switch (this.borderStyle) {
                    case BorderStyle.FixedSingle:
                        createParams.Style |= 0x00800000;
                        break;

                    case BorderStyle.Fixed3D:
                        createParams.ExStyle |= 0x200;
                        break;

                     default:
                         break;
                }

                return createParams;
            }            
        }

        /// <summary>
        /// Indicates whether the control should draw itself using GDI+ graphics
        /// or using platform supplied GDI
        /// </summary>
        [DefaultValue(true)]
        [Description("Choose between text rendering using GDI+ (compatible with .NET 1.1) and GDI (only supported in .NET 2.0 and newer.  True indicates GDI+)")]
        [Category("Behavior")]
        public bool UseGdiPlus {
            get { return this.useGdiPlus; }
            set {
                if (value != this.useGdiPlus)
                {
                    this.useGdiPlus = value;
                    // GDI+ and GDI measure text differently, so the nodes are rebuilt and
                    // re-measured under the new engine.
                    this.Reparse();
                }
            }
        }


        /// <summary>
        /// For convenience, calculates the height for the
        /// label given the current contents and width.
        /// </summary>
        [Browsable(false)]
        public virtual int PreferredHeight {
            // PreferredSize goes through the GetPreferredSize override, so this follows the same
            // AutoSize and cached-measurement rules.
            get { return this.PreferredSize.Height; }
        }

        /// <summary>
        /// For convenience, calculates the Width for the
        /// label given the current contents.
        /// </summary>
        [Browsable(false)]
        public virtual int PreferredWidth {
            get { return this.PreferredSize.Width; }
        }

        /// <summary>
        /// Returns the current foreground gradient fill
        /// </summary>
        [DefaultValue(null)]
        [Category("Appearance")]
        [Editor(typeof(ColorEditor), typeof(System.Drawing.Design.UITypeEditor))]
        [ColorEditor.ColorPropertyAttribute("ForeColor")]
        [Description("Foreground gradient fill for the control.  This gradient will be applied to text rendered by the control, but only if GDI+ rendering is used.")]
        [System.ComponentModel.DesignerSerializationVisibilityAttribute(System.ComponentModel.DesignerSerializationVisibility.Visible)]
        public GradientFill ForegroundGradient {
            get { return this.foregroundGradient; }
            set { 
                this.foregroundGradient = value;
                // Only a repaint is needed: the gradient is applied at draw time by DrawNode, and
                // only to text without a colour of its own while GDI+ is used.
                this.Invalidate();
            }
        }
        
        /// <summary>
        /// The rendered height of the content in this control
        /// </summary>
        [Browsable(false)]
        private int ContentHeight {
            get {
                // Measures lazily at an unbounded size when the cache is stale and a document
                // exists. With no document it returns whatever is cached, which may be -1.
                if (this.contentWidth == -1 && this.textBlock != null) {
                    // The layout is cleared before measuring so the unbounded pass builds fresh
                    // lines, and cleared again afterwards so the next paint does not start from
                    // these unbounded lines.
                    if (this.lineBoxes != null)
                        this.lineBoxes.Clear();

                    System.Drawing.Graphics graphics = this.CreateGraphics();

                    try {
                        // A width of int.MaxValue tells LayoutAndDraw there is no wrapping limit.
                        // With AutoSize on, it also lets LayoutAndDraw cache the size itself and
                        // lay each paragraph out on a single line.
                        System.Drawing.Rectangle rectangle = new System.Drawing.Rectangle(0, 0, int.MaxValue, int.MaxValue);
                        System.Drawing.Size size = this.LayoutAndDraw(graphics, rectangle, false);

                        // Both fields are filled from one pass. The size has already had the
                        // AutoSize border and the MinimumSize/MaximumSize clamps applied inside
                        // LayoutAndDraw.
                        this.contentWidth = size.Width;
                        this.contentHeight = size.Height;

                        this.lineBoxes.Clear();
                    }
                    finally {
                        graphics.Dispose();
                    }
                }

                return this.contentHeight;
            }
        }
        
        
        /// <summary>
        /// The rendered width of the content in this control
        /// </summary>
        [Browsable(false)]
        private int ContentWidth {
            get {
                // Same lazy measurement as ContentHeight; whichever of the two is read first does
                // the measuring for both.
                if (this.contentWidth == -1 && this.textBlock != null) {
                    if (this.lineBoxes != null)
                        this.lineBoxes.Clear();

                    System.Drawing.Graphics graphics = this.CreateGraphics();

                    try {
                        System.Drawing.Rectangle rectangle = new System.Drawing.Rectangle(0, 0, int.MaxValue, int.MaxValue);

                        new System.Windows.Forms.PaintEventArgs(graphics, rectangle);

                        System.Drawing.Size size = this.LayoutAndDraw(graphics, rectangle, false);
                        this.contentWidth = size.Width;
                        this.contentHeight = size.Height;

                        this.lineBoxes.Clear();
                    }
                    finally {
                        graphics.Dispose();
                    }
                }

                return this.contentWidth;
            }
        }
        
        
        /// <summary>
        /// System.Drawing.Text.PrivateFontCollection used by all html labels.
        /// </summary>
        public static System.Drawing.Text.PrivateFontCollection GetFontCollection() {
            // The collection lives on StyledLabel as a static, so every label shares the same
            // private fonts.
            return StyledLabel.PrivateFonts;
        }
        
        /// <summary>
        /// Reparses the content when the font changes.
        /// </summary>
        public override System.Drawing.Font Font {
            get { return base.Font; }
            set {
                // Reparses even when the same font is assigned; a real change also arrives through
                // OnFontChanged, which reparses as well.
                base.Font = value;
                this.Reparse();
            }
        }

        /// <summary>
        /// Indicates whether hyperlinks should default to being underlined
        /// </summary>
        [Description("Controls the default underlined state of hyperlinks.")]
        [Category("Hyperlinks")]
        [DefaultValue(true)]
        public bool UnderlineHyperlinks {
            get { return this.underlineHyperlinks; }
            set {
                if (this.underlineHyperlinks != value)
                {
                    this.underlineHyperlinks = value;
                    this.Reparse();
                }
            }
        }

        /// <summary>
        /// Returns the current setting for the color of hyperlinks.
        /// </summary>
        [Description("Controls the default color of hyperlinks.")]
        [Category("Hyperlinks")]
        [DefaultValue(typeof(System.Drawing.Color), "Blue")]
        public System.Drawing.Color HyperlinkColor {
            get { return this.hyperlinkColor; }
            set {
                // Color.Empty is mapped to Blue, so the stored colour is never Empty. For example,
                // assigning Empty while the colour is already Blue changes nothing and skips the
                // reparse.
                if (value == System.Drawing.Color.Empty)
                    value = System.Drawing.Color.Blue;

                if (this.hyperlinkColor != value) {
                    this.hyperlinkColor = value;
                    this.Reparse();
                }
            }
        }

        /// <summary>
        /// Controls whether text should be wrapped at the end of windows or broken in the middle of a word
        /// </summary>
        [Description("Controls where wrapping occurs.  When true, wrapping occurs between words.  When false, words can be split in two")]
        [Category("Word Wrap")]
        [DefaultValue(true)]
        public bool WrapWords {
            get { return this.wrapWords; }
            set {
                if (this.wrapWords != value)
                {
                    this.wrapWords = value;

                    // Word wrapping only affects how LayoutAndDraw flows the nodes (it decides
                    // whether words may be split by characters), so clearing the lines is enough
                    // and no reparse is needed. Nothing happens if no layout exists yet.
                    if (this.lineBoxes != null) {
                        this.lineBoxes.Clear();
                        this.Invalidate();
                    }
                }
            }
        }


        /// <summary>
        /// Controls whether or not we should attempt to append an elipsis character to words that are wrapped at the edge of the control
        /// </summary>
        [DefaultValue(false)]
        [Description("Controls whether an ellipsis character (…) is appended to truncated text.  WrapWordsOnly must be true for this to function.")]
        [Category("Word Wrap")]
        public bool TruncateWithEllipsis {
            get { return this.truncateWithEllipsis; }
            set {
                if (this.truncateWithEllipsis != value)
                {
                    this.truncateWithEllipsis = value;

                    // The setting steers CropToHeight and the ellipsis branches of the flow, so
                    // the lines are rebuilt on the next paint. The repaint is requested even when
                    // no layout exists.
                    if (this.lineBoxes != null)
                        this.lineBoxes.Clear();

                    this.Invalidate();
                }
            }
        }

        /// <summary>
        /// The characters that we should examine for word wrapping, in addition to the space character
        /// </summary>
        [DefaultValue(" ,:")]
        [Description("Characters within strings where word wrapping can occur.")]
        [Category("Word Wrap")]
        public string WrapCharacters {
            get { return this.wrapCharacters; }
            set {
                // The characters are handed to HtmlTextBlock as a char array in LoadDocument, so
                // any change needs a reparse. There is no equality check, so assigning the same
                // value reparses as well.
                this.wrapCharacters = value;
                this.Reparse();
            }
        }

        /// <summary>
        /// Gets/sets the Gaussian blur settings.
        /// </summary>
        [Description("Gaussian blur settings. When enabled, a blurred version of the text is rendered behind the regular text, allowing glow and shadow effects.")]
        [Category("Appearance")]
        public BorderSettings GaussianBlur {
            get { return this.gaussianBlur; }
            set {
                // Reparse cancels any queued blur work and QueueBlurRendering queues it again with
                // the new settings. Assigning the same object still triggers the reparse.
                this.gaussianBlur = value;
                this.Reparse();
            }
        }

        /// <summary>
        /// GaussianBlur under the names the screens' designer code sets it by.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public BorderSettings aqlg {
            // Forwards to GaussianBlur, so it reparses too. It is hidden from the grid and from
            // designer serialization, so the value is written only under GaussianBlur.
            get { return this.GaussianBlur; }
            set { this.GaussianBlur = value; }
        }

        /// <summary>
        /// Another forwarder to GaussianBlur, with the same hidden, non-serialized behaviour.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public BorderSettings Border {
            get { return this.GaussianBlur; }
            set { this.GaussianBlur = value; }
        }

        /// <summary>
        /// A third forwarder to GaussianBlur, hidden and not serialized.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public BorderSettings BorderGlow {
            get { return this.GaussianBlur; }
            set { this.GaussianBlur = value; }
        }

        /// <summary>
        /// Overridden from base class to simply invalidate the control
        /// so it will be redrawn.
        /// </summary>
        public override System.Drawing.Color ForeColor {
            get { return base.ForeColor; }
            set {
                // Layout does not depend on colour, so a repaint is enough; DrawNode reads
                // ForeColor for nodes without a colour of their own.
                base.ForeColor = value;
                this.Invalidate();
            }
        }

        /// <summary>
        /// RightToLeft.  Always left to right; hidden from the designer.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override RightToLeft RightToLeft {
            // Always reports left-to-right and ignores assignments, so the layout code never has
            // to handle right-to-left text.
            get { return RightToLeft.No; }
            set { }
        }

        /// <summary>
        /// determines if the control will be resized according to its content
        /// </summary>
        [Description("Enables automatic resizing based upon HTML content")]
        [Browsable(true)]
        [Localizable(true)]
        [Category("Layout")]
        [DefaultValue(true)]
        [RefreshProperties(RefreshProperties.All)]
        [EditorBrowsable(EditorBrowsableState.Always)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public override bool AutoSize {
            get { return base.AutoSize; }
            // Subtracting a flag clears its bit only because each branch first checks that the bit
            // is set. For example, Top|Left|Right (1|4|8 = 13) minus Right (8) leaves 5, which is
            // Top|Left.
            set {
                //
                // We need to turn off the right and left anchoring if width is set
                // to be auto-sized, since we can't honor it.  same for dock
                //
                if (value) {
                    // Turn off Left-Right Anchor, since we can't have that ...
                    if ((this.Anchor & AnchorStyles.Left) != 0 && (this.Anchor & AnchorStyles.Right) != 0) 
                        this.Anchor = (AnchorStyles)(this.Anchor - AnchorStyles.Right);

                    // Turn off Top-Bottom Anchor, since we can't have that ...
                    if ((this.Anchor & AnchorStyles.Top) != 0 && (this.Anchor & AnchorStyles.Bottom) != 0) 
                        this.Anchor = (AnchorStyles)(this.Anchor - AnchorStyles.Bottom);

                    // Turn off Docking
                    if (this.Dock != System.Windows.Forms.DockStyle.None) 
                        this.Dock = System.Windows.Forms.DockStyle.None;                    
                } 
                
                // Setting base.AutoSize first means that ResetMeasurements and the later
                // Parent.PerformLayout see the new mode when SetBoundsCore runs.
                base.AutoSize = value;

                // The autoSize flag is baked into LineBoxes when it is constructed, so the old
                // lines cannot be reused after the mode changes.
                if (this.lineBoxes != null)
                        this.lineBoxes.Clear();

                this.ResetMeasurements();
                this.Invalidate();                
            }
        }

        /// <summary>
        /// determines if the control's height follows its content when the width changes
        /// </summary>
        [DefaultValue(false)]
        [Category("Layout")]
        [Description("Enables automatic adjustment of the control's height when the width changes. AutoSize must be disabled for this to function.")]
        public bool AutoHeight {
            get { return this.autoHeight; }
            set {
                //
                // We need to turn off the top-bottom anchoring if height is
                // to be auto-sized, since we can't honor it.  same for dock
                //
                if (value) {
                    // Turn off Top-Bottom Anchor, since we can't have that ...
                    if ((this.Anchor & AnchorStyles.Top) != 0 && (this.Anchor & AnchorStyles.Bottom) != 0) 
                        this.Anchor = (AnchorStyles)(this.Anchor - AnchorStyles.Bottom);

                    //Turn off Docking
                    if ((this.Dock == DockStyle.Fill) || (this.Dock == DockStyle.Left) || (this.Dock == DockStyle.Right)) 
                        this.Dock = DockStyle.None;
                } 

                // Only the field and a repaint change here; OnPaint applies the height adjustment
                // only when AutoSize is off and the control is not layout-managed. The anchor and
                // dock adjustments above run even when the value does not change.
                if (this.autoHeight != value) {
                    this.autoHeight = value;
                    this.Invalidate();                
                }
            }
        }

        /// <summary>
        /// <c>Dock</c> property.  Docking turns off the automatic sizing it conflicts with.
        /// </summary>
        [Description("Defines which borders of the control are bound to the container")]
        [DefaultValue(DockStyle.None)]
        [Category("Layout")]
        public override DockStyle Dock {
            get { return base.Dock; }
            // AutoSize is switched off through its property so that its layout reset runs. Docking
            // would otherwise fight the content-driven size.
            set {
                // AutoSize turns off when we dock
                if ((this.AutoSize) && (value != DockStyle.None))
                    AutoSize = false;

                // Fill, Left and Right docking let the container set the height, which conflicts
                // with AutoHeight; Top and Bottom only stretch the width, so AutoHeight stays on.
                // The field is written directly, so no repaint is requested here.
                if ((this.autoHeight) && ((value == DockStyle.Fill) || (value == DockStyle.Left) || (value == DockStyle.Right)))
                    this.autoHeight = false;

                if (base.Dock != value)
                    base.Dock = value;
            }
        }

        /// <summary>
        /// For the <c>Anchor</c> property: We need to turn off
        /// the resizing anchor option, if left-right  
        /// anchoring is on.
        /// </summary>
        [Category("Layout")]
        public override AnchorStyles Anchor {
            get { return base.Anchor; }
            set {
                // This is the reverse of the AutoSize setter: when the new anchor stretches either
                // axis, AutoSize is dropped and the anchor is kept. For example, setting
                // Top|Bottom with AutoSize on leaves the anchor and turns AutoSize off.
                if (this.AutoSize) {
                    if ((value & AnchorStyles.Left) != 0 && (value & AnchorStyles.Right) != 0) {
                        this.AutoSize = false;
                    } else if ((value & AnchorStyles.Top) != 0 && (value & AnchorStyles.Bottom) != 0) {
                        this.AutoSize = false;
                    }
                }
                
                // AutoHeight only conflicts with vertical stretching, so left-right anchoring
                // keeps it on.
                if ((this.autoHeight) && (value & AnchorStyles.Top) != 0 && (value & AnchorStyles.Bottom) != 0) 
                    this.autoHeight = false;

                base.Anchor = value;
            }
        }

        /// <summary>
        /// Returns whether the control will render super/subscripts
        /// </summary>
        [Category("Super/Sub-script")]
        [DefaultValue(false)]
        public bool UseSuperSubScript {
            get { return this.useSuperSubScript; }
            set {
                // Super/subscript handling is decided while the nodes are built, so the document
                // is reparsed.
                if (this.useSuperSubScript != value) {
                    this.useSuperSubScript = value;
                    this.Reparse();
                }
            }
        }

        /// <summary>
        /// Returns the current setting for size (relative to the current font size) of super/subscripts
        /// </summary>
        [DefaultValue(0.7f)]
        [Category("Super/Sub-script")]
        public float SuperSubScriptScale {
            get { return this.superSubScriptScale; }
            set {
                // The value is a factor of the current font size (0.7 makes scripts 70 % of the
                // base size). It uses exact float equality, so any different value triggers a
                // reparse.
                if (this.superSubScriptScale != value) {
                    this.superSubScriptScale = value;
                    this.Reparse();
                }
            }
        }

        /// <summary>
        /// Default horizontal justification of the text.
        /// </summary>
        [Category("Appearance")]
        [DefaultValue(LabelSizing.Left)]
        public LabelSizing TextJustification {
            get { return this.textJustification; }
            set {
                // The value is the default justification passed to HtmlTextBlock in LoadDocument.
                // LayoutAndDraw then aligns each line by its first node's justification. There is
                // no change check.
                this.textJustification = value;
                this.Reparse();
            }
        }
        /// <summary>
        /// Vertical alignment of the text within the control.
        /// </summary>
        [DefaultValue(LabelAlignment.Top)]
        [Category("Appearance")]
        public LabelAlignment VerticalAlignment {
            get { return this.verticalAlignment; }
            set {
                // The value is read only in LayoutAndDraw's vertical pass, which applies it only
                // when AutoSize is off and the height is bounded.
                this.verticalAlignment = value;
                this.Reparse();
            }
        }

        /// <summary>
        /// TextJustification and VerticalAlignment under the names the screens set them by.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public LabelSizing aqjw {
            // Forwards to TextJustification, so it reparses too; it is hidden from the grid and
            // from designer serialization.
            get { return this.TextJustification; }
            set { this.TextJustification = value; }
        }

        /// <summary>
        /// Forwards to VerticalAlignment, hidden and not serialized in the same way.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public LabelAlignment aqjx {
            get { return this.VerticalAlignment; }
            set { this.VerticalAlignment = value; }
        }

        /// <summary>
        /// the distance between tab stops
        /// </summary>
        [Description("Distance between tab stops in Point units (a Point is 1/72 of an Inch)")]
        [DefaultValue(36.0f)]
        public float TabStopDistance {
            get { return this.tabStopDistance; }
            // The distance is in points and is converted when LineBoxes is built, as value / 72 ×
            // DpiX; the default 36 at 96 DPI gives 48 pixels. The setter neither clears the layout
            // nor repaints, so a new value applies from the next rebuild.
            set {this.tabStopDistance = value; }
        }

        public System.Collections.ArrayList GetLinks() {
            // Returns the list that the last Reparse took from the parsed block's parseErrors
            // field, or null before any parse.
            return this.parseErrors;
        }

        /// <summary>
        /// Controls the rendering mode used by the GDI+ rendering engine
        /// </summary>
        [Category("Appearance")]
        [DefaultValue(System.Drawing.Text.TextRenderingHint.SystemDefault)]
        public System.Drawing.Text.TextRenderingHint TextRendering {
            get { return this.textRenderingHint; }
            set { 
                // LayoutAndDraw assigns this hint to the graphics on every call, and
                // QueueBlurRendering copies it to the blur nodes, which is why a change reparses.
                if (textRenderingHint != value) {
                    textRenderingHint = value;
                    Reparse();
                }
            }
        }
        
        /// <summary>
        /// Gets/set borders around usable client space
        /// </summary>
        [Category("Layout")]
        public System.Windows.Forms.Padding ContentPadding {
            get { return base.Padding; }
            set { 
                // This is the base Padding under another name; LayoutAndDraw shrinks its bounds by
                // it and OnPaint clips to it, so both the lines and the cached size become
                // invalid.
                base.Padding = value;

                if (this.lineBoxes != null)
                    this.lineBoxes.Clear();

                this.ResetMeasurements();            
            }
        }
        
        /// <summary>
        /// Sets up three pixels of space on left and right sides
        /// </summary>
        protected override System.Windows.Forms.Padding DefaultMargin {
            // Three pixels on the left and right and none on the top and bottom.
            get { return new System.Windows.Forms.Padding(3, 0, 3, 0); }
        }
        
        /// <summary>
        /// Subscribes to the AutoSizeChanged event.
        /// </summary>
        public void AddAutoSizeChangedHandler(System.EventHandler handler) {
            this.AutoSizeChanged += handler;            
        }
        
        /// <summary>
        /// Unsubscribes from the AutoSizeChanged event.
        /// </summary>
        public void RemoveAutoSizeChangedHandler(System.EventHandler handler) {
            this.AutoSizeChanged -= handler;
        }

        /// <summary>
        /// Synchronized instance methods lock on the control, so concurrent add and remove calls on
        /// the delegate field are serialized.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public void AddLinkClickedHandler(ChangeHandler handler) {
            this.linkClicked += handler;
        }

        /// <summary>
        /// AddLinkClickedHandler under the name the screens call.
        /// </summary>
        public void AddLinkClicked(ChangeHandler handler) {
            // Same as AddLinkClickedHandler, offered under a second name.
            this.AddLinkClickedHandler(handler);
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public void RemoveLinkClickedHandler(ChangeHandler handler) {
            this.linkClicked -= handler;
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public void AddResourceRequestHandler(ResourceRequestHandler handler) {
            this.resourceRequest += handler;
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public void RemoveResourceRequestHandler(ResourceRequestHandler handler) {
            this.resourceRequest -= handler;
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public void AddLinkMouseEnterHandler(LinkMouseHandler handler) {
            this.linkMouseEnter += handler;
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public void RemoveLinkMouseEnterHandler(LinkMouseHandler handler) {
            this.linkMouseEnter -= handler;
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public void AddLinkMouseLeaveHandler(LinkMouseHandler handler) {
            this.linkMouseLeave += handler;
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public void RemoveLinkMouseLeaveHandler(LinkMouseHandler handler) {
            this.linkMouseLeave -= handler;
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public void AddLinkMouseMoveHandler(LinkMouseHandler handler) {
            this.linkMouseMove += handler;
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public void RemoveLinkMouseMoveHandler(LinkMouseHandler handler) {
            this.linkMouseMove -= handler;
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public void AddLinkMouseHoverHandler(LinkMouseHandler handler) {
            this.linkMouseHover += handler;
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public void RemoveLinkMouseHoverHandler(LinkMouseHandler handler) {
            this.linkMouseHover -= handler;
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public void AddTooltipRequestHandler(TooltipRequestHandler handler) {
            this.tooltipRequest += handler;
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public void RemoveTooltipRequestHandler(TooltipRequestHandler handler) {
            this.tooltipRequest -= handler;
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public void AddTooltipClosedHandler(System.EventHandler handler) {
            this.tooltipClosed += handler;
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public void RemoveTooltipClosedHandler(System.EventHandler handler) {
            this.tooltipClosed -= handler;
        }

        public HtmlLabel() {
            // -1 marks the cached size as stale, so the first ContentWidth or ContentHeight read
            // measures.
            this.contentHeight = -1;
            this.contentWidth = -1;
            this.wrapCharacters = App2.ResourceStrings.DefaultWrapCharacters();
            this.horizontalInset = 2;
            // The text is stored in the field, not through the Text property, so the constructor
            // never parses. textBlock stays null until Text is set, EndInit finds non-empty text,
            // or the font changes.
            this.text = App2.ResourceStrings.DefaultText();
            this.useGdiPlus = true;
            this.underlineHyperlinks = true;
            this.hyperlinkColor = System.Drawing.Color.Blue;
            this.wrapWords = true;
            this.gaussianBlur = new BorderSettings(false, System.Drawing.Color.Yellow, 3, 0, 0);
            this.superSubScriptScale = 0.7f;
            this.tabStopDistance = 36.0f;
            this.toolTip = new ToolTip();
            this.lastMousePosition = new Point(0, 0);

            // ResizeRedraw repaints on every resize, which the re-flow in OnResize relies on.
            this.SetStyle(ControlStyles.ResizeRedraw, true);
            // AllPaintingInWmPaint and DoubleBuffer render off-screen and skip the separate
            // background erase, reducing flicker.
            this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            this.SetStyle(ControlStyles.DoubleBuffer, true);
            // FixedHeight is turned off so AutoSize and AutoHeight can change the height;
            // Selectable is turned off so the label does not take focus.
            this.SetStyle(ControlStyles.FixedHeight | ControlStyles.Selectable, false);
            // UserPaint routes all drawing through OnPaint; SupportsTransparentBackColor allows a
            // transparent BackColor.
            this.SetStyle(ControlStyles.UserPaint | ControlStyles.SupportsTransparentBackColor, true);

            this.TabStop = false;
            // Runs the AutoSize setter, which adjusts Anchor and Dock, resets measurements and
            // invalidates. With no layout yet it clears nothing.
            this.AutoSize = true;    
        
            if (sharedRandom == null)
                sharedRandom = new System.Random((int)System.DateTime.Now.Ticks);

            // AutomaticDelay is set first because assigning it recomputes the other delays.
            // InitialDelay and ReshowDelay then override the derived values, while AutoPopDelay
            // keeps the derived ten times 1000 ms.
            this.toolTip.AutomaticDelay = 1000;
            this.toolTip.InitialDelay = 200;
            this.toolTip.ReshowDelay = 100;
        }
        
        /// <summary>
        /// returns the size of the formatted area
        /// </summary>
        /// <param name="target"></param>
        /// <param name="location"></param>
        public System.Drawing.Size MeasureContentAtPoint(System.Drawing.Graphics target, System.Drawing.Point location)
        {
            // Keeps the given origin with unbounded width and height. Because MeasureContentInRect
            // passes draw=true, the content is also drawn onto target at that point.
            System.Drawing.Size size = this.MeasureContentInRect(target, new System.Drawing.Rectangle(location.X, location.Y, int.MaxValue, int.MaxValue));

            return size;
        }

        /// <summary>
        /// returns the size of the formatted area
        /// </summary>
        /// <param name="target"></param>
        /// <param name="bounds"></param>
        public System.Drawing.Size MeasureContentInRect(System.Drawing.Graphics target, System.Drawing.Rectangle bounds)
        {
            // Lays out and draws into target, clipped to bounds, and restores the graphics state
            // it changed: the clip, the page unit, and the text rendering hint.
            if (target == null)
                throw new System.ArgumentNullException(App2.ResourceStrings.GraphicsArgumentName());
                
            bool flag = false;
            bool flag2 = false;

            System.Drawing.Text.TextRenderingHint textRenderingHint = System.Drawing.Text.TextRenderingHint.SystemDefault;
            System.Drawing.GraphicsUnit graphicsUnit = System.Drawing.GraphicsUnit.Pixel;

            // LayoutAndDraw always overwrites TextRenderingHint with the control's hint, so the
            // caller's hint is remembered and put back afterwards when it differed.
            if (target.TextRenderingHint != this.textRenderingHint) {
                flag = true; 
                textRenderingHint = target.TextRenderingHint;
            }

            // Layout works in pixels, so any other page unit is switched to Pixel for the call and
            // restored afterwards.
            if (target.PageUnit != System.Drawing.GraphicsUnit.Pixel) {
                flag2 = true; 
                graphicsUnit = target.PageUnit;
                target.PageUnit = System.Drawing.GraphicsUnit.Pixel;
            }

            // The current clip is kept as its bounding rectangle and intersected with bounds;
            // afterwards that rectangle is put back with Replace.
            System.Drawing.RectangleF clipBounds = target.ClipBounds;
            target.SetClip(bounds, System.Drawing.Drawing2D.CombineMode.Intersect);

            // The existing layout is not cleared here, so lines are reused when the inner width
            // and DPI match the last rebuild.
            System.Drawing.Size size = this.LayoutAndDraw(target, bounds, true);

            target.SetClip(clipBounds, System.Drawing.Drawing2D.CombineMode.Replace);

            if (flag)
                target.TextRenderingHint = textRenderingHint;

            if (flag2)
                target.PageUnit = graphicsUnit;

            return size;
        }


        /// <summary>
        /// Main painting method for this class
        /// </summary>
        /// <param name="e"></param>
        protected override void OnPaint(System.Windows.Forms.PaintEventArgs e)
        {
            System.Drawing.Rectangle rectangle;
            // AutoSize without a managing layout engine lays out unbounded so the content finds
            // its natural size. Layout-managed AutoSize and fixed-size mode both wrap to the
            // client rectangle.
            if (this.AutoSize) {
                if (this.layoutManaged) {
                    rectangle = new System.Drawing.Rectangle(0, 0, this.ClientRectangle.Width, this.ClientRectangle.Height);

                } else {
                    rectangle = new System.Drawing.Rectangle(0, 0, int.MaxValue, int.MaxValue);
                }
            }
            else {
                rectangle = new System.Drawing.Rectangle(0, 0, this.ClientRectangle.Width, this.ClientRectangle.Height);
            }

            // keep the drawing inside the content padding
            System.Windows.Forms.Padding contentPadding = this.ContentPadding;

            // Example: Padding(4,2,4,2) on a 200×50 client area clips to (4,2,192,46).
            // LayoutAndDraw separately moves its own origin by the same padding.
            if (contentPadding.Horizontal != 0 || contentPadding.Vertical != 0) {
                System.Drawing.Rectangle clipRectangle = new System.Drawing.Rectangle(contentPadding.Left, contentPadding.Top,
                    rectangle.Width - contentPadding.Horizontal, rectangle.Height - contentPadding.Vertical);

                e.Graphics.SetClip(clipRectangle, System.Drawing.Drawing2D.CombineMode.Intersect);
            }

            // Drawing and sizing come from one pass; the returned size includes padding, the inset
            // and, under AutoSize, the border and the min/max clamps.
            System.Drawing.Size size2 = this.LayoutAndDraw(e.Graphics, rectangle, true);

            // A size mismatch under AutoSize is resolved in one of three ways: report it to a
            // managing parent, record it as a designer change, or at run time assign Size. That
            // assignment passes through SetBoundsCore, which substitutes ContentWidth and
            // ContentHeight when they are positive.
            if (this.AutoSize && this.Size != size2) {
                if (this.layoutManaged) {
                    // This is a legitimate expansion, not one to be confused with the AutoSize
                    // mechanism below.
                    if (this.Parent != null && this.lastLayoutSize != this.Size) {
                        this.lastLayoutSize = this.Size;
                        this.Parent.PerformLayout();
                    }
                }
                else if (this.DesignMode) {
                    // In the designer the new Size is set through its property descriptor inside a
                    // designer transaction, with changing and changed notifications, so the
                    // designer records it as a component change.
                    IDesignerHost dh = this.GetService(typeof(IDesignerHost)) as IDesignerHost;

                    if (dh == null)
                        return;

                    // The property is looked up by the name that
                    // ResourceStrings.SizePropertyName() returns; if it is not found, no resize
                    // happens.
                    PropertyDescriptor pd = TypeDescriptor.GetProperties(typeof(HtmlLabel))[App2.ResourceStrings.SizePropertyName()];

                    if (pd == null)
                        return;

                    DesignerTransaction trans = null;
                    try {
                        IComponentChangeService cs;
                        try {
                            trans = dh.CreateTransaction(App2.ResourceStrings.ResizeTransactionDescription());
                            cs = (IComponentChangeService)this.GetService(typeof(IComponentChangeService));
                            if (cs != null)
                                cs.OnComponentChanging(this, pd);
                        }
                        catch (CheckoutException ce) {
                            // If the designer reports that checking out the file was cancelled,
                            // the transaction is cancelled; any failure while starting the change
                            // skips the resize.
                            if (ce == CheckoutException.Canceled)
                            {
                                trans.Cancel(); 
                            }
                            return;
                        }
                        catch {
                            return;
                        }

                        System.Drawing.Size oldSize = this.Size;
                        pd.SetValue(this, size2);
                        if (cs != null)
                            cs.OnComponentChanged(this, pd, oldSize, size2);
                    }
                    finally {
                        // The transaction is committed in finally so the designer closes it
                        // whichever path is taken after it opens.
                        trans.Commit();
                    }
                } else {
                    // Perform a forced expansion at runtime to enable everything to work
                    this.Size = size2;
                }
            }
            // Adjust height
            else if (!this.AutoSize && !this.layoutManaged && this.autoHeight && (size2.Height > 0)) {
                // Under AutoHeight, the measured content height plus the border thickness becomes
                // the control height: 2 pixels for FixedSingle and 4 for Fixed3D. For example,
                // content 40 high with Fixed3D gives a height of 44.
                int returnFlyoutHeight = 0;

                if (this.borderStyle != BorderStyle.None)
                    returnFlyoutHeight = ((this.borderStyle == BorderStyle.FixedSingle) ? 2 : 4);

                int returnFormToolStripPanel = size2.Height + returnFlyoutHeight;

                // Assigning only on a real change stops the loop of resize, ResizeRedraw and
                // repaint from repeating when the height is already right.
                if (this.Height != returnFormToolStripPanel)
                    this.Height = size2.Height + returnFlyoutHeight;
            }
        }


        /// <summary>
        /// Performs drawing based on the contents of the HTML and current settings.
        /// </summary>
        /// <param name="graphics"></param>
        /// <param name="bounds"></param>
        /// <param name="draw"></param>
        private System.Drawing.Size LayoutAndDraw(System.Drawing.Graphics graphics, System.Drawing.Rectangle bounds, bool draw)
        {
            // num and num2 are the running x and y used for positioning and drawing, num3 is the
            // top of the next line during alignment, and num4 and num5 are the laid-out content
            // width and height.
            float num = 0f;
            float num2 = 0f;
            float num3 = 0f;
            float num4 = 0f;
            float num5 = 0f;

            // "autoSize" here means AutoSize combined with an unbounded width. Only then does the
            // flow place a whole paragraph on one line and drop a trailing space, and only then
            // can the result be cached as the content size.
            bool autoSize = this.AutoSize && bounds.Width == int.MaxValue;

            // The hint is assigned before the empty-document return, so even an empty control
            // leaves the graphics with the control's hint.
            graphics.TextRenderingHint = this.textRenderingHint;
            if (this.textBlock == null)
                return new System.Drawing.Size(0, 0);

            // The unbounded flags must be taken before the padding is subtracted, because
            // afterwards the width no longer equals int.MaxValue.
            bool unboundedWidth = bounds.Width == int.MaxValue;
            bool unboundedHeight = bounds.Height == int.MaxValue;

            // Example: Padding(5,0,5,0), inset 2 and bounds (0,0,200,100) give X = 7 and width 200
            // − 10 − 4 = 186; the height loses only the vertical padding.
            bounds.X += this.Padding.Left + this.horizontalInset;
            bounds.Y += this.Padding.Top;
            bounds.Width -= this.Padding.Horizontal + 2 * this.horizontalInset;
            bounds.Height -= this.Padding.Vertical;

            // The flow is rebuilt when there is no layout, the layout is empty, the inner width
            // differs, or DpiY changed. Otherwise this whole block is skipped and the existing
            // lines are only positioned and drawn.
            if (this.lineBoxes == null || this.lineBoxes.Count == 0 || this.lineBoxes.GetLayoutWidth() != bounds.Width || graphics.DpiY != this.lastDpiY)
            {
                // A DPI change forces every node to re-cache its font metrics in the flow loop
                // below.
                bool zoomChanged = this.lastDpiY != graphics.DpiY;
                this.lastDpiY = graphics.DpiY;
                // The tab distance converts points to device pixels: 36 pt / 72 × 96 DPI = 48 px.
                this.lineBoxes = new LineBoxes(bounds.Width, this.TabStopDistance / 72.0f * graphics.DpiX, autoSize, this.useGdiPlus, this);

                // We need valid font information in the nodes ...
                if (this.textBlock != null) {
                    // Underline and strikeout are removed from the style because they are compared
                    // separately; for example, Bold|Underline becomes Bold.
                    System.Drawing.FontStyle fontStyle = this.Font.Style;

                    if (this.Font.Underline) fontStyle ^= System.Drawing.FontStyle.Underline;
                    if (this.Font.Strikeout) fontStyle ^= System.Drawing.FontStyle.Strikeout;

                    // If the parsed block was built for a different font size, name, style,
                    // underline or strikeout, the document is reparsed and an empty size is
                    // returned. Reparse invalidates, so the next paint lays out with the rebuilt
                    // nodes.
                    if (this.textBlock.GetSize() != this.Font.SizeInPoints
                        || this.textBlock.FontName() != this.Font.Name
                        || this.textBlock.FontStyle() != fontStyle
                        || this.textBlock.Underline() != this.Font.Underline
                        || this.textBlock.Strikeout() != this.Font.Strikeout) {
                        Reparse();
                        return new Size();
                    }

                    // Pre-measures the width of every node with real text that is not a line or
                    // paragraph break marker and whose GetVisible() returns false, so the fit
                    // tests below have widths to compare.
                    for (int i = 0; i < this.textBlock.Nodes().Count; i++) {
                        StyledLabel fontNode = (StyledLabel)this.textBlock.Nodes()[i];

                        if (fontNode.GetText() != null && fontNode.GetText().Length != 0
                            && fontNode.GetText() != App2.ResourceStrings.LineBreakMarker() && fontNode.GetText() != App2.ResourceStrings.ParagraphBreakMarker() && !fontNode.GetVisible()) {
                            fontNode.SetOffset(fontNode.MeasureTextWidth(graphics, this.useGdiPlus));
                        }
                    }
                }

                // The flow always starts with one empty line.
                HtmlLine recordSection = this.lineBoxes.AddLine(graphics);

                // breakOut becomes true once CropToHeight has truncated the layout; after that no
                // further nodes are placed.
                bool breakOut = false;

                for (int childIndex = 0; childIndex < this.textBlock.Nodes().Count; childIndex++) {

                    if (breakOut)
                        break;

                    // When checkLink is still true after the wrapping logic, the node is appended
                    // to the current line at the end of the iteration. Branches that place the
                    // node themselves, or drop it, clear the flag.
                    bool checkLink = true;

                    StyledLabel currentNode = (StyledLabel)this.textBlock.Nodes()[childIndex];

                    // A BaselineOffset of 0 is taken to mean the metrics were never cached.
                    if (zoomChanged || currentNode.GetFontMetrics().BaselineOffset == 0)
                        currentNode.CacheFontMetrics(graphics, this.useGdiPlus);

                    // Content nodes are those with non-empty text, those where GetVisible() is
                    // true, and image nodes; line and paragraph break markers go to the else-if
                    // branch below instead.
                    if ((currentNode.GetText() != null && currentNode.GetText().Length != 0 || (currentNode.GetVisible() || currentNode.GetImagePaint() != null))
                        && currentNode.GetText() != App2.ResourceStrings.LineBreakMarker() && currentNode.GetText() != App2.ResourceStrings.ParagraphBreakMarker()) {
                        // In an unbounded AutoSize measure nothing wraps. Only a final node whose
                        // text equals SpaceText() is left out, so it does not widen the measured
                        // size.
                        if (autoSize) {
                                if (childIndex == this.textBlock.Nodes().Count - 1 && currentNode.GetText() == App2.ResourceStrings.SpaceText())
                                    checkLink = false;

                        } else {
                            // an image aligned left or center may follow other content on the line
                            if (recordSection.UsedWidth > 0.0f 
                                && currentNode.GetImagePaint() != null
                                && (currentNode.GetImagePaint().Alignment() == ShapeKind.Left 
                                    || currentNode.GetImagePaint().Alignment() == ShapeKind.Center)) {
                                // Such images are appended to the current line without any fit
                                // test.
                                checkLink = true;

                            } else {
                                // Splitting inside a word is allowed only when WrapWords is off
                                // and the node's IsEnabled() is false.
                                bool canSplit = this.wrapWords == false && currentNode.IsEnabled() == false;

                                // the text cannot be wrapped at word boundaries, so split it ...
                                while (canSplit && !breakOut && currentNode.GetImagePaint() == null 
                                    && currentNode.GetText().Length >= 2 
                                    && !((recordSection.UsedWidth + currentNode.MeasureImageOffset(graphics)) <= recordSection.AvailableWidth)) {
                                    // Example: 50 px free and "abcdefgh" at 10 px per character
                                    // gives index 5, so "abcde" stays on this line and "fgh"
                                    // starts the next. The loop repeats on "fgh" while it still
                                    // does not fit.
                                    int index = this.FitCharacterCount(graphics, currentNode, recordSection.AvailableWidth - recordSection.UsedWidth);

                                    if (index >= 0) {
                                        // Both halves copy the original's style; the padding is
                                        // assigned explicitly, and each half gets its text and
                                        // measured width.
                                        StyledLabel lhsNode = new StyledLabel(currentNode);
                                        StyledLabel rhsNode = new StyledLabel(currentNode);

                                        lhsNode.SetPadding(currentNode.GetPadding());
                                        rhsNode.SetPadding(currentNode.GetPadding());

                                        lhsNode.SetText(currentNode.GetText().Substring(0, index));
                                        rhsNode.SetText(currentNode.GetText().Substring(index));

                                        lhsNode.SetOffset(lhsNode.MeasureTextWidth(graphics, this.useGdiPlus));
                                        rhsNode.SetOffset(rhsNode.MeasureTextWidth(graphics, this.useGdiPlus));
                                        
                                        // see if we have to render blur ...
                                        if (currentNode.GetBlurNode() != null && currentNode.GetBlurNode().Enabled) {
                                            lhsNode.CacheFontMetrics(graphics, this.useGdiPlus);
                                            rhsNode.CacheFontMetrics(graphics, this.useGdiPlus);

                                            lhsNode.GetBlurNode().RenderGate = new System.Threading.ManualResetEvent(false);                    
                                            lhsNode.GetBlurNode().Queue(this.blurRenderer, lhsNode, graphics.DpiX, graphics.DpiY);
                                            rhsNode.GetBlurNode().RenderGate = new System.Threading.ManualResetEvent(false);                    
                                            rhsNode.GetBlurNode().Queue(this.blurRenderer, rhsNode, graphics.DpiX, graphics.DpiY);
                                        }
                                        // The left half ends the current line. AddLine receives
                                        // the right half, which becomes currentNode and is
                                        // appended later by this loop or by the normal append.
                                        recordSection.Add(lhsNode, graphics, autoSize, this.useGdiPlus);

                                        recordSection = this.lineBoxes.AddLine(graphics, rhsNode);

                                        currentNode = rhsNode;
                                        // The height check runs each time a line is added, so
                                        // ellipsis truncation takes effect as soon as the lines
                                        // overflow.
                                        breakOut = this.CropToHeight(graphics, bounds.Height);

                                    } else {
                                        // -1 means no prefix fits, so character splitting stops
                                        // and the word-wrapping loop takes over.
                                        canSplit = false;
                                    }
                                }

                                // the text can be wrapped ...
                                while (!breakOut && !currentNode.GetVisible() && !((recordSection.UsedWidth + currentNode.MeasureImageOffset(graphics)) <= recordSection.AvailableWidth)) {
                                    //
                                    // first see if the previous node is a soft hyphen candidate
                                    //
                                    StyledLabel indexNode = null;
                                    // nonBreakingIndex is set when the boundary between the line's
                                    // last node and the current node must not become a line break.
                                    bool nonBreakingIndex = false;
                                    if (recordSection.Nodes.Count > 0) {
                                        indexNode = recordSection.Nodes[recordSection.Nodes.Count - 1] as StyledLabel;

                                        // When GetMeasured() is true for the previous node, the
                                        // code tries to end the line with a soft hyphen (U+00AD)
                                        // in that node's style. If the hyphen does not fit, the
                                        // boundary counts as non-breaking; if it fits, the hyphen
                                        // is appended and the break is allowed.
                                        if (indexNode.GetMeasured()) {
                                            StyledLabel tempNode = new StyledLabel(indexNode);
                                            tempNode.SetText('\u00AD' + "");

                                            float tempNodeWidth = tempNode.MeasureTextWidth(graphics, this.useGdiPlus);
                                            tempNode.SetOffset(tempNodeWidth);

                                            if (recordSection.UsedWidth + tempNodeWidth > recordSection.AvailableWidth) {
                                                // there is no room for the \xAD in this line ...
                                                nonBreakingIndex = true;

                                            } else {
                                                // we can fit the \xAD in here ...
                                                if (tempNode.GetBlurNode() != null && tempNode.GetBlurNode().Enabled) {
                                                    tempNode.CacheFontMetrics(graphics, this.useGdiPlus);
                                                    tempNode.GetBlurNode().RenderGate = new System.Threading.ManualResetEvent(false);
                                                    tempNode.GetBlurNode().Queue(this.blurRenderer, tempNode, graphics.DpiX, graphics.DpiY);
                                                }
                                                recordSection.Add(tempNode, graphics, autoSize, this.useGdiPlus);

                                                indexNode = tempNode;
                                            }
                                        } else {
                                            //
                                            // see if the new (current) node starts with a \xA0
                                            //
                                            if (currentNode.GetText().Length > 0 && currentNode.GetText()[0] == '\u00A0') {
                                                // A break is refused when the current node starts
                                                // with a no-break space (U+00A0), when the previous
                                                // node ends with one, or when both nodes report
                                                // IsEnabled() and share the same IsHidden() value.
                                                nonBreakingIndex = true;
                                            } else if (indexNode.GetText().Length > 0 
                                                && indexNode.GetText()[indexNode.GetText().Length - 1] == '\u00A0') {
                                                //
                                                // see if the index node ends with an \xA0
                                                //
                                                nonBreakingIndex = true;
                                            } else if (indexNode.IsEnabled() && currentNode.IsEnabled() && indexNode.IsHidden() == currentNode.IsHidden()) {
                                                //
                                                // see if the previous node is non breaking
                                                //
                                                nonBreakingIndex = true;
                                            }
                                        }
                                    }

                                    // The break is allowed: the current node will move to a new
                                    // line unless one of the special cases below ends the loop
                                    // first.
                                    if (nonBreakingIndex == false) 
                                    {
                                        // Keeps a leading comma attached to the word before it.
                                        // Example: nodes "word" and ",x" on a full line move
                                        // "word" down with ",x", instead of leaving "word" at the
                                        // end of the old line and starting the new line with a
                                        // comma. This needs at least two nodes on the line.
                                        if (currentNode.GetText().Length > 0 
                                            && currentNode.GetText()[0] == ','
                                            && recordSection.Nodes.Count > 1) 
                                        {
                                            //
                                            // when the current node starts with a comma,
                                            // move the preceding node to the new line
                                            // so the comma stays attached to it
                                            //
                                            StyledLabel lastNode = (StyledLabel)recordSection.Nodes[recordSection.Nodes.Count - 1];

                                            if (lastNode.GetText() != App2.ResourceStrings.SpaceText()) {
                                                recordSection.Remove(lastNode, graphics);
                                                recordSection = this.lineBoxes.AddLine(graphics, lastNode);
                                                // The crop is checked before the moved node is
                                                // added; the loop then ends and the current node is
                                                // appended after it by the normal append unless the
                                                // crop stopped the flow.
                                                breakOut = this.CropToHeight(graphics, bounds.Height);
                                                recordSection.Add(lastNode, graphics, autoSize, this.useGdiPlus);

                                                break;
                                            }
                                        }

                                        // A space node, or a node whose GetVisible() is true, at
                                        // the end of a line that is being broken is removed so it
                                        // adds neither width nor a justification gap.
                                        if (recordSection.Nodes.Count > 0 && !breakOut) {
                                            //
                                            // see if we have a trailing space
                                            // if so remove it since it's last on the line
                                            //
                                            StyledLabel fontNode = (StyledLabel)recordSection.Nodes[recordSection.Nodes.Count - 1];

                                            if (fontNode.GetText() == App2.ResourceStrings.SpaceText() || fontNode.GetVisible()) {
                                                recordSection.Remove(fontNode, graphics);
                                            }
                                        } else {
                                            // check to see if the line is empty, so we can place
                                            // this text on the line ...
                                            if (!breakOut && recordSection.UsedWidth == 0 && (recordSection.GetLeft() == 0 
                                                || !recordSection.HasLeadingNode()) && recordSection.GetIndent() == 0) {

                                                // The node does not fit even on an empty, unindented
                                                // line. Without ellipsis, or for an image, the loop
                                                // ends and the node is appended whole and overflows
                                                // the width.
                                                if (currentNode.GetImagePaint() != null || !truncateWithEllipsis) {
                                                    break;
                                                }

                                                // First, append '...' to the existing node ...
                                                StyledLabel ellipNode = new StyledLabel(currentNode);
                                                ellipNode.SetPadding(currentNode.GetPadding());
                                                ellipNode.SetFontName(App2.ResourceStrings.EllipsisFontName());
                                                ellipNode.setUnderline(false);
                                                ellipNode.setStrickout(false);

                                                // The '…' is not supported by GDI when measured w/ 'MeasureString'.
                                                // This is a necessary stand-in ...
                                                ellipNode.SetText(App2.ResourceStrings.EllipsisText());
                                                ellipNode.UpdateFont();
                                                ellipNode.CacheFontMetrics(graphics, this.useGdiPlus);
                                                ellipNode.SetOffset(ellipNode.MeasureTextWidth(graphics, this.useGdiPlus));

                                                // The space left for the text is the available width
                                                // minus the width of the ellipsis.
                                                int index = this.FitCharacterCount(graphics, currentNode, recordSection.AvailableWidth - ellipNode.MeasureImageOffset(graphics));

                                                // If we have no text on this line
                                                // and we end up with -1 back from 
                                                // FitCharacterCount(), we know that the first
                                                // word of the text exceeds the width
                                                // available to us.

                                                if (recordSection.Nodes.Count == 0 && index == -1) {
                                                    index = 0;
                                                }

                                                // Only the prefix that fits (if any) and the
                                                // ellipsis are placed; checkLink is cleared so the
                                                // full node is not appended as well.
                                                if (index >= 0 || recordSection.Nodes.Count == 0) {
                                                    StyledLabel lhsNode = null;
                                                    if (index > 0) {
                                                        lhsNode = new StyledLabel(currentNode);
                                                        lhsNode.SetText(currentNode.GetText().Substring(0, index));
                                                        lhsNode.SetOffset(lhsNode.MeasureTextWidth(graphics, this.useGdiPlus));
                                                        lhsNode.CacheFontMetrics(graphics, this.useGdiPlus);
                                                        recordSection.Add(lhsNode, graphics, autoSize, this.useGdiPlus);
                                                    }

                                                    ellipNode.CacheFontMetrics(graphics, this.useGdiPlus);
                                                    recordSection.Add(ellipNode, graphics, autoSize, this.useGdiPlus);

                                                    checkLink = false;

                                                    // The blur of a truncated prefix and of the ellipsis
                                                    // is queued separately, because each one's blur
                                                    // image depends on its own text.
                                                    if (currentNode.GetBlurNode() != null && currentNode.GetBlurNode().Enabled) {
                                                        if (lhsNode != null) {
                                                            lhsNode.GetBlurNode().RenderGate = new System.Threading.ManualResetEvent(false);                    
                                                            lhsNode.GetBlurNode().Queue(this.blurRenderer, lhsNode, graphics.DpiX, graphics.DpiY);
                                                        }

                                                        ellipNode.GetBlurNode().RenderGate = new System.Threading.ManualResetEvent(false);                    
                                                        ellipNode.GetBlurNode().Queue(this.blurRenderer, ellipNode, graphics.DpiX, graphics.DpiY);
                                                    }
                                                }

                                                // Marking the line as full makes every later node on
                                                // it take the wrap path, and usually a new line,
                                                // instead of squeezing in.
                                                recordSection.UsedWidth = recordSection.AvailableWidth;

                                                break;
                                            }
                                        }

                                        // A line that has no height yet gets a space node and is
                                        // marked as a paragraph end before a new line is started
                                        // below it.
                                        if (recordSection.GetHeight() == 0) {
                                            //
                                            // add support for paragraph indents
                                            //
                                            StyledLabel fontNode = new StyledLabel(currentNode);
                                            fontNode.SetText(App2.ResourceStrings.SpaceText());

                                            recordSection.Add(fontNode, graphics, autoSize, this.useGdiPlus);
                                            recordSection.SetParagraphEnd(true);
                                        }

                                        // move the node to a new line
                                        recordSection = this.lineBoxes.AddLine(graphics, currentNode);
                                        // The height check follows every new line; if it
                                        // truncates, the loop ends and the node is not appended.
                                        breakOut = this.CropToHeight(graphics, bounds.Height);

                                        // A space that wrapped is dropped, so the new line does
                                        // not start with a gap.
                                        if (currentNode.GetText() == App2.ResourceStrings.SpaceText()) {
                                            checkLink = false;
                                            break;
                                        }
                                    }
                                    else
                                    {
                                        // The node is going nowhere fast ...
                                        if (recordSection.UsedWidth >= recordSection.AvailableWidth) {
                                            checkLink = false;
                                            break;
                                        }

                                        // tempNodes collects, in their original order, the glued
                                        // nodes pulled back from the end of the line, so they can
                                        // move down together with the current node.
                                        System.Collections.ArrayList tempNodes = new System.Collections.ArrayList();

                                        // The current node's IsEnabled() decides whether earlier
                                        // nodes keep chaining to it through the IsEnabled and
                                        // IsHidden rule.
                                        bool connected = currentNode.IsEnabled();

                                        // Nodes are pulled off the end of the line one by one
                                        // while the boundary stays non-breaking. The chain
                                        // continues through leading or trailing no-break spaces,
                                        // soft hyphens that do not fit, and linked nodes.
                                        while (nonBreakingIndex && recordSection.Nodes.Count > 0) {
                                            recordSection.Remove(indexNode, graphics);
                                            tempNodes.Insert(0, indexNode);

                                            nonBreakingIndex = (indexNode.GetText().Length > 0 && indexNode.GetText()[0] == '\u00A0');

                                            if (recordSection.Nodes.Count <= 0) 
                                                break;

                                            indexNode = recordSection.Nodes[recordSection.Nodes.Count - 1] as StyledLabel;

                                            if (indexNode.GetMeasured()) {
                                                StyledLabel tempNode = new StyledLabel(indexNode);
                                                tempNode.SetText('\u00AD' + "");

                                                float tempNodeWidth = tempNode.MeasureTextWidth(graphics, this.useGdiPlus);
                                                tempNode.SetOffset(tempNodeWidth);

                                                if (recordSection.UsedWidth + tempNodeWidth > recordSection.AvailableWidth) {
                                                    //
                                                    // there is no room for the \xAD in this line ...
                                                    //
                                                    nonBreakingIndex = true;
                                                } else {

                                                    // we can fit the \xAD in here ...
                                                    if (tempNode.GetBlurNode() != null && tempNode.GetBlurNode().Enabled) {
                                                        tempNode.CacheFontMetrics(graphics, this.useGdiPlus);
                                                        tempNode.GetBlurNode().RenderGate = new System.Threading.ManualResetEvent(false);
                                                        tempNode.GetBlurNode().Queue(this.blurRenderer, tempNode, graphics.DpiX, graphics.DpiY);
                                                    }
                                                    recordSection.Add(tempNode, graphics, autoSize, this.useGdiPlus);

                                                    indexNode = tempNode;
                                                }
                                            } else {
                                                if (indexNode.GetText().Length > 0 && indexNode.GetText()[indexNode.GetText().Length - 1] == '\u00A0') {
                                                    //
                                                    // see if the index node ends with an \xA0
                                                    //
                                                    nonBreakingIndex = true;

                                                } else if (indexNode.IsEnabled() && connected && indexNode.IsHidden() == currentNode.IsHidden()) {
                                                    //
                                                    // see if the previous node is non breaking
                                                    //
                                                    nonBreakingIndex = true;
                                                }
                                            }
                                        }

                                        // If anything is left on the line, the chain starts a new
                                        // line; if pulling back emptied the line, that same line
                                        // is reused.
                                        if (recordSection.Nodes.Count > 0) {
                                            recordSection = this.lineBoxes.AddLine(graphics);
                                        }

                                        foreach (StyledLabel nextNode in tempNodes) {
                                            recordSection.Add(nextNode, graphics, autoSize, this.useGdiPlus);
                                        }
                                        breakOut = this.CropToHeight(graphics, bounds.Height);

                                        // The current node is appended here, after its glued
                                        // predecessors, so checkLink is cleared to prevent a
                                        // second append.
                                        checkLink = false;
                                        recordSection.Add(currentNode, graphics, autoSize, this.useGdiPlus);

                                        // Without ellipsis, or for an image, the chain stays on
                                        // its new line as it is.
                                        if (currentNode.GetImagePaint() != null || !truncateWithEllipsis) {
                                            break;
                                        }

                                        // First, append '...' to the existing node ...
                                        StyledLabel ellipNode2 = new StyledLabel(currentNode);
                                        ellipNode2.SetPadding(currentNode.GetPadding());
                                        ellipNode2.SetFontName(App2.ResourceStrings.EllipsisFontName());
                                        ellipNode2.setUnderline(false);
                                        ellipNode2.setStrickout(false);

                                        // The '…' is not supported by GDI when measured w/ 'MeasureString'.
                                        // This is a necessary stand-in ...
                                        ellipNode2.SetText(App2.ResourceStrings.EllipsisText());
                                        ellipNode2.UpdateFont();
                                        ellipNode2.CacheFontMetrics(graphics, this.useGdiPlus);
                                        ellipNode2.SetOffset(ellipNode2.MeasureTextWidth(graphics, this.useGdiPlus));

                                        // see if we have enough room for the
                                        // ellipsis, and if so, find the end of the inserted
                                        // text and chop it off.  Then we fall out
                                        // of the loop to the next "line".

                                        bool breakOut2 = false;

                                        // Nodes are popped off the end of the line until one can
                                        // be cut so that its prefix plus the ellipsis fits. A node
                                        // with no fitting prefix is dropped while others remain;
                                        // on an emptied line the index is forced to 0 and the
                                        // ellipsis stands alone.
                                        while (!breakOut2 && recordSection.Nodes.Count > 0) {
                                            indexNode = (StyledLabel)recordSection.Nodes[recordSection.Nodes.Count - 1];
                                            recordSection.Remove(indexNode, graphics);

                                            int index = this.FitCharacterCount(graphics, indexNode, recordSection.AvailableWidth - ellipNode2.MeasureImageOffset(graphics) - recordSection.UsedWidth);

                                            if (recordSection.Nodes.Count == 0 && index == -1) {
                                                index = 0;
                                            }

                                            if (index < 0 && recordSection.Nodes.Count != 0) {
                                                // whoops ...
                                                continue;
                                            } else {
                                                StyledLabel lhsNode = null;

                                                if (index > 0) {
                                                    lhsNode = new StyledLabel(indexNode);
                                                    lhsNode.SetText(indexNode.GetText().Substring(0, index));
                                                    lhsNode.SetOffset(lhsNode.MeasureTextWidth(graphics, this.useGdiPlus));
                                                    lhsNode.CacheFontMetrics(graphics, this.useGdiPlus);
                                                    recordSection.Add(lhsNode, graphics, autoSize, this.useGdiPlus);
                                                }

                                                ellipNode2.CacheFontMetrics(graphics, this.useGdiPlus);
                                                recordSection.Add(ellipNode2, graphics, autoSize, this.useGdiPlus);

                                                breakOut2 = true;

                                                if (indexNode.GetBlurNode() != null && indexNode.GetBlurNode().Enabled) {
                                                    if (lhsNode != null) {
                                                        lhsNode.GetBlurNode().RenderGate = new System.Threading.ManualResetEvent(false);                    
                                                        lhsNode.GetBlurNode().Queue(this.blurRenderer, lhsNode, graphics.DpiX, graphics.DpiY);
                                                    }

                                                    ellipNode2.GetBlurNode().RenderGate = new System.Threading.ManualResetEvent(false);                    
                                                    ellipNode2.GetBlurNode().Queue(this.blurRenderer, ellipNode2, graphics.DpiX, graphics.DpiY);
                                                }
                                            }
                                        }

                                        // Marks the truncated line as full, then leaves the wrap
                                        // loop.
                                        recordSection.UsedWidth = recordSection.AvailableWidth;
                                        break;
                                    }
                                }
                            }
                        }

                        // The node is appended here only if no branch placed or dropped it and the
                        // height was not exceeded.
                        if (!checkLink || breakOut)
                            continue;

                        recordSection.Add(currentNode, graphics, autoSize, this.useGdiPlus);
                    }
                    else if (currentNode.GetText() == App2.ResourceStrings.LineBreakMarker() || currentNode.GetText() == App2.ResourceStrings.ParagraphBreakMarker()) {
                        // an empty line still needs a node so it keeps its height
                        if (recordSection.Nodes.Count == 0 && this.lineBoxes.Count > 1) {
                            StyledLabel fontNode = new StyledLabel(currentNode);
                            fontNode.SetText(App2.ResourceStrings.SpaceText());
                            recordSection.Add(fontNode, graphics, autoSize, this.useGdiPlus);
                        }

                        // The marker node is handed to AddLine for the new line, and the height
                        // check follows as for every new line.
                        recordSection.SetParagraphEnd(true);

                        recordSection = this.lineBoxes.AddLine(graphics, currentNode);
                        breakOut = this.CropToHeight(graphics, bounds.Height);
                    }
                }

                // LineBoxes decides whether an extra line is needed; it gets a node without a
                // source, positioned as VerticalPadding.
                if (this.lineBoxes.NeedsTrailingLine()) {
                    // need a dead record section to make 
                    // padding work

                    StyledLabel pad = new StyledLabel((StyledLabel)null);
                    pad.SetPosition(StyledLabel.LabelPosition.VerticalPadding);

                    this.lineBoxes.AddLine(graphics, pad);
                }

                // If truncation never happened during the flow, the height is checked once more
                // for the finished layout.
                if (breakOut == false)
                    this.CropToHeight(graphics, bounds.Height);

                // X is the widest line and Y is the total height, used below for AutoSize
                // alignment and for the returned size.
                System.Drawing.PointF pointLog = this.lineBoxes.GetExtent(graphics);

                num5 = pointLog.Y;
                num4 = pointLog.X;

                //
                // align the text within the sections
                // and calculate x/y values
                //
                foreach (HtmlLine section in this.lineBoxes) {
                    // justification of the line's first node
                    LabelSizing fontAlignment = (LabelSizing)((section.Nodes.Count > 0) 
                        ? (int)((StyledLabel)section.Nodes[0]).GetTextJustification() : 0);

                    // Each line is aligned by its first node's justification; an empty line falls
                    // back to enum value 0.
                    switch (fontAlignment)
                    {
                        // Fixed size moves the line right by the free space. AutoSize aligns to
                        // the smaller of the content width and the bound: for example, num4 = 150,
                        // width 186, used 100 and indent 0 give left = 50. Layout-managed AutoSize
                        // uses num4 when the width is unbounded and bounds.Width otherwise.
                        case LabelSizing.Right:
                            if (this.AutoSize) {
                                if (this.layoutManaged) {
                                    if (unboundedWidth) {
                                        section.SetLeft(num4 - section.UsedWidth + section.GetIndent());
                                    } else {
                                        section.SetLeft(bounds.Width - section.UsedWidth + section.GetIndent());
                                    }
                                } else {
                                    section.SetLeft(System.Math.Min(num4, bounds.Width) - section.UsedWidth + section.GetIndent());
                                }
                            } else {
                                section.SetLeft(section.GetLeft() + (section.AvailableWidth - section.UsedWidth + section.GetIndent()));
                            }

                            break;

                        // The line moves right by half its free space. In fixed size, available
                        // 200 and used 120 give +40. Under AutoSize, min(150, 186) − 0 + 0 − 100 =
                        // 50 gives +25.
                        case LabelSizing.Center:
                            if (this.AutoSize) {
                                float addMargin = this.layoutManaged
                                    ? !unboundedWidth
                                        ? bounds.Width - section.GetLeft() + section.GetIndent() - section.UsedWidth
                                        : num4 - section.GetLeft() + section.GetIndent() - section.UsedWidth
                                    : System.Math.Min(num4, bounds.Width) - section.GetLeft() + section.GetIndent() - section.UsedWidth;

                                section.SetLeft(section.GetLeft() + (addMargin / 2.0f));
                            } else {
                                section.SetLeft(section.GetLeft() + ((section.AvailableWidth - section.UsedWidth) / 2.0f));
                            }

                            break;

                        // Spreads the free space over the gaps after nodes whose text ends with
                        // SpaceText(), not counting the line's last node. For example, 30 px free
                        // and three such nodes add 10 px to each.
                        case LabelSizing.Justify:
                            // we won't consider it if we have tag alignment
                            if (section.HasTagAlignment() == true)
                                break;

                            int n = 0;

                            for (int i = 0; i < section.Nodes.Count - 1; i++) {
                                StyledLabel nextFontNode = (StyledLabel)section.Nodes[i];

                                if (nextFontNode.GetText().EndsWith(App2.ResourceStrings.SpaceText())) {
                                    n++;
                                }
                            }

                            // if we didn't find any spaces, break out
                            if (n == 0)
                                break;
                            
                            float addMargin2 = this.AutoSize
                                ? this.layoutManaged
                                    ? !unboundedWidth
                                        ? (bounds.Width - section.GetLeft() + section.GetIndent() - section.UsedWidth) / ((float)n)
                                        : (num4 - section.GetLeft() + section.GetIndent() - section.UsedWidth) / ((float)n)
                                    : (System.Math.Min(num4, bounds.Width) - section.GetLeft() + section.GetIndent() - section.UsedWidth) / ((float)n)
                                : (section.AvailableWidth - section.UsedWidth) / ((float)n);

                            for (int j = 0; j < section.Nodes.Count - 1; j++) {
                                StyledLabel lastFontNode = (StyledLabel)section.Nodes[j];

                                if (lastFontNode.GetText().EndsWith(App2.ResourceStrings.SpaceText())) {
                                    lastFontNode.AddOffset(addMargin2);
                                }
                            }

                            break;
                    }

                    //
                    // now align y values ...
                    //
                    if (this.AutoSize == false && !unboundedHeight) {
                        // Vertical alignment applies only at fixed size with a bounded height.
                        // Example: bounds.Height 100 and content height 60 give +20 to every line
                        // for Center and +40 for Bottom.
                        if (this.verticalAlignment == LabelAlignment.Center) {
                            section.SetOffsetY(num3 + ((bounds.Height - num5) / 2.0f));
                        } else if (this.verticalAlignment == LabelAlignment.Bottom) {
                            section.SetOffsetY(num3 + (bounds.Height - num5));
                        } else {
                            section.SetOffsetY(num3);
                        }
                    }
                    else {
                        section.SetOffsetY(num3);
                    }

                    // num3 accumulates the line heights, giving the top of the next line.
                    num3 += section.GetHeight();
                }
            }

            // This positioning pass runs on every call, including when the flow was reused, and it
            // fixes each line's absolute top and each node's x.
            foreach (HtmlLine currentSection in this.lineBoxes) {
                float val = 0.0f;

                if (currentSection.Nodes.Count > 0) {
                    StyledLabel anchorNode = (StyledLabel)currentSection.Nodes[0];

                    // The correction snaps the first node's padding plus em height plus line
                    // offset to a whole pixel. For example, 12.4 gives −0.4 and 12.6 gives +0.4.
                    val = (float)(System.Math.Round((double)(anchorNode.GetPadding() + anchorNode.GetFontMetrics().EmHeight + currentSection.GetOffsetY())) 
						- (anchorNode.GetPadding() + anchorNode.GetFontMetrics().EmHeight + currentSection.GetOffsetY()));
                }

                num = currentSection.GetLeft() + bounds.X;
                num2 = currentSection.GetOffsetY() + val + bounds.Y;

                currentSection.SetTop(num2);

                // SetScale receives each node's absolute x, which the shadow and blur painting
                // below read back through GetScale().
                foreach (StyledLabel node in currentSection.Nodes) {
                    node.SetScale(num);
                    num += node.MeasureImageOffset(graphics);
                }

                // Measuring stops after positioning; the text pass further down still runs so the
                // node bounds are recorded.
                if (draw == false)
                    continue;

                // A line whose first node has an outline colour gets a background across the full
                // available width and the line's height.
                if (currentSection.Nodes.Count > 0 
                    && (currentSection.Nodes[0] as StyledLabel).GetOutlineColor() != System.Drawing.Color.Empty) {
                    System.Drawing.RectangleF rectangle = new System.Drawing.RectangleF(bounds.X, 
                        currentSection.GetTop(), currentSection.AvailableWidth, currentSection.GetHeight());

                    System.Drawing.SolidBrush backgroundBrush = new System.Drawing.SolidBrush(
                        (currentSection.Nodes[0] as StyledLabel).GetOutlineColor());

                    graphics.FillRectangle(backgroundBrush, rectangle);
                    backgroundBrush.Dispose();
                }

                foreach (StyledLabel node2 in currentSection.Nodes) {
                    // Node backgrounds use the shadow colour, skipped when it equals the outline
                    // colour already filled. The rectangle is snapped outward: x 10.3 and width
                    // 20.5 become x 10 and width ceil(20.8) = 21.
                    if (node2.GetShadowColor() != System.Drawing.Color.Empty
                        && node2.GetShadowColor() != node2.GetOutlineColor()) {
                        System.Drawing.SolidBrush backgroundBrush = new System.Drawing.SolidBrush(node2.GetShadowColor());

                        float y = node2.GetScale() % 1;

                        System.Drawing.RectangleF rectangle = new System.Drawing.RectangleF(

                            node2.GetScale() - y, 
                            currentSection.GetTop() + node2.GetPadding(),
                            (int)System.Math.Ceiling(node2.MeasureImageOffset(graphics) + y), node2.GetFontMetrics().TextHeight);

                        graphics.FillRectangle(backgroundBrush, rectangle);
                        backgroundBrush.Dispose();
                    }
                }
            }

            // Blur images are painted before any text, so the text lands on top of its glow or
            // shadow.
            if (draw) {
                foreach (HtmlLine section in this.lineBoxes) {
                    if (section.GetMarkerNode() != null) {
                        StyledLabel lineNode = section.GetMarkerNode();

                        if (lineNode.GetBlurNode() != null && lineNode.GetBlurNode().Enabled) {
                            System.Drawing.Image image = lineNode.GetBlurNode().GetEffectImage(graphics, this, lineNode);

                            if (image != null) {
                                // The marker's blur is placed left of the line start by the
                                // marker's width, shifted by the blur Offset and raised by
                                // BlurRadius + 1.
                                graphics.DrawImage(image, 
                                    section.GetLeft() - section.GetMarkerNode().MeasureImageOffset(graphics) + lineNode.GetBlurNode().Offset.X, 
                                    section.GetTop() + lineNode.GetPadding() - (lineNode.GetBlurNode().BlurRadius + 1) + lineNode.GetBlurNode().Offset.Y);
                            }
                        }
                    }

                    foreach (StyledLabel fontNode in section.Nodes) {
                        // Blur is painted only for text nodes with real text; images, spaces and
                        // line-break markers are skipped.
                        if (fontNode.GetImagePaint() == null
                            && fontNode.GetBlurNode() != null && fontNode.GetBlurNode().Enabled 
                            && fontNode.GetText().Length > 0 
                            && fontNode.GetText() != App2.ResourceStrings.SpaceText()
                            && fontNode.GetText() != App2.ResourceStrings.LineBreakMarker()) {

                            System.Drawing.Image image = fontNode.GetBlurNode().GetEffectImage(graphics, this, fontNode);

                            if (image != null) {

                                // The image is drawn up and to the left by BlurRadius + 1, plus
                                // the blur Offset, relative to the node's position.
                                graphics.DrawImage(image, 
                                    fontNode.GetScale() - (fontNode.GetBlurNode().BlurRadius + 1) + fontNode.GetBlurNode().Offset.X, 
                                    section.GetTop() + fontNode.GetPadding() - (fontNode.GetBlurNode().BlurRadius + 1) + fontNode.GetBlurNode().Offset.Y);
                            }
                        }
                    }
                }
            }

            // finally, draw the text...
            foreach (HtmlLine section2 in this.lineBoxes) {
                // The text pass also runs when draw is false, because DrawNode records the node
                // bounds that the hit tests use. num is relative here, and DrawNode adds bounds.X.
                num = section2.GetLeft();

                // The marker node is drawn to the left of the line start, at its own width, after
                // which x goes back to the line start.
                if (draw && section2.GetMarkerNode() != null) {

                    num2 = section2.GetTop() + section2.GetMarkerNode().GetPadding();
                    num = section2.GetLeft() - section2.GetMarkerNode().MeasureImageOffset(graphics);

                    this.DrawNode(graphics, section2.GetMarkerNode(), bounds, draw, ref num, ref num2);
                    num = section2.GetLeft();
                }

                foreach (StyledLabel node3 in section2.Nodes) {
                    num2 = section2.GetTop() + node3.GetPadding();
                    this.DrawNode(graphics, node3, bounds, draw, ref num, ref num2);
                }
            }

            // The gradient brush is built for the current ClientRectangle, so it is discarded
            // after each pass.
            if (this.gradientBrush != null) {
                this.gradientBrush.Dispose();
                this.gradientBrush = null;
            }

            // When the flow was reused, the extent was never computed above, so it is taken from
            // the existing lines.
            if (num4 == (float)0.0f) {
                System.Drawing.PointF pointLog = this.lineBoxes.GetExtent(graphics);

                num5 = pointLog.Y;
                num4 = pointLog.X;
            }

            this.lineBoxes.Complete(graphics, num4, bounds);

            // Example: num4 = 150.2, num5 = 40.5, horizontal padding 10, vertical padding 4 and
            // inset 2 give ceil(164.2) × ceil(44.5) = 165 × 45.
            System.Drawing.Size size = System.Drawing.Size.Ceiling(new System.Drawing.SizeF(
                num4 + (this.ContentPadding.Horizontal + 2 * this.horizontalInset),
                num5 + this.ContentPadding.Vertical));

            if (this.AutoSize) {
                if (this.borderStyle != BorderStyle.None) {
                    // The border adds 2 pixels for FixedSingle and 4 for Fixed3D, in both
                    // directions.
                    int borderSize = (this.borderStyle == BorderStyle.FixedSingle) ? 2 : 4;
                    size = new System.Drawing.Size(size.Width + borderSize, size.Height + borderSize);
                }

                // only cache measurements taken at the reference resolution
                if (autoSize && FontMetrics.FixedDpi == graphics.DpiY) {
                    this.contentHeight = size.Height;
                    this.contentWidth = size.Width;
                }

                // A MaximumSize dimension of 0 means no upper limit; the minimum check is applied
                // first.
                if (size.Height < this.MinimumSize.Height) {
                    size.Height = this.MinimumSize.Height;
                } else if (this.MaximumSize.Height > 0 && size.Height > this.MaximumSize.Height) {
                    size.Height = this.MaximumSize.Height;
                }

                if (size.Width < this.MinimumSize.Width) {
                    size.Width = this.MinimumSize.Width;
                } else if (this.MaximumSize.Width > 0 && size.Width > this.MaximumSize.Width) {
                    size.Width = this.MaximumSize.Width;
                }
            }

            return size;
        }

        /// <summary>
        /// Renders an individual font node to the current graphics surface
        /// </summary>
        /// <param name="graphics"></param>
        /// <param name="node"></param>
        /// <param name="sectionBounds"></param>
        /// <param name="draw"></param>
        /// <param name="xValue"></param>
        /// <param name="yValue"></param>
        private void DrawNode(System.Drawing.Graphics graphics, StyledLabel node, System.Drawing.Rectangle sectionBounds, bool draw, ref float xValue, ref float yValue)
        {
            // Image nodes are painted at pixel-rounded coordinates, their bounds are recorded, and
            // x advances by their width.
            if (node.GetImagePaint() != null) {
                float newX = (int)System.Math.Round(xValue + sectionBounds.X);
                float newY = (int)System.Math.Round(yValue);

                node.GetImagePaint().Draw(graphics, newX, newY);
                node.SetBounds(new System.Drawing.RectangleF(newX, newY, node.MeasureImageOffset(graphics), node.GetFontMetrics().TextHeight));

                xValue += node.MeasureImageOffset(graphics);

                return;
            }

            // skip rendering for blank text ...
            if (node.GetText() == null || node.GetText() == App2.ResourceStrings.LineBreakMarker() || node.GetText() == App2.ResourceStrings.ParagraphBreakMarker()) {
                return;
            }

            // Disabled controls use GrayText. Otherwise a node's own colour wins. Failing that,
            // Empty is chosen to select the gradient brush when a gradient exists and GDI+ is on;
            // in every other case ForeColor is used, so GDI never sees Empty.
            System.Drawing.Color color = !Enabled 
                ? System.Drawing.SystemColors.GrayText 
                : node.ForeColor() != System.Drawing.Color.Empty ? node.ForeColor() : this.foregroundGradient != null && this.useGdiPlus 
                    ? System.Drawing.Color.Empty : this.ForeColor;

            if (useGdiPlus) {
                if (color == System.Drawing.Color.Empty) {
                    if (gradientBrush == null) {
                        // The gradient spans the whole client rectangle, so it runs across all the
                        // text rather than restarting for each node.
                        gradientBrush = foregroundGradient.CreateBrush(this.ClientRectangle, ForeColor);
                    }
                } else {
                    // The brush is reused while the colour matches, avoiding a new allocation per
                    // node.
                    if (textBrush != null) {
                        if (textBrush.Color != color) {
                            textBrush.Dispose();
                            textBrush = new System.Drawing.SolidBrush(color);
                        }
                    } else {
                        textBrush = new System.Drawing.SolidBrush(color);
                    }
                }
            }

            if (draw) {
                // Space nodes are never drawn as text, but they still advance x and can carry an
                // underline or strikeout.
                if (node.GetText() != App2.ResourceStrings.SpaceText()) {
                    if (useGdiPlus) {
                        if (color != System.Drawing.Color.Empty) {

                            // Fully transparent text is skipped. GenericTypographic with a
                            // zero-size rectangle draws at a point with no extra padding or
                            // wrapping, which matches the widths measured during layout.
                            if (textBrush.Color.A > 0) {

                                graphics.DrawString(
                                    node.GetText(),
                                    node.getFont(),
                                    this.textBrush,
                                    new System.Drawing.RectangleF(xValue + sectionBounds.X, yValue, 0.0f, 0.0f),
                                    System.Drawing.StringFormat.GenericTypographic
                                    );
                            }

                        } else {
                            graphics.DrawString(
                                node.GetText(),
                                node.getFont(),
                                this.gradientBrush,
                                new System.Drawing.RectangleF(xValue + sectionBounds.X, yValue, 0.0f, 0.0f),
                                System.Drawing.StringFormat.GenericTypographic
                                );
                        }
                    } else {
                        // GDI draws at integer coordinates; Convert.ToInt32 rounds halves to even,
                        // so 10.5 becomes 10 and 11.5 becomes 12.
                        if (color.A > 0) {
                            System.Windows.Forms.TextRenderer.DrawText(
                                graphics,
                                node.GetText(),
                                node.getFont(),
                                new System.Drawing.Point(System.Convert.ToInt32(xValue + sectionBounds.X), System.Convert.ToInt32(yValue)),
                                color,
                                measureFlags);
                        }
                    }
                }

                if (node.getStrickout()) {
                    graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighSpeed;

                    float y;
                    float val;

                    // For point-sized fonts, the offset and thickness are scaled by DpiY /
                    // FontMetrics.FixedDpi; the y is the baseline minus the scaled strikeout
                    // offset.
                    bool pointUnit = node.getFont().Unit == System.Drawing.GraphicsUnit.Point;
                    if (pointUnit) {
                        float scale = graphics.DpiY / FontMetrics.FixedDpi;                        
                        y = yValue + (node.GetFontMetrics().BaselineOffset - (node.GetFontMetrics().StrikeoutOffset * scale));
                        val = node.GetFontMetrics().StrikeoutThickness * scale;
                    } else {
                        y = yValue + (node.GetFontMetrics().BaselineOffset - node.GetFontMetrics().StrikeoutOffset);
                        val = node.GetFontMetrics().StrikeoutThickness;
                    }

                    if (useGdiPlus) {
                        // GDI+ fills the line with the same solid or gradient brush as the text,
                        // so the two match.
                        System.Drawing.Brush returnErrorResult = color != System.Drawing.Color.Empty ? this.textBrush : this.gradientBrush;

                            graphics.FillRectangle(
                                returnErrorResult,
                                xValue + sectionBounds.X,
                                y,
                                node.MeasureImageOffset(graphics),
                                val);
                    } else {

                        // GDI draws the line with a pen of the computed thickness in the text
                        // colour.
                        System.Drawing.Pen penFromSystemColors = new System.Drawing.Pen(color, val);

                        graphics.DrawLine(
                            penFromSystemColors,
                            xValue + sectionBounds.X,
                            y,
                            xValue + sectionBounds.X + node.MeasureImageOffset(graphics),
                            y
                            );

                        penFromSystemColors.Dispose();
                    }
                }

                if (node.Underline()) {

                    graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighSpeed;

                    float y;
                    float val;

                    // The underline uses the same DPI scaling and drawing paths as the strikeout,
                    // but with the underline metrics.
                    bool pointUnit = node.getFont().Unit == System.Drawing.GraphicsUnit.Point;
                    if (pointUnit) {
                        float scale = graphics.DpiY / FontMetrics.FixedDpi;
                        y = yValue + (node.GetFontMetrics().BaselineOffset - (node.GetFontMetrics().UnderlineOffset * scale));
                        val = node.GetFontMetrics().UnderlineThickness * scale;
                    } else {
                        y = yValue + (node.GetFontMetrics().BaselineOffset - node.GetFontMetrics().UnderlineOffset);
                        val = node.GetFontMetrics().UnderlineThickness;
                    }

                    if (useGdiPlus) {
                        System.Drawing.Brush aadcF = color != System.Drawing.Color.Empty ? this.textBrush : this.gradientBrush;

                            graphics.FillRectangle(
                                aadcF,
                                xValue + sectionBounds.X,
                                y,
                                node.MeasureImageOffset(graphics),
                                val);

                    } else {

                        System.Drawing.Pen fromSystemColors = new System.Drawing.Pen(color, val);

                        graphics.DrawLine(
                            fromSystemColors,
                            xValue + sectionBounds.X,
                            y,
                            xValue + sectionBounds.X + node.MeasureImageOffset(graphics),
                            y
                            );

                        fromSystemColors.Dispose();
                    }
                }
            }

            // The recorded bounds cover the node's width and text height at its drawn position;
            // FindNodeAt and FindLinkAt rely on them.
            node.SetBounds(new System.Drawing.RectangleF(xValue + sectionBounds.X, yValue, node.MeasureImageOffset(graphics), (float)node.GetFontMetrics().TextHeight));            
            xValue = xValue + node.MeasureImageOffset(graphics);
        }

        /// <summary>
        /// Returns the fontNode containing a paticular element
        /// </summary>
        /// <param name="element"></param>
        internal StyledLabel FindNodeByText(string element) 
        {
            // Searches the parsed nodes, not the laid-out lines, so halves created by splitting
            // are never found. Only an exact text match counts, the first match wins, and null
            // means there was none.
            for (int i = 0; i < this.textBlock.Nodes().Count; i++) {
                StyledLabel fontNode = this.textBlock.Nodes()[i] as StyledLabel;

                if (fontNode.GetText() == element)
                    return fontNode;
            }

            return null;
        }
        /// <summary>
        /// Update the internal layout.  
        /// </summary>
        private void ResetMeasurements() {
            // Both cached dimensions become stale, and the parent is asked to re-layout so that
            // SetBoundsCore can pick up a new content size.
            this.contentWidth = -1;
            this.contentHeight = -1;

            if (this.Parent != null)
                this.Parent.PerformLayout();
        }
        
        /// <summary>
        /// Performs vertical crop
        /// </summary>
        private bool CropToHeight(System.Drawing.Graphics graphics, int maxHeight) {
            // Cropping only happens with TruncateWithEllipsis; the whole layout's height is
            // compared with maxHeight. With an unbounded height it never triggers.
            bool flag;
            if (this.truncateWithEllipsis) {
                PointF pointF = this.lineBoxes.GetExtent(graphics);
                flag = (pointF.Y > maxHeight);
            }
            else {
                flag = false;
            }

            if (flag) {
                // Lines are removed from the bottom until the last remaining line ends within
                // maxHeight.
                HtmlLine gridSection = this.lineBoxes.GetLastLine();
                float pointF2 = this.lineBoxes.GetLastLineBottom(graphics);

                while (gridSection != null && pointF2 > maxHeight) {
                    this.lineBoxes.RemoveLastLine();

                    gridSection = this.lineBoxes.GetLastLine();
                    pointF2 = this.lineBoxes.GetLastLineBottom(graphics);
                }

                if (gridSection != null) {
                    // The ellipsis copies the style of the last remaining node, using the ellipsis
                    // font and text without underline or strikeout.
                    StyledLabel fontNode = gridSection.GetLastNode();

                    if (fontNode != null) {
                        StyledLabel fontNode2 = new StyledLabel(fontNode);
                        fontNode2.SetPadding(fontNode.GetPadding());
                        fontNode2.SetFontName(App2.ResourceStrings.EllipsisFontName());
                        fontNode2.setUnderline(false);
                        fontNode2.setStrickout(false);
                        fontNode2.SetText(App2.ResourceStrings.EllipsisText());
                        fontNode2.UpdateFont();
                        fontNode2.CacheFontMetrics(graphics, this.useGdiPlus);
                        fontNode2.SetOffset(fontNode2.MeasureTextWidth(graphics, this.useGdiPlus));

                        // The blur base DPI is filled in only if it has not been set yet.
                        if (fontNode2.GetBlurNode() != null && fontNode2.GetBlurNode().Enabled && fontNode2.GetBlurNode().BaseDpiX == 0) {
                            fontNode2.GetBlurNode().BaseDpiX = graphics.DpiX;
                            fontNode2.GetBlurNode().BaseDpiY = graphics.DpiY;
                        }

                        bool flag2 = false;

                        // The ellipsis is placed in one of three ways. If it fits on the last
                        // line, it is appended there. If not, but a text height still fits below
                        // that line, it starts a new line. Otherwise the line's tail is shortened
                        // to make room.
                        while (!flag2) {
                            if (gridSection.UsedWidth <= gridSection.AvailableWidth - fontNode2.MeasureImageOffset(graphics)) {
                                gridSection.Add(fontNode2, graphics, false, this.useGdiPlus);
                                if (fontNode2.GetBlurNode() != null && fontNode2.GetBlurNode().Enabled) {
                                    fontNode2.GetBlurNode().RenderGate = new System.Threading.ManualResetEvent(false);
                                    fontNode2.GetBlurNode().Queue(this.blurRenderer, fontNode2, graphics.DpiX, graphics.DpiY);
                                }
                                flag2 = true;
                            } else if (maxHeight - pointF2 >= fontNode2.GetFontMetrics().TextHeight) {
                                fontNode2.SetPadding(0.0f);
                                gridSection = this.lineBoxes.AddLine(graphics);
                                gridSection.Add(fontNode2, graphics, false, this.useGdiPlus);
                                if (fontNode2.GetBlurNode() != null && fontNode2.GetBlurNode().Enabled) {
                                    fontNode2.GetBlurNode().RenderGate = new System.Threading.ManualResetEvent(false);
                                    fontNode2.GetBlurNode().Queue(this.blurRenderer, fontNode2, graphics.DpiX, graphics.DpiY);
                                }
                                flag2 = true;
                            } else {
                                // A last node narrower than the ellipsis is removed whole, and the
                                // previous node is tried on the next turn; on an emptied line the
                                // ellipsis stands alone.
                                if (fontNode.MeasureImageOffset(graphics) < fontNode2.MeasureImageOffset(graphics)) {

                                    gridSection.Remove(fontNode, graphics);
                                    fontNode = gridSection.GetLastNode();

                                    if (fontNode == null) {
                                        gridSection.Add(fontNode2, graphics, false, this.useGdiPlus);
                                        if (fontNode2.GetBlurNode() != null && fontNode2.GetBlurNode().Enabled) {
                                            fontNode2.GetBlurNode().RenderGate = new System.Threading.ManualResetEvent(false);
                                            fontNode2.GetBlurNode().Queue(this.blurRenderer, fontNode2, graphics.DpiX, graphics.DpiY);
                                        }
                                        flag2 = true;
                                    }
                                } else {
                                    // The node keeps its width minus the ellipsis overflow. For
                                    // example, 100 available, 95 used and a 12-wide ellipsis give
                                    // an overflow of 7, so a 30-wide node keeps about 23 px of
                                    // text.
                                    int num = this.FitCharacterCount(graphics, fontNode, fontNode.MeasureImageOffset(graphics) - (fontNode2.MeasureImageOffset(graphics) - (gridSection.AvailableWidth - gridSection.UsedWidth)));

                                    if (num >= 0) {
                                        gridSection.Remove(fontNode, graphics);

                                        StyledLabel fontNode3 = new StyledLabel(fontNode);
                                        fontNode3.SetText(fontNode.GetText().Substring(0, num));
                                        fontNode3.SetOffset(fontNode3.MeasureTextWidth(graphics, this.useGdiPlus));
                                        fontNode3.CacheFontMetrics(graphics, this.useGdiPlus);

                                        fontNode2.CacheFontMetrics(graphics, this.useGdiPlus);

                                        gridSection.Add(fontNode3, graphics, false, this.useGdiPlus);
                                        gridSection.Add(fontNode2, graphics, false, this.useGdiPlus);

                                        if (fontNode3.GetBlurNode() != null && fontNode3.GetBlurNode().Enabled) {
                                            fontNode3.GetBlurNode().RenderGate = new System.Threading.ManualResetEvent(false);
                                            fontNode3.GetBlurNode().Queue(this.blurRenderer, fontNode3, graphics.DpiX, graphics.DpiY);
                                            fontNode2.GetBlurNode().RenderGate = new System.Threading.ManualResetEvent(false);
                                            fontNode2.GetBlurNode().Queue(this.blurRenderer, fontNode2, graphics.DpiX, graphics.DpiY);
                                        }
                                    }
                                    // The loop ends after one attempt to cut, even when no prefix
                                    // fitted and nothing was appended.
                                    flag2 = true;
                                }
                            }
                        }
                    }
                }

                // True tells the flow in LayoutAndDraw to stop placing nodes.
                return true;
            }
            return false;
        }

        protected override void OnFontChanged(System.EventArgs e) {
            base.OnFontChanged(e);

            // A font change means new measurements, so the nodes are rebuilt.
            this.Reparse();
        }

        /// <summary>
        /// Performs our dispose, clearing up our heavyweights ...
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            // Release runs in finally, so the shared renderer is released even if cancelling this
            // control's work throws.
            if (disposing) {
                if (this.blurRenderer != null) {
                    try {
                        this.blurRenderer.Cancel(this);

                    } finally {
                        this.blurRenderer = null;
                        BlurRenderer.Release();
                    }
                }

                if (components != null)
                    components.Dispose();

                // The gradient brush needs no handling here because every LayoutAndDraw disposes
                // it.
                if (textBrush != null)
                    textBrush.Dispose();

                if (this.toolTip != null)
                    toolTip.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// We override this to handle autosizing functionality if the label is
        /// in AutoSize mode.  We basically ignore the size, as we are going
        /// to size this label to exactly fit it's contents.
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <param name="width"></param>
        /// <param name="height"></param>
        /// <param name="specified"></param>
        protected override void SetBoundsCore(int x, int y, int width, int height, System.Windows.Forms.BoundsSpecified specified) {
            // Under AutoSize, a parent whose layout engine type name lacks the name returned by
            // ResourceStrings.DefaultLayoutEngineName() decides the size, and the requested bounds
            // pass through. Otherwise the measured content size replaces them, with reading
            // ContentWidth measuring first if the cache is stale.
            if (this.AutoSize) {
                // When the parent uses a layout engine other than the default one,
                // that engine drives the size of the control.

                if (this.Parent != null && !this.Parent.LayoutEngine.GetType().Name.Contains(App2.ResourceStrings.DefaultLayoutEngineName())) {
                    this.layoutManaged = true;
                }    
                else {
                    // With no document the cache stays at -1, so the requested size passes through
                    // unchanged.
                    if (this.ContentWidth > 0) {
                        this.layoutManaged = false;
                        width = this.ContentWidth;
                        height = this.ContentHeight;                    
                    }
                }
            }
            else {
                // check to see if we are in the scenario where
                // the width or height is zero ...
                
                this.layoutManaged = false;

                // A zero width or height is replaced only when that single dimension is specified.
                // For example, SetBounds with BoundsSpecified.Width and width 0 gives the content
                // width.
                if (width == 0 && specified == BoundsSpecified.Width)
                    width = this.ContentWidth;

                if (height == 0 && specified == BoundsSpecified.Height)
                    height = this.ContentHeight;
            }

            base.SetBoundsCore(x, y, width, height, specified);
        }

        /// <summary>
        /// Overrides base class functionality allowing us to specify a 
        /// preferred size manually.
        /// </summary>
        /// <param name="proposedSize"></param>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public override System.Drawing.Size GetPreferredSize(System.Drawing.Size proposedSize)
        {
            System.Drawing.Size returnGetPreferredSize;

            if (this.AutoSize) {

                bool measureWithoutWordWrap;

                // A previous bounded measure is reused when its proposal had the same width and it
                // produced a non-empty size.
                if (this.lineBoxes != null) {
                    System.Drawing.Size size = this.lineBoxes.GetMeasuredConstraint();

                    measureWithoutWordWrap = size.Width == proposedSize.Width && this.lineBoxes.GetMeasuredSize() != System.Drawing.Size.Empty;

                } else {
                    measureWithoutWordWrap = false;
                }

                if (measureWithoutWordWrap) {
                    //
                    // we can return the saved size
                    //
                    returnGetPreferredSize = this.lineBoxes.GetMeasuredSize();

                } else if (proposedSize.Width != int.MaxValue && (proposedSize.Width != 0 || proposedSize.Height != 0)) {
                    // If the natural width fits the proposal, the natural size is returned;
                    // reading ContentWidth may itself trigger a measuring pass.
                    if (this.ContentWidth > 0 && this.ContentWidth <= proposedSize.Width) {
                        //
                        // return what we've been sized to
                        //
                        returnGetPreferredSize = new System.Drawing.Size(this.ContentWidth, this.ContentHeight);

                    } else if (this.ContentWidth != -1 && this.ContentWidth <= proposedSize.Width) {
                        //
                        // return to what we've been sized to
                        //
                        returnGetPreferredSize = new System.Drawing.Size(this.ContentWidth, this.ContentHeight);

                    } else {
                        // An unbounded height measures on a 10×10 bitmap; otherwise the bitmap
                        // takes the proposed size, at least 1×1.
                        System.Drawing.Bitmap p0 = (proposedSize.Width == int.MaxValue || proposedSize.Height == int.MaxValue)
                                ? new System.Drawing.Bitmap(10, 10)
                                : new System.Drawing.Bitmap(System.Math.Max(1, proposedSize.Width), System.Math.Max(1, proposedSize.Height));

                        System.Drawing.Graphics p1 = System.Drawing.Graphics.FromImage(p0);

                        // Clearing forces a fresh flow at the proposed width, and that layout
                        // stays in lineBoxes until the next rebuild.
                        if (this.lineBoxes != null)
                            this.lineBoxes.Clear();

                        // Inside a Panel, the width is capped at the panel's client width, and the
                        // result is at least that width. Proposal 300, panel 250 and laid-out
                        // content 240 give 250.
                        if (this.Parent != null && this.Parent is System.Windows.Forms.Panel) {
                            //
                            // inside a panel, measure against the panel's client width
                            //
                            int num = System.Math.Min(proposedSize.Width, base.Parent.ClientSize.Width);

                            System.Drawing.Size size2 = this.LayoutAndDraw(p1, new System.Drawing.Rectangle(0, 0, num, proposedSize.Height), false);
                            num = System.Math.Max(num, size2.Width);

                            p1.Dispose();
                            p0.Dispose();

                            System.Drawing.Size size3 = new System.Drawing.Size(num, size2.Height);

                            if (this.lineBoxes != null) {
                                // The proposal and the result are stored for the reuse check at
                                // the top of this method.
                                this.lineBoxes.SetMeasuredConstraint(proposedSize);
                                this.lineBoxes.SetMeasuredSize(size3);
                            }

                            returnGetPreferredSize = size3;

                        } else {
                            System.Drawing.Size size4 = this.LayoutAndDraw(p1, new System.Drawing.Rectangle(0, 0, proposedSize.Width, proposedSize.Height), false);

                            p1.Dispose();
                            p0.Dispose();

                            if (this.lineBoxes != null) {
                                this.lineBoxes.SetMeasuredConstraint(proposedSize);
                                this.lineBoxes.SetMeasuredSize(size4);
                            }

                            returnGetPreferredSize = size4;
                        }
                    }
                } else {
                    // An unbounded or empty proposal gets the natural content size.
                    returnGetPreferredSize = new System.Drawing.Size(this.ContentWidth, this.ContentHeight);
                }
            }
            else if (proposedSize.Width > 0 && proposedSize.Width < this.ContentWidth) {

                // Without AutoSize, a proposal narrower than the natural width is measured at that
                // width with unbounded height, on a bitmap one pixel high.
                System.Drawing.Bitmap p0 = new System.Drawing.Bitmap(proposedSize.Width, 1);
                System.Drawing.Graphics p1 = System.Drawing.Graphics.FromImage(p0);

                if (this.lineBoxes != null)
                    this.lineBoxes.Clear();

                System.Drawing.Size size = this.LayoutAndDraw(p1, new System.Drawing.Rectangle(0, 0, proposedSize.Width, int.MaxValue), false);

                p1.Dispose();
                p0.Dispose();

                returnGetPreferredSize = size;
            }
            else {
                // Otherwise the natural content size is returned, even when it is wider than the
                // proposal.
                returnGetPreferredSize = new System.Drawing.Size(this.ContentWidth, this.ContentHeight);
            }

            return returnGetPreferredSize;
        }

        /// <summary>
        /// Returns the Size of this label for a given width.
        /// </summary>
        /// <param name="width"></param>
        public System.Drawing.Size MeasureForWidth(int width) 
        {
            // Uses the control's own graphics for its DPI and disposes it afterwards.
            System.Drawing.Graphics graphics = this.CreateGraphics();

            try {
                return this.MeasureForWidthOn(width, graphics);
            } finally {
                graphics.Dispose();
            }
        }

        /// <summary>
        /// Returns the Size of this label for a given width.
        /// </summary>
        /// <param name="width"></param>
        /// <param name="target"></param>
        public System.Drawing.Size MeasureForWidthOn(int width, System.Drawing.Graphics target)
        {
            // Measures on a 1×1 bitmap carrying target's DPI, so target itself is left untouched.
            // The layout is rebuilt for the given width and stays in lineBoxes, and Size.Empty is
            // returned when nothing has been parsed.
            if (this.textBlock != null) {
                System.Drawing.Bitmap image = new System.Drawing.Bitmap(1, 1);
                image.SetResolution(target.DpiX, target.DpiY);
                System.Drawing.Graphics temporaryGraphics = System.Drawing.Graphics.FromImage(image);

                if (this.lineBoxes != null)
                    this.lineBoxes.Clear();

                System.Drawing.Size returnTemporaryGraphics = this.LayoutAndDraw(
                    temporaryGraphics,
                    new System.Drawing.Rectangle(0, 0, width, int.MaxValue),
                    false
                    );

                temporaryGraphics.Dispose();
                image.Dispose();

                return returnTemporaryGraphics;
            }

            return System.Drawing.Size.Empty;
        }

        /// <summary>
        /// Handles resize ...
        /// </summary>
        /// <param name="e"></param>
        protected override void OnResize(System.EventArgs e) {
            // A new width invalidates the flow; ResizeRedraw has already arranged for the repaint
            // that rebuilds it.
            if (this.lineBoxes != null)
                this.lineBoxes.Clear();

            base.OnResize(e);
        }

        /// <summary>
        /// Handles dispatching Link click events
        /// </summary>
        /// <param name="eventSource"></param>
        protected virtual void OnLinkClicked(PageInfo eventSource) {
            if (this.linkClicked != null)
                this.linkClicked(this, new PageInfoEventArgs(eventSource));
        }

        protected override void OnMouseUp(System.Windows.Forms.MouseEventArgs e) {
            base.OnMouseUp(e);

            // Any mouse button released over a link raises LinkClicked.
            PageInfo clickedControl = this.FindLinkAt(e);

            if (clickedControl != null)
                this.OnLinkClicked(clickedControl);
        }

        private PageInfo FindLinkAt(System.Windows.Forms.MouseEventArgs e) {
            // Finds the first line whose vertical span contains the point, including both edges,
            // and checks only that line for link nodes. If nothing is found there, it falls back
            // to LineBoxes.FindNodeAt.
            if (this.lineBoxes != null) {
                foreach (HtmlLine section in this.lineBoxes) {
                    if (e.Y < section.GetTop() || e.Y > section.GetTop() + section.GetHeight()) {
                        continue;
                    }
                    foreach (StyledLabel fontNode in section.Nodes) {
                        if (fontNode.GetImage() != null && fontNode.GetBounds().Contains(e.X, e.Y)) {
                            return fontNode.GetImage();
                        }
                    }
                    break;
                }

                StyledLabel fontNode2 = this.lineBoxes.FindNodeAt(e.X, e.Y);

                if (fontNode2 != null && fontNode2.GetImage() != null) {
                    return fontNode2.GetImage();
                }
            }

            return null;
        }

        private void SetLinkCursor(System.Windows.Forms.Cursor cursor) {
            // The cursor is remembered only when a link cursor is applied; a null argument
            // restores it. Applying the same cursor twice does nothing, so the saved cursor is not
            // overwritten.
            if (this.activeCursor != cursor) {
                this.activeCursor = cursor;

                if (cursor != null) {
                    this.savedCursor = this.Cursor;
                    this.Cursor = cursor;

                } else {
                    this.Cursor = this.savedCursor;
                }
            }
        }

        /// <summary>
        /// Measures text in a font node to find the maximum number of characters that fit in a particular space (in display units).
        /// </summary>
        /// <param name="measureGraphics"></param>
        /// <param name="targetNode"></param>
        /// <param name="freeSpace"></param>
        internal int FitCharacterCount(System.Drawing.Graphics measureGraphics, StyledLabel targetNode, float freeSpace)
        {
            // GDI+ uses a typographic format that counts trailing spaces and does not clip,
            // matching how DrawNode draws.
            if (this.useGdiPlus) {
                if (this.measureFormat == null) {
                    this.measureFormat = new System.Drawing.StringFormat(System.Drawing.StringFormat.GenericTypographic);
                    this.measureFormat.FormatFlags = System.Drawing.StringFormatFlags.MeasureTrailingSpaces | System.Drawing.StringFormatFlags.NoClip;
                }

                // Tries the longest prefix shorter than the whole text first, down to the empty
                // prefix. Example: "hello" at 10 px per character with 32 px free tries 40, then
                // 30, and returns 3 ("hel"); -1 means not even the empty prefix fitted.
                for (int i = targetNode.GetText().Length - 1; i >= 0; i--) {

                    System.Drawing.SizeF sizef = measureGraphics.MeasureString(
                        targetNode.GetText().Substring(0, i),
                        targetNode.getFont(),
                        int.MaxValue,
                        this.measureFormat);

                    if (sizef.Width > freeSpace)
                        continue;

                    return i;
                }
            } else {
                // The GDI path handles only point-sized fonts; for other units it returns -1.
                if (targetNode.GetUnit() == System.Drawing.GraphicsUnit.Point) {
                    // Converts the point size to pixels for this DPI (for example, 9 pt at 96 DPI
                    // gives 12 px) and updates the node's font when the value differs.
                    float curFontVertOffset = (targetNode.getSize() / 72f) * measureGraphics.DpiY;

                    if (curFontVertOffset != targetNode.pixelSize)
                        targetNode.ApplyPixelSize(curFontVertOffset);

                    for (int i = targetNode.GetText().Length - 1; i >= 0; i--) {

                        System.Drawing.Size sizef = System.Windows.Forms.TextRenderer.MeasureText(
                            measureGraphics,
                            targetNode.GetText().Substring(0, i),
                            targetNode.getFont(),
                            new System.Drawing.Size(0, 0),
                            measureFlags);

                        if (sizef.Width > freeSpace)
                            continue;

                        return i;
                    }
                }
            }

            return -1;
        }
        #region ISupportInitialize Members

        /// <summary>
        /// Suspends parsing until EndInit is called.
        /// </summary>
        public void BeginInit()
        {
            // Until EndInit, Reparse only clears the layout, so settings from designer code don't
            // each trigger a parse.
            this.initializing = true;
        }
        /// <summary>
        /// Resumes parsing and parses any pending text.
        /// </summary>
        public void EndInit()
        {
            // Parses only when the text is non-empty under the invariant-culture compare; empty
            // text leaves the document unparsed.
            this.initializing = false;

            if ((String.Compare(
                this.text,
                @"",
                false,
                System.Globalization.CultureInfo.InvariantCulture) != 0))
                
                this.Reparse();
        }
 
        #endregion
        /// <summary>
        /// This is called to tell the control that something has changed in the way
        /// the HTML should be rendered, and so we recreate our cachced format, 
        /// parser, etc.
        /// </summary>
        private void Reparse()
        {
            // Only contentWidth is reset, and it alone serves as the stale flag. The hover node is
            // forgotten because its nodes are about to be replaced.
            this.contentWidth = -1;
            this.hoverNode = null;

            // Blur work is cancelled only when a layout existed; QueueBlurRendering cancels again
            // before it queues.
            if (this.lineBoxes != null) {
                this.lineBoxes.Clear();

                if (this.blurRenderer != null) {
                    this.blurRenderer.Cancel(this);
                }
            }

            if (this.initializing == false) {
                string returnAreaName = this.text;

                this.LoadDocument(returnAreaName);
                // Keeps the parse errors of the new block for GetLinks.
                this.parseErrors = this.textBlock.parseErrors;

                // if label is sized zero it won't render, we need
                // to set an initial size to get content populated

                if (this.AutoSize) {
                    // Setting Size here goes through SetBoundsCore, which may replace the 1×1 with
                    // the measured content size.
                    if (this.Width == 0 || this.Height == 0) {
                        if (this.textBlock.Nodes().Count > 0) {
                            this.Size = new System.Drawing.Size(1, 1);
                        }
                    }
                }

                // Invalidate the cached measurements (the PreferredSize in particular)
                // when the parser is invalidated.

                this.ResetMeasurements();
                // Runs after ResetMeasurements; QueueBlurRendering relies on textBlock, which
                // LoadDocument has just set.
                this.QueueBlurRendering();
                this.Invalidate();
            }
        }

        internal void LoadDocument(string html) {
            // A new block is built from the current text, font, wrap characters and default
            // justification each time; nothing is carried over from the old one.
            this.textBlock = new HtmlTextBlock(this, html, this.Font, this.wrapCharacters.ToCharArray(), this.textJustification);
        }

        /// <summary>
        /// Uses a half-open vertical span [top, top + height), unlike FindLinkAt, and checks every
        /// line before falling back to LineBoxes.FindNodeAt.
        /// </summary>
        private StyledLabel FindNodeAt(int x, int y) {
            if (this.lineBoxes == null) {
                return null;
            }

            foreach (HtmlLine current in this.lineBoxes) {
                if (y < current.GetTop() || y >= current.GetTop() + current.GetHeight())
                    continue;

                foreach (StyledLabel current2 in current.Nodes) {
                    System.Drawing.RectangleF rectangleF = current2.GetBounds();

                    if (rectangleF.Contains((float)x, (float)y)) {
                        return current2;
                    }
                }
            }

            return this.lineBoxes.FindNodeAt(x, y);
        }
        protected override void OnMouseHover(System.EventArgs e) {
            base.OnMouseHover(e);
            if (this.linkMouseHover != null) {
                // The hit test uses the current cursor position, because hover events carry no
                // coordinates.
                System.Drawing.Point point = this.PointToClient(System.Windows.Forms.Control.MousePosition);
                StyledLabel fontNode = this.FindNodeAt(point.X, point.Y);

                if (fontNode != null && this.linkMouseHover != null) {
                    // The synthetic mouse args use -1 clicks and zero wheel delta.
                    System.Windows.Forms.MouseEventArgs mouseEventArgs = new System.Windows.Forms.MouseEventArgs(System.Windows.Forms.Control.MouseButtons, -1, point.X, point.Y, 0);
                    LinkEventArgs hlabelEventArgs = new LinkEventArgs(fontNode.GetText(), fontNode.XmlNode(), fontNode.GetImage(), mouseEventArgs);

                    this.linkMouseHover(this, hlabelEventArgs);
                }
            }
        }

        protected override void OnMouseLeave(System.EventArgs e) {
            System.Windows.Forms.MouseEventArgs mouseEventArgs;
            base.OnMouseLeave(e);

            // Any open tooltip is reported closed and deactivated when the mouse leaves the
            // control.
            if (this.toolTip != null) {
                if (this.toolTip.Active && this.tooltipClosed != null) {
                    this.tooltipClosed(this, null);
                }

                this.toolTip.Active = false;
            }

            if (this.hoverNode != null) {
                // Leaving is reported with coordinates -1,-1, since the mouse is outside the
                // control.
                mouseEventArgs = new System.Windows.Forms.MouseEventArgs(System.Windows.Forms.Control.MouseButtons, -1, -1, -1, 0);

                this.RaiseLinkMouseLeave(mouseEventArgs, this.hoverNode);

                if (this.hoverNode.GetImage() != null)
                    this.SetLinkCursor(null);

                this.hoverNode = null;
            }
        }

        protected override void OnMouseMove(System.Windows.Forms.MouseEventArgs e) {
            bool flag = false;

            base.OnMouseMove(e);
            // Enter and leave are raised only when the node under the mouse changes; a move event
            // fires for every move over a node.
            StyledLabel fontNode = this.FindNodeAt(e.X, e.Y);

            if (fontNode != this.hoverNode) {
                if (this.hoverNode != null) {
                    // When the old and new nodes carry the same tooltip value, the tooltip stays
                    // open and is not re-requested.
                    if (fontNode != null && fontNode.ToolTip() != null && this.hoverNode.ToolTip() != null && this.hoverNode.ToolTip() == fontNode.ToolTip()) {
                        flag = true;
                    } else {
                        if (this.toolTip.Active && this.tooltipClosed != null) {
                            this.tooltipClosed(this, null);
                        }

                        this.toolTip.Active = false;
                    }

                    // Re-arms the control's mouse tracking so MouseHover can fire again for the
                    // new node.
                    this.ResetMouseEventArgs();

                    this.RaiseLinkMouseLeave(e, this.hoverNode);

                    if (this.hoverNode.GetImage() != null) {
                        this.SetLinkCursor(null);
                    }
                }

                if (fontNode != null) {
                    if (fontNode.ToolTip() == null) {
                        if (this.toolTip.Active && this.tooltipClosed != null) {
                            this.tooltipClosed(this, null);
                        }

                        this.toolTip.Active = false;

                    } else if (!flag) {
                        // A tooltipRequest handler is called first; unless it sets Handled,
                        // hargs.Name is shown as the tooltip text.
                        if (this.tooltipRequest != null) {	// this event will block the standard tooltip
                            ElementEventArgs hargs = new ElementEventArgs(fontNode.ToolTip(), new System.Drawing.Point(e.X, e.Y), fontNode.XmlNode());
                            this.tooltipRequest(this, hargs);

                            if (!hargs.Handled){ // the handler supplies the tooltip text
                                this.toolTip.SetToolTip(this, hargs.Name);
                                this.toolTip.Active = true;
                            }
                        } else {
                            this.toolTip.SetToolTip(this, fontNode.ToolTip());
                            this.toolTip.Active = true;
                        }
                    }

                    this.ResetMouseEventArgs();

                    this.RaiseLinkMouseEnter(e, fontNode);
                    // Link nodes switch to the hand cursor, and the previous cursor is restored
                    // when the mouse leaves the link.
                    if (fontNode.GetImage() != null) {
                        this.SetLinkCursor(System.Windows.Forms.Cursors.Hand);
                    }
                }

                this.hoverNode = fontNode;
            }

            if (fontNode != null) {
                this.RaiseLinkMouseMove(e, fontNode);
            }
        }

        internal void RaiseResourceRequest(ref PageLayoutEventArgs e) {
            if (this.resourceRequest != null) {
                this.resourceRequest(this, e);
            }
        }

        private void RaiseLinkMouseEnter(System.Windows.Forms.MouseEventArgs e, StyledLabel node) {
            if (this.linkMouseEnter != null) {
                LinkEventArgs hlabelEventArgs = new LinkEventArgs(node.GetText(), node.XmlNode(), node.GetImage(), e);

                this.linkMouseEnter(this, hlabelEventArgs);
            }
        }

        private void RaiseLinkMouseLeave(System.Windows.Forms.MouseEventArgs e, StyledLabel node) {
            if (this.linkMouseLeave != null) {
                LinkEventArgs hlabelEventArgs = new LinkEventArgs(node.GetText(), node.XmlNode(), node.GetImage(), e);
                this.linkMouseLeave(this, hlabelEventArgs);
            }
        }

        private void RaiseLinkMouseMove(System.Windows.Forms.MouseEventArgs e, StyledLabel node) {
            if (this.linkMouseMove != null) {
                LinkEventArgs hlabelEventArgs = new LinkEventArgs(node.GetText(), node.XmlNode(), node.GetImage(), e);
                this.linkMouseMove(this, hlabelEventArgs);
            }
        }

        /// <summary>
        /// A public hit test with no mouse args attached; it returns null when no node lies at the
        /// point.
        /// </summary>
        public LinkEventArgs GetLinkInfoAt(int x, int y) {
            StyledLabel fontNode = this.FindNodeAt(x, y);

            if (fontNode != null) {
                return new LinkEventArgs(fontNode.GetText(), fontNode.XmlNode(), fontNode.GetImage(), null);
            }

            return null;
        }

        /// <summary>
        /// Queues a blur image for every text node that needs one. Work already queued for this
        /// control is cancelled first.
        /// </summary>
        private void QueueBlurRendering() {
            System.Drawing.Graphics graphics = null;
            System.Drawing.Bitmap image = null;

            if (this.blurRenderer != null) {
                this.blurRenderer.Cancel(this);
            }

            foreach (StyledLabel current in this.textBlock.Nodes()) {
                // Skipped are nodes where HasNoImagePaint() is false, nodes without a blur node,
                // and nodes with empty text, SpaceText() or the line-break marker.
                if (!current.HasNoImagePaint() || current.GetBlurNode() == null || current.GetText().Length <= 0
                    || current.GetText() == App2.ResourceStrings.SpaceText() || current.GetText() == App2.ResourceStrings.LineBreakMarker()
                    ) {
                    continue;
                }

                if (this.blurRenderer == null) {
                    this.blurRenderer = BlurRenderer.Instance();
                }

                current.GetBlurNode().TextHint = this.TextRendering;
                // Blur is rendered at DpiInfo.GetDPI() on both axes, independently of the graphics
                // it is later drawn on.
                current.GetBlurNode().BaseDpiY = DpiInfo.GetDPI();
                current.GetBlurNode().BaseDpiX = current.GetBlurNode().BaseDpiY;
                current.GetBlurNode().UseDrawString = this.useGdiPlus;

                // if its zero, we just got inserted and need to have our
                // font metrics calculated
                if (current.GetFontMetrics().TextHeight == 0) {
                    if (graphics == null) {
                        image = new System.Drawing.Bitmap(1, 1, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
                        image.SetResolution(current.GetBlurNode().BaseDpiX, current.GetBlurNode().BaseDpiY);
                        graphics = System.Drawing.Graphics.FromImage(image);
                    }

                    current.CacheFontMetrics(graphics, this.useGdiPlus);
                    current.SetOffset(current.MeasureTextWidth(graphics, this.useGdiPlus));
                }

                // Each queued node gets a fresh, unsignalled gate before it is queued.
                current.GetBlurNode().RenderGate = new System.Threading.ManualResetEvent(false);
                current.GetBlurNode().Queue(this.blurRenderer, current, current.GetBlurNode().BaseDpiX, current.GetBlurNode().BaseDpiY);
            }

            if (graphics != null) {
                graphics.Dispose();
                image.Dispose();
            }
        }

        /// <summary>
        /// Drops the flow and repaints; nothing happens when no layout exists yet.
        /// </summary>
        internal void ClearLayout() {
            if (this.lineBoxes != null) {
                this.lineBoxes.Clear();
                this.Invalidate();
            }
        }
                
        // Flags for GDI text measuring and drawing.
        static HtmlLabel()
        {
            // NoPrefix keeps '&' literal, SingleLine stops TextRenderer from wrapping on its own,
            // and NoPadding removes its side padding so measured widths match drawn glyphs. The
            // Preserve flags keep the clip and translation set by OnPaint.
            TextFormatFlags textFormatFlags;
            TextFormatFlags textFormatFlags2 = TextFormatFlags.ExternalLeading;

            textFormatFlags = textFormatFlags2 | TextFormatFlags.NoClipping;
            textFormatFlags = textFormatFlags | TextFormatFlags.NoPrefix;
            textFormatFlags = textFormatFlags | TextFormatFlags.SingleLine;
            textFormatFlags = textFormatFlags | TextFormatFlags.PreserveGraphicsClipping;
            textFormatFlags = textFormatFlags | TextFormatFlags.PreserveGraphicsTranslateTransform;
            textFormatFlags = textFormatFlags | TextFormatFlags.NoPadding;

            measureFlags = textFormatFlags;
        }

        /// <summary>
        /// Raised by RaiseResourceRequest with the event args passed on unchanged.
        /// </summary>
        public delegate void ResourceRequestHandler(object sender, PageLayoutEventArgs e);
        /// <summary>
        /// Shared by the link enter, leave, move and hover events.
        /// </summary>
        public delegate void LinkMouseHandler(object sender, LinkEventArgs e);
        /// <summary>
        /// Raised from OnMouseMove before a node's tooltip is shown; setting Handled on the args
        /// stops the tooltip.
        /// </summary>
        public delegate void TooltipRequestHandler(object sender, ElementEventArgs e);
    }  
}
