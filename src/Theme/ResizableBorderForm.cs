/*
 * Provides a borderless form that the user can move by dragging its background controls and, when
 * Resizable is set, resize by dragging a 6-pixel band around its edges. OnLoad subscribes the drag
 * handlers down the control tree: the content panel's tree only when resizable, otherwise the
 * whole form. OnFormClosing removes them from the same tree, and mouseHooked keeps the two in
 * step. The resize handlers sit on the form's own mouse events. Hovering over the edge band picks
 * an edge and cursor, mouse down freezes the start size and screen point, and later moves
 * recompute the bounds from those until mouse up. A static console handle is shared by every
 * instance and passed on at load when set.
 */
namespace Theme {
    using System.Windows.Forms;
    using System.ComponentModel;
    using System.Drawing;
    using System;
    using System.Drawing.Drawing2D;
    public class ResizableBorderForm : Form {
        /// <summary>
        /// Backing field for Resizable; the setter also rearranges padding, so change it through
        /// the property.
        /// </summary>
        private bool resizable = false;
        /// <summary>
        /// True from a mouse down on a hooked control until the next mouse up or click; while set,
        /// mouse moves drag the form.
        /// </summary>
        private bool isDragging = false;
        /// <summary>
        /// Records whether the drag handlers are subscribed, so OnLoad never subscribes them twice
        /// and OnFormClosing only removes handlers that were added.
        /// </summary>
        private bool mouseHooked = false;
        /// <summary>
        /// Cursor position at the start of a drag, in the coordinates of the control that received
        /// the mouse down.
        /// </summary>
        private Point dragOffset = new Point();
        /// <summary>
        /// Shared by every instance of the form; zero means no handle has been set.
        /// </summary>
        private static IntPtr consoleHandle = IntPtr.Zero;
        private const int HeaderHeight = 35;
        private int counter = 0;
        /// <summary>
        /// Edge under the cursor as last computed by UpdateHoverEdge; copied to activeEdge on mouse
        /// down.
        /// </summary>
        private ResizeEdge hoverEdge = ResizeEdge.None;
        /// <summary>
        /// Edge being dragged; None means no resize is in progress, so mouse moves only update the
        /// hover edge.
        /// </summary>
        private ResizeEdge activeEdge = ResizeEdge.None;
        /// <summary>
        /// Cursor screen position and form size at the mouse down that started a resize; every
        /// later move computes bounds from these, so each result depends only on the total distance
        /// moved since the press.
        /// </summary>
        private Point resizeOrigin = new Point();
        private Size resizeStartSize = new Size();
        private IContainer components = null;
        private ImageList imageList;
        /// <summary>
        /// Protected so derived forms can reach them; InitializeComponent creates both, and the
        /// Resizable setter needs them to exist.
        /// </summary>
        protected TransparentUserControl bottomPanel;
        protected TransparentUserControl contentPanel;
        [Category("Contoso")]
        [Description("Whether or not this form can be resized.")]
        [DefaultValue(false)]
        public bool Resizable {
            get {
                bool value = resizable;
                return value;
            }
            // Keeps the visible inset at 6 pixels either way. When resizable, the form's own
            // 6-pixel padding leaves a ring of bare form surface that receives the resize mouse
            // events, so the panels drop their side padding; otherwise the form has none and the
            // panels carry it. Example, left side: resizable gives 6 from the form plus 0 from
            // contentPanel, not resizable gives 0 plus 6.
            set {
                resizable = value;
                bool isResizable = resizable;
                if (isResizable) {
                    this.Padding = new Padding(6);
                    contentPanel.Padding = new Padding(0, 0, 0, 3);
                    bottomPanel.Padding = new Padding(0, 0, 0, 0);
                } else {
                    this.Padding = new Padding(0);
                    contentPanel.Padding = new Padding(6, 6, 6, 3);
                    bottomPanel.Padding = new Padding(6, 0, 6, 6);
                }
            }
        }
        /// <summary>
        /// Static, so a value set through any instance applies to every form loaded afterwards;
        /// OnLoad reads it on each load.
        /// </summary>
        [Category("Contoso")]
        [Description("Handle of the ConsoleForm.Instance to aid in opening forms in browser isolation mode.")]
        public static System.IntPtr ConsoleHandle {
            get {
                System.IntPtr handle = consoleHandle;
                return handle;
            }
            set {
                consoleHandle = value;
            }
        }
        public ResizableBorderForm() {
            InitializeComponent();
        }
        /// <summary>
        /// Starts a drag from any hooked control. e.Location is relative to the control that raised
        /// the event, and OnBorderMouseMove subtracts it from a later position in the same
        /// coordinates, so the control's own offset inside the form cancels out.
        /// </summary>
        protected virtual void OnBorderMouseDown(object sender, MouseEventArgs e) {
            isDragging = true;
            dragOffset = e.Location;
        }
        protected virtual void OnBorderMouseUp(object sender, MouseEventArgs e) {
            isDragging = false;
        }
        /// <summary>
        /// Keeps the grabbed point under the cursor. With no system border the form's client origin
        /// is its Location, so the new Location is the old one plus (e.Location - dragOffset).
        /// Example: form at (100,100), drag started at (5,5) in a child, mouse now reported at
        /// (35,5): PointToScreen gives (135,105), the form moves to (130,100), and the next event,
        /// reported again at (5,5), leaves it there.
        /// </summary>
        protected virtual void OnBorderMouseMove(object sender, MouseEventArgs e) {
            bool dragging = isDragging;
            if (dragging) {
                Point screenPoint = this.PointToScreen(e.Location);
                this.Location = new Point(screenPoint.X - dragOffset.X, screenPoint.Y - dragOffset.Y);
            }
        }
        /// <summary>
        /// Ends a drag on a click as well, so either a mouse up or a click releases it.
        /// </summary>
        private void OnBorderClick(object sender, EventArgs e) {
            isDragging = false;
        }
        /// <summary>
        /// Hooks before base.OnLoad raises Load, covering the controls that exist at this point;
        /// controls added later are not hooked. A resizable form hooks only contentPanel's tree, so
        /// presses on the bare edge band go to the resize handlers instead of starting a drag; a
        /// fixed form hooks everything, including the form itself.
        /// </summary>
        protected override void OnLoad(EventArgs e) {
            bool notHooked = !mouseHooked;
            bool isResizable;
            if (notHooked) {
                isResizable = this.Resizable;
                if (isResizable) {
                    this.HookMouseEvents(contentPanel);
                } else {
                    this.HookMouseEvents(this);
                }
                mouseHooked = true;
            }
            // The handle is passed on only after it has been set to a nonzero value.
            bool hasConsole = consoleHandle != System.IntPtr.Zero;
            if (hasConsole) {
                Concurrency.HandleRegistry.tbf(consoleHandle);
            }
            base.OnLoad(e);
        }
        /// <summary>
        /// base.OnFormClosing runs first so FormClosing handlers can set e.Cancel; a cancelled
        /// close leaves the handlers subscribed because the form stays open. Unhooking takes the
        /// same Resizable branch as OnLoad, so it removes the handlers from the tree that received
        /// them only if Resizable still has its value from load.
        /// </summary>
        protected override void OnFormClosing(FormClosingEventArgs e) {
            base.OnFormClosing(e);
            bool hooked = mouseHooked && !e.Cancel;
            if (hooked) {
                bool isResizable = this.Resizable;
                if (isResizable) {
                    this.UnhookMouseEvents(contentPanel);
                } else {
                    this.UnhookMouseEvents(this);
                }
                mouseHooked = false;
            }
        }
        /// <summary>
        /// Walks the control tree depth first. A control with the excluded name, or any
        /// GradientButton, is skipped together with all of its children, so pressing it never
        /// starts a drag. Other controls get the handlers only if they are of one of the listed
        /// types; a LinkLabel is left out of the Label case, but the walk still continues into the
        /// children of every control that is not excluded.
        /// </summary>
        protected void HookMouseEvents(System.Windows.Forms.Control control) {
            bool excluded = control.Name == App2.ResourceStrings.ajnm() || control is App.Components.GradientButton;
            if (excluded) { } else {
                bool draggable = control is System.Windows.Forms.Form || control is UserControl || control is Panel || control is Label && !(control is LinkLabel) || control is PictureBox || control is App.Components.MessageTextBox;
                if (draggable) {
                    control.MouseDown += new MouseEventHandler(this.OnBorderMouseDown);
                    control.MouseMove += new MouseEventHandler(this.OnBorderMouseMove);
                    control.MouseUp += new MouseEventHandler(this.OnBorderMouseUp);
                    control.Click += new EventHandler(this.OnBorderClick);
                }
                foreach (System.Windows.Forms.Control child in control.Controls) {
                    this.HookMouseEvents(child);
                }
            }
        }
        /// <summary>
        /// Must mirror HookMouseEvents exactly, since the same exclusion and type tests decide
        /// which controls lose the handlers. Removing with a new delegate works because delegates
        /// to the same method on the same instance compare equal.
        /// </summary>
        protected void UnhookMouseEvents(System.Windows.Forms.Control control) {
            bool excluded = control.Name == App2.ResourceStrings.ajnm() || control is App.Components.GradientButton;
            if (excluded) { } else {
                bool draggable = control is System.Windows.Forms.Form || control is UserControl || control is Panel || control is Label && !(control is LinkLabel) || control is PictureBox || control is App.Components.MessageTextBox;
                if (draggable) {
                    control.MouseDown -= new MouseEventHandler(this.OnBorderMouseDown);
                    control.MouseMove -= new MouseEventHandler(this.OnBorderMouseMove);
                    control.MouseUp -= new MouseEventHandler(this.OnBorderMouseUp);
                    control.Click -= new EventHandler(this.OnBorderClick);
                }
                foreach (System.Windows.Forms.Control child in control.Controls) {
                    this.UnhookMouseEvents(child);
                }
            }
        }
        private void OnFormMouseLeave(object sender, EventArgs e) {
            this.Cursor = Cursors.Default;
        }
        /// <summary>
        /// While no edge is active, moves only update the hover edge and cursor; after a mouse down
        /// on an edge, moves resize the form instead.
        /// </summary>
        private void OnFormMouseMove(object sender, MouseEventArgs e) {
            bool isResizable = this.Resizable;
            if (isResizable) {
                bool notResizing = activeEdge == ResizeEdge.None;
                if (notResizing) {
                    this.UpdateHoverEdge(e);
                } else {
                    this.ResizeToMouse(e);
                }
            }
        }
        /// <summary>
        /// Freezes the edge chosen by the last hover update together with the cursor's screen point
        /// and the form's size; ResizeToMouse measures everything from these.
        /// </summary>
        private void OnFormMouseDown(object sender, MouseEventArgs e) {
            bool isResizable = this.Resizable;
            if (isResizable) {
                activeEdge = hoverEdge;
                resizeOrigin = this.PointToScreen(e.Location);
                resizeStartSize = this.Size;
            }
        }
        /// <summary>
        /// Releasing the button ends the resize, so later moves go back to hover tracking.
        /// </summary>
        private void OnFormMouseUp(object sender, MouseEventArgs e) {
            bool isResizable = this.Resizable;
            if (isResizable) {
                activeEdge = ResizeEdge.None;
            }
        }
        /// <summary>
        /// Classifies the cursor against 6-pixel bands on each side, testing corners first, so a
        /// point in both a side band and the top or bottom band picks the diagonal. Coordinates are
        /// form-relative, which without a system border match Width and Height. Example with Width
        /// 407: X below 6 is left, X of 401 or more is right, six pixels each, matching the padding
        /// set by Resizable.
        /// </summary>
        private void UpdateHoverEdge(MouseEventArgs e) {
            Point location = e.Location;
            bool nearLeft = location.X < 6;
            location = e.Location;
            bool nearRight = location.X > this.Width - 7;
            location = e.Location;
            bool nearTop = location.Y < 6;
            location = e.Location;
            bool nearBottom = location.Y > this.Height - 7;
            bool onLeft = nearLeft;
            if (onLeft) {
                bool onTop = nearTop;
                if (onTop) {
                    hoverEdge = ResizeEdge.TopLeft;
                    this.Cursor = Cursors.SizeNWSE;
                } else {
                    bool onBottom = nearBottom;
                    if (onBottom) {
                        hoverEdge = ResizeEdge.BottomLeft;
                        this.Cursor = Cursors.SizeNESW;
                    } else {
                        hoverEdge = ResizeEdge.Left;
                        this.Cursor = Cursors.SizeWE;
                    }
                }
            } else {
                bool onRight = nearRight;
                if (onRight) {
                    bool onTop = nearTop;
                    if (onTop) {
                        hoverEdge = ResizeEdge.TopRight;
                        this.Cursor = Cursors.SizeNESW;
                    } else {
                        bool onBottom = nearBottom;
                        if (onBottom) {
                            hoverEdge = ResizeEdge.BottomRight;
                            this.Cursor = Cursors.SizeNWSE;
                        } else {
                            hoverEdge = ResizeEdge.Right;
                            this.Cursor = Cursors.SizeWE;
                        }
                    }
                } else {
                    bool onTop = nearTop;
                    if (onTop) {
                        hoverEdge = ResizeEdge.Top;
                        this.Cursor = Cursors.SizeNS;
                    } else {
                        bool onBottom = nearBottom;
                        if (onBottom) {
                            hoverEdge = ResizeEdge.Bottom;
                            this.Cursor = Cursors.SizeNS;
                        } else {
                            this.Cursor = Cursors.Default;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Suspends layout on the whole tree so that setting Left and then Width, or Top and then
        /// Height, does not lay out the children after each single step.
        /// </summary>
        private void SuspendLayoutRecursive(System.Windows.Forms.Control control) {
            control.SuspendLayout();
            foreach (System.Windows.Forms.Control child in control.Controls) {
                SuspendLayoutRecursive(child);
            }
        }
        /// <summary>
        /// ResumeLayout() with no argument performs any pending layout, so each control lays out
        /// once after the new bounds are in place.
        /// </summary>
        private void ResumeLayoutRecursive(System.Windows.Forms.Control control) {
            control.ResumeLayout();
            foreach (System.Windows.Forms.Control child in control.Controls) {
                ResumeLayoutRecursive(child);
            }
        }
        /// <summary>
        /// Right and bottom edges grow the size by the total movement since the press. Left and top
        /// edges set the position to the cursor's own screen coordinate and shrink the size by the
        /// movement. Example, top edge: start height 286, press at screen Y 300, cursor now at 280,
        /// so delta.Y is -20, Top becomes 280 and Height 306.
        /// </summary>
        private void ResizeToMouse(MouseEventArgs e) {
            Point screenPoint = this.PointToScreen(e.Location);
            Point delta = new Point(screenPoint.X - resizeOrigin.X, screenPoint.Y - resizeOrigin.Y);
            SuspendLayoutRecursive(this);
            try {
                ResizeEdge edge = activeEdge;
                ResizeEdge current = edge;
                switch (current) {
                    case ResizeEdge.Left: {
                            this.Left = resizeOrigin.X + delta.X;
                            this.Width = resizeStartSize.Width - delta.X;
                            break;
                        }

                    case ResizeEdge.Right: {
                            this.Width = resizeStartSize.Width + delta.X;
                            break;
                        }

                    case ResizeEdge.Top: {
                            this.Top = resizeOrigin.Y + delta.Y;
                            this.Height = resizeStartSize.Height - delta.Y;
                            break;
                        }

                    case ResizeEdge.Bottom: {
                            this.Height = resizeStartSize.Height + delta.Y;
                            break;
                        }

                    case ResizeEdge.TopLeft: {
                            this.Top = resizeOrigin.Y + delta.Y;
                            this.Height = resizeStartSize.Height - delta.Y;
                            this.Left = resizeOrigin.X + delta.X;
                            this.Width = resizeStartSize.Width - delta.X;
                            break;
                        }

                    case ResizeEdge.TopRight: {
                            this.Top = resizeOrigin.Y + delta.Y;
                            this.Height = resizeStartSize.Height - delta.Y;
                            this.Width = resizeStartSize.Width + delta.X;
                            break;
                        }

                    case ResizeEdge.BottomLeft: {
                            this.Height = resizeStartSize.Height + delta.Y;
                            this.Left = resizeOrigin.X + delta.X;
                            this.Width = resizeStartSize.Width - delta.X;
                            break;
                        }

                    case ResizeEdge.BottomRight: {
                            this.Height = resizeStartSize.Height + delta.Y;
                            this.Width = resizeStartSize.Width + delta.X;
                            break;
                        }
                }
            } finally {
                // Resumed in finally so a failing assignment cannot leave the form's layout
                // suspended.
                ResumeLayoutRecursive(this);
            }
        }
        protected override void OnResize(EventArgs e) {
            base.OnResize(e);
        }
        protected override void OnPaint(PaintEventArgs e) {
            base.OnPaint(e);
        }
        /// <summary>
        /// Paints a layered frame: a 10-pixel vertical gradient band across the top, light lines
        /// along the top and left, then a mid-tone and a dark line along the right and bottom, plus
        /// arcs rounding the corners. Straight lines are drawn with smoothing off and arcs with it
        /// on, keeping the one-pixel lines sharp.
        /// </summary>
        private void PaintBorder(PaintEventArgs e) {
            Color topColor = Color.FromArgb(228, 234, 238);
            Color bottomColor = Color.FromArgb(199, 214, 233);
            Rectangle band = new Rectangle(2, 2, this.Width - 3, 10);
            e.Graphics.SmoothingMode = SmoothingMode.None;
            using (LinearGradientBrush brush = new LinearGradientBrush(band, topColor, bottomColor, LinearGradientMode.Vertical)) {
                e.Graphics.FillRectangle(brush, band);
            }
            {
                Color color = Color.FromArgb(228, 234, 238);
                {
                    Pen pen = new Pen(color);
                    e.Graphics.SmoothingMode = SmoothingMode.None;
                    e.Graphics.DrawLine(pen, 1, 1, this.Width - 3, 1);
                    e.Graphics.DrawLine(pen, 1, 1, 1, this.Height - 3);
                    e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
                    e.Graphics.DrawArc(pen, 2, 2, 12, 12, 180, 90);
                    e.Graphics.DrawArc(pen, 2, this.Height - 16, 15, 15, 90, 90);
                    color = Color.FromArgb(139, 163, 194);
                    pen = new Pen(color);
                    e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
                    e.Graphics.DrawArc(pen, 1, 1, 12, 12, 180, 90);
                    e.Graphics.DrawArc(pen, 1, this.Height - 15, 14, 14, 90, 90);
                    color = Color.FromArgb(139, 163, 194);
                    pen = new Pen(color);
                    e.Graphics.SmoothingMode = SmoothingMode.None;
                    e.Graphics.DrawLine(pen, this.Width - 2, 1, this.Width - 2, this.Height - 2);
                    e.Graphics.DrawLine(pen, 1, this.Height - 2, this.Width - 2, this.Height - 2);
                    e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
                    e.Graphics.DrawArc(pen, this.Width - 16, 1, 13, 13, 270, 90);
                    e.Graphics.DrawArc(pen, this.Width - 20, this.Height - 20, 18, 18, 0, 90);
                    color = Color.FromArgb(70, 82, 97);
                    pen = new Pen(color);
                    e.Graphics.SmoothingMode = SmoothingMode.None;
                    e.Graphics.DrawLine(pen, this.Width - 1, 0, this.Width - 1, this.Height - 1);
                    e.Graphics.DrawLine(pen, 0, this.Height - 1, this.Width - 1, this.Height - 1);
                    e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
                    e.Graphics.DrawArc(pen, this.Width - 17, 0, 15, 16, 280, 80);
                    e.Graphics.DrawArc(pen, this.Width - 16, this.Height - 16, 14, 14, 0, 90);
                    e.Graphics.DrawArc(pen, 0, this.Height - 16, 14, 14, 90, 90);
                    color = Color.FromArgb(139, 163, 194);
                    pen = new Pen(color);
                    e.Graphics.SmoothingMode = SmoothingMode.None;
                    e.Graphics.DrawLine(pen, 0, 0, this.Width - 1, 0);
                    e.Graphics.DrawLine(pen, 0, 0, 0, this.Height - 1);
                }
            }
        }
        /// <summary>
        /// Disposes the container, and with it the image list created on it, before the base form
        /// disposes its controls.
        /// </summary>
        protected override void Dispose(bool disposing) {
            bool disposeComponents = disposing && components != null;
            if (disposeComponents) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        /// <summary>
        /// Builds the default layout: a 32-pixel bottomPanel docked to the bottom and a
        /// contentPanel filling the remaining 254 of the 286-pixel client height. bottomPanel is
        /// added last, so it docks first and contentPanel fills what is left. The form has no
        /// system border, which is why moving and resizing are done in code; the resize handlers
        /// are attached to the form's own mouse events here.
        /// </summary>
        private void InitializeComponent() {
            components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ResizableBorderForm));
            imageList = new ImageList(components);
            contentPanel = new TransparentUserControl();
            bottomPanel = new TransparentUserControl();
            this.SuspendLayout();
            imageList.ImageStream = ((System.Windows.Forms.ImageListStreamer) (resources.GetObject(App2.ResourceStrings.ajnn())));
            imageList.TransparentColor = Color.FromArgb(64, 255, 64);
            imageList.Images.SetKeyName(0, App2.ResourceStrings.ajno());
            imageList.Images.SetKeyName(1, App2.ResourceStrings.ajnp());
            contentPanel.BackColor = Color.FromArgb(0, 170, 210);
            contentPanel.Dock = DockStyle.Fill;
            contentPanel.Location = new Point(0, 0);
            contentPanel.SetLayoutIndex(0);
            contentPanel.Name = App2.ResourceStrings.ajnq();
            contentPanel.Padding = new Padding(6);
            contentPanel.Size = new Size(407, 254);
            contentPanel.TabIndex = 9;
            bottomPanel.BackColor = Color.FromArgb(0, 170, 210);
            bottomPanel.Dock = DockStyle.Bottom;
            bottomPanel.Location = new Point(0, 254);
            bottomPanel.SetLayoutIndex(0);
            bottomPanel.Name = App2.ResourceStrings.ajnr();
            bottomPanel.Padding = new Padding(6, 0, 6, 6);
            bottomPanel.Size = new Size(407, 32);
            bottomPanel.TabIndex = 6;
            this.AutoScaleMode = AutoScaleMode.None;
            this.BackColor = Color.FromArgb(199, 214, 233);
            this.ClientSize = new Size(407, 286);
            this.Controls.Add(contentPanel);
            this.Controls.Add(bottomPanel);
            this.DoubleBuffered = true;
            this.Font = new Font(App2.ResourceStrings.afff(), 8.25f, FontStyle.Regular, GraphicsUnit.Point, ((byte) (0)));
            this.FormBorderStyle = FormBorderStyle.None;
            this.Icon = ((Icon) (resources.GetObject(App2.ResourceStrings.aftb())));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = App2.ResourceStrings.ajns();
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = App2.ResourceStrings.ajnt();
            this.MouseDown += new MouseEventHandler(this.OnFormMouseDown);
            this.MouseLeave += new EventHandler(this.OnFormMouseLeave);
            this.MouseMove += new MouseEventHandler(this.OnFormMouseMove);
            this.MouseUp += new MouseEventHandler(this.OnFormMouseUp);
            this.ResumeLayout(false);
        }
    }
}
