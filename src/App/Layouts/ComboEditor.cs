/*
 * Wraps an OwnerDrawComboBox in a user control that paints a rounded, gradient-filled frame around
 * it. Most public members forward straight to the inner combo, and its events are re-raised with
 * this control as sender, either through private events fed by the Add/Remove methods or through
 * the base OnKeyDown, OnClick and OnKeyPress. The frame look in background_color switches between
 * idle, hover and focused styles, and hover is cleared by a timer that polls the cursor. Height is
 * not free: AdjustComboBoxDimensions derives it from the combo's height on load, on resize and
 * when the combo's size or font changes.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using App.Designers;
using Theme;

namespace App.Layouts
{
    [Designer(typeof(ComboDesigner))]
	public class ComboEditor : TransparentUserControl
    {
        /// <summary>
        /// The combo's width is this control's width minus WidthBorderShowingImage and
        /// RightPaddingComboItemText; its height plus the two text paddings gives this control's
        /// height.
        /// </summary>
        private const int WidthBorderShowingImage = 8;
        private const int RightPaddingComboItemText = 2;
        private const int LeftPaddingComboItemText = 2;
        private const int RightPaddingBorder = 2;

        /// <summary>
        /// Created first in InitializeComponent; every forwarding property below dereferences it,
        /// so none may run before that.
        /// </summary>
        private OwnerDrawComboBox combobox;



        /// <summary>
        /// Edits typed into the combo come back out as this control's TextChanged through
        /// combobox_ControlTextChanged.
        /// </summary>
        [Bindable(true)]
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [EditorBrowsable(EditorBrowsableState.Always)]
        [DefaultValue("")]
        public override string Text { get { return combobox.Text; } set { combobox.Text = value; } }

        [DefaultValue(typeof(Color), "Transparent")]
        public override Color BackColor { get { return base.BackColor; } set { base.BackColor = value; } }



        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string SelectedText { get { return combobox.SelectedText; } set { combobox.SelectedText = value; } }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int SelectionStart { get { return combobox.SelectionStart; } set { combobox.SelectionStart = value; } }

        [Browsable(true)] 
        [EditorBrowsable(EditorBrowsableState.Always)]
        public AutoCompleteMode AutoCompleteMode { get { return combobox.AutoCompleteMode; } set { combobox.AutoCompleteMode = value; } }

        [Browsable(true)] 
        [EditorBrowsable(EditorBrowsableState.Always)]
        public AutoCompleteSource AutoCompleteSource { get { return combobox.AutoCompleteSource; } set { combobox.AutoCompleteSource = value; } }

        [DefaultValue(false)] 
        public bool IsFormatting { get { return combobox.FormattingEnabled; } set { combobox.FormattingEnabled = value; } }

        [DefaultValue(0)] 
        [Localizable(true)]
        public int MaxInputLength { get { return combobox.MaxLength; } set { combobox.MaxLength = value; } }

        /// <summary>
        /// Returns the combo's live Items collection; Content serialization lets the designer write
        /// items straight into it, and FindItem searches it.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [Localizable(true)] 
        [MergableProperty(false)]
        [Editor("System.Windows.Forms.Design.ListControlStringCollectionEditor, System.Design, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a", typeof(System.Drawing.Design.UITypeEditor))]
        public ComboBox.ObjectCollection ItemList { get { return combobox.Items; } }

        [RefreshProperties(RefreshProperties.Repaint)] 
        public ComboBoxStyle ComboStyle { get { return combobox.DropDownStyle; } set { combobox.DropDownStyle = value; } }
        
        [Browsable(false)] 
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int SelectedItemIndex { get { return combobox.SelectedIndex; } set { combobox.SelectedIndex = value; } }

        /// <summary>
        /// Maps to the combo's SelectedItem, not ComboBox.SelectedValue, so it yields the item
        /// object itself.
        /// </summary>
        [Browsable(false)] 
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Bindable(true)]
        public object SelectedValue { get { return combobox.SelectedItem; } set { combobox.SelectedItem = value; } }





        /// <summary>
        /// Private, so callers subscribe only through the Add/Remove methods below; the combobox_
        /// handlers raise them with this control as sender.
        /// </summary>
        private event EventHandler EventSelectedIndexChanged;
        private event EventHandler EventDropDown;
        private event EventHandler EventDropDownClosed;
        public void SetContextMenu(System.Windows.Forms.ContextMenuStrip value) {
            combobox.ContextMenuStrip = value;
        }
        internal ComboBox GetComboBox()
        {
            return combobox;
        }
        public void AddSelectionChangedHandler(EventHandler value) {
            EventSelectedIndexChanged += value;
        }
        public void RemoveSelectionChangedHandler(EventHandler value) {
            EventSelectedIndexChanged -= value;
        }
        public void AddDropDownOpenedHandler(EventHandler value) {
            EventDropDown += value;
        }
        public void RemoveDropDownOpenedHandler(EventHandler value) {
            EventDropDown -= value;
        }
        public void AddDropDownClosedHandler(EventHandler value) {
            EventDropDownClosed += value;
        }
        public void RemoveDropDownClosedHandler(EventHandler value) {
            EventDropDownClosed -= value;
        }



        /// <summary>
        /// Current frame style read by OnPaint: LightStyle when idle, DarkBorderStyle while
        /// hovered, AccentStyle while the combo has focus.
        /// </summary>
        private TextStyle background_color = ThemeDefaults.LightStyle();
        private StringFormat strformat = ThemeDefaults.EllipsisFormat();
        /// <summary>
        /// Polls the cursor while hovered; see ControlMouseLeave.
        /// </summary>
        private Timer timer = new Timer();
        private System.ComponentModel.IContainer components = null;





        public ComboEditor()
        {
            // InitializeComponent must come first because the lines below use combobox.
            InitializeComponent();

            BackColor = Color.Transparent;
            SetStyle(ControlStyles.UserPaint, true);
            SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
            SetStyle(ControlStyles.Selectable, true);
            SetStyle(ControlStyles.SupportsTransparentBackColor, true);



            combobox.Text = App2.ResourceStrings.DefaultText();



            // A hover highlight can therefore linger up to 200 ms after the pointer has left.
            timer.Interval = 200;
            timer.Tick += Timer_Tick;
        }



        /// <summary>
        /// While the combo has focus the accent style stays; otherwise the hover style is applied
        /// and the timer starts polling.
        /// </summary>
        private void ControlMouseEnter(){
            if (!combobox.Focused)
            {
                background_color = ThemeDefaults.DarkBorderStyle();
                Invalidate();

                timer.Start();
            }
        }
        private void Timer_Tick(object sender, EventArgs e)
        {
            ControlMouseLeave();
        }
        /// <summary>
        /// Runs on this control's MouseLeave, on each timer tick and on combo Leave. The hover
        /// style is dropped only once the cursor is outside this control's client area, so a
        /// MouseLeave raised as the pointer moves onto the inner combo keeps the highlight while
        /// the timer keeps checking.
        /// </summary>
        private void ControlMouseLeave(){
            if (!combobox.Focused)
            {
                var oMouse = this.PointToClient(System.Windows.Forms.Control.MousePosition);
                if (!this.ClientRectangle.Contains(oMouse)) 
                {
                    background_color = ThemeDefaults.LightStyle();
                    Invalidate();
                    timer.Stop();
                }
            }
        }

        /// <summary>
        /// Case-insensitive lookup by ComboItem.Value: entries that are not ComboItem are skipped,
        /// the first match wins and def comes back when nothing matches; "RED" finds an item whose
        /// Value is "red". Both sides use ToLower with the current culture, and a null item throws.
        /// </summary>
        public ComboItem FindItem(string item, ComboItem def)
        {
            item = item.ToLower();

            foreach (var oItem in ItemList) { 
                var __item = oItem as ComboItem;

                if (__item != null && item == __item.Value.ToLower()) { 
                    return __item; 
                }
            }

            return def;
        }



        protected override void OnLoad(System.EventArgs e)
        {
            base.OnLoad(e);

            AdjustComboBoxDimensions(false);
        }



        protected override void OnMouseEnter(System.EventArgs e)
        {
            base.OnMouseEnter(e);

            ControlMouseEnter();
        }
        protected override void OnMouseLeave(System.EventArgs e)
        {
            base.OnMouseLeave(e);

            ControlMouseLeave();
        }

        protected override void OnResize(System.EventArgs e)
        {
            base.OnResize(e);

            AdjustComboBoxDimensions(false);
        }
        /// <summary>
        /// Lays out the combo and locks this control's height to it. Example: Width 200 and combo
        /// height 21 give a combo width of 200 - 8 - 2 = 190 and a control height of 21 + 2 + 2 =
        /// 25, with MinimumSize 20x25. Setting combobox.Width or this.Height raises SizeChanged or
        /// OnResize, which re-enter this method; the nested pass computes the same numbers, so
        /// nothing changes again.
        /// </summary>
        private void AdjustComboBoxDimensions(bool invalidate)
        {
            combobox.Location = new Point(8, 2);
            combobox.Width = this.Width - WidthBorderShowingImage - RightPaddingComboItemText;
            int MinHieightCombo = Math.Max(combobox.Height, combobox.MinimumSize.Height) + LeftPaddingComboItemText + RightPaddingComboItemText;

            this.MinimumSize = new Size(20, MinHieightCombo);
            this.Height = MinHieightCombo;



            Screen myScreen = Screen.FromControl(this);
            // Equal minimum and maximum heights fix the height; the width may grow up to the width
            // of the screen showing the control.
            this.MaximumSize = new System.Drawing.Size(myScreen.Bounds.Width, this.Height);

            if (invalidate)
            {
                this.Invalidate();
            }
        }



        protected override void OnPaint(System.Windows.Forms.PaintEventArgs e)
        {
            e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;



            using (var background_brush = new SolidBrush(Color.Transparent))
            {
                e.Graphics.FillRectangle(background_brush, 0, 0, this.Width, this.Height);
            }



            {
                // Fills the whole client area with a rounded path of radius 3: a vertical gradient
                // from BorderColor to PressedColor while the combo is enabled,
                // SystemColors.Control when it is disabled.
                var ContainerSize = new Rectangle(0, 0, this.ClientSize.Width, this.ClientSize.Height);
                using (var background_path = DrawingHelper.BuildRoundedPath(ContainerSize, 3, CornerStyle.All, 0))
                {
                    if (combobox.Enabled)
                    {
                        using (var background_brush = new LinearGradientBrush(ContainerSize, background_color.BorderColor, background_color.PressedColor, LinearGradientMode.Vertical))
                        {
                            e.Graphics.FillPath(background_brush, background_path);
                        }
                    }
                    else {
                        using (var background_brush = new SolidBrush(SystemColors.Control))
                        {
                            e.Graphics.FillPath(background_brush, background_path);
                        }
                    }
                }

                // The border is drawn in four pieces with the style's first GradientColors entry:
                // a 3-pixel strip for the rounded top edge, one for the bottom edge, then two
                // vertical lines joining them.
                ContainerSize = new Rectangle(0, 0, this.ClientSize.Width, 3);
                using (var border_path = DrawingHelper.BuildTopEdgePath(ContainerSize, 3, CornerStyle.Top, 0))
                {
                    using (var border_pen = new Pen(background_color.GradientColors[0]))
                    {
                        e.Graphics.DrawPath(border_pen, border_path);
                    }
                }

                ContainerSize = new Rectangle(0, this.ClientSize.Height - 3, this.ClientSize.Width, 3);
                using (var border_path = DrawingHelper.BuildBottomEdgePath(ContainerSize, 3, CornerStyle.Bottom, 0))
                {
                    using (var border_pen = new Pen(background_color.GradientColors[0]))
                    {
                        e.Graphics.DrawPath(border_pen, border_path);
                    }
                }

                using (var border_pen = new Pen(background_color.GradientColors[0]))
                {
                    // Side lines run from y 3 to Height - 4 so they meet the edge strips; with
                    // Height 25 that is 3 to 21, and the bottom strip starts at 22.
                    e.Graphics.DrawLine(border_pen, 0, 3, 0, this.ClientSize.Height - 4);
                    e.Graphics.DrawLine(border_pen, this.ClientSize.Width - 1, 3, this.ClientSize.Width - 1, this.ClientSize.Height - 4);
                }
            }
        }










        public void SelectAllText()
        {
            combobox.SelectAll();
        }
        public void SelectRange(int start, int length)
        {
            combobox.Select(start, length);
        }
        #region controlcombobox
        private void combobox_ControlResize(object sender, EventArgs e)
        {
            AdjustComboBoxDimensions(true);
        }
        private void combobox_ControlTextChanged(object sender, EventArgs e)
        {
            this.OnTextChanged(e);
        }
        private void combobox_ControlBackColorChanged(object sender, EventArgs e)
        {
            this.Invalidate();
        }
        private void combobox_ControlEnable(object sender, EventArgs e)
        {
            this.Invalidate();
        }
        private void combobox_ControlFontChanged(object sender, EventArgs e)
        {
            AdjustComboBoxDimensions(true);
        }
        private void combobox_ControlEnter(object sender, EventArgs e)
        {
            ControlMouseEnter();
        }
        /// <summary>
        /// These three forwarders invoke the private events with this control, not the combo, as
        /// sender; with no subscribers they do nothing.
        /// </summary>
        private void combobox_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (EventSelectedIndexChanged != null)
            {
                EventSelectedIndexChanged.Invoke(this, e);
            }
        }
        private void combobox_DropDown(object sender, EventArgs e)
        {
            if (EventDropDown != null)
            {
                EventDropDown.Invoke(this, e);
            }
        }
        private void combobox_DropDownClosed(object sender, EventArgs e)
        {
            if (EventDropDownClosed != null)
            {
                EventDropDownClosed.Invoke(this, e);
            }
        }
        /// <summary>
        /// Calling base.OnKeyDown raises this control's KeyDown for keys pressed in the combo,
        /// while the empty override below keeps the control's own key input from raising it;
        /// OnClick and OnKeyPress follow the same pattern.
        /// </summary>
        private void combobox_ControlKeyDown(object sender, KeyEventArgs e)
        {
            base.OnKeyDown(e);
        }
        protected override void OnKeyDown(KeyEventArgs e) {
        }
        private void combobox_ControlClick(object sender, EventArgs e)
        {
            base.OnClick(e);
        }
        protected override void OnClick(EventArgs e) {
        }
        private void combobox_ControlKeyPress(object sender, KeyPressEventArgs e)
        {
            base.OnKeyPress(e);
        }
        protected override void OnKeyPress(KeyPressEventArgs e) {
        }
        /// <summary>
        /// Focus in the combo shows the accent frame, which ControlMouseEnter and ControlMouseLeave
        /// leave alone while focus lasts.
        /// </summary>
        private void combobox_tControlEnter(object sender, EventArgs e)
        {
            background_color = ThemeDefaults.AccentStyle();
            this.Invalidate();
        }
        private void combobox_tControlLeave(object sender, EventArgs e)
        {
            // The idle style is restored first; ControlMouseLeave then stops the timer only if the
            // cursor is outside the control.
            background_color = ThemeDefaults.LightStyle();

            ControlMouseLeave();
            
            this.Invalidate();
        }
        #endregion



        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // The timer is not held in components, so it is stopped and disposed here.
                timer.Stop();
                timer.Dispose();
            }
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }



        /// <summary>
        /// Creates the combo and attaches every handler from the region above; the combo's Location
        /// and Size set here are replaced by AdjustComboBoxDimensions, and this control's BackColor
        /// by the constructor.
        /// </summary>
        private void InitializeComponent()
        {
			combobox = new OwnerDrawComboBox();
            SuspendLayout();
            // 
            // combobox
            // 
            combobox.Dock = System.Windows.Forms.DockStyle.None;
            combobox.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            combobox.Location = new System.Drawing.Point(60, 17);
            combobox.Name = App2.ResourceStrings.ComboBoxName();
            combobox.Size = new System.Drawing.Size(100, 25);
            combobox.TabIndex = 0;
			combobox.SelectedIndexChanged += new EventHandler(combobox_SelectedIndexChanged);
			combobox.DropDown += combobox_DropDown;
            combobox.DropDownClosed += combobox_DropDownClosed;
            combobox.BackColorChanged += combobox_ControlBackColorChanged;
            combobox.EnabledChanged += combobox_ControlEnable;
            combobox.FontChanged += combobox_ControlFontChanged;
            combobox.SizeChanged += combobox_ControlResize;
            combobox.TextChanged += combobox_ControlTextChanged;
            combobox.Click += combobox_ControlClick;
            combobox.Enter += combobox_tControlEnter;
            combobox.KeyDown += combobox_ControlKeyDown;
            combobox.KeyPress += combobox_ControlKeyPress;
            combobox.Leave += combobox_tControlLeave;
            combobox.MouseEnter += combobox_ControlEnter;
			// 
            // ComboEditor
            // 
			AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            BackColor = System.Drawing.SystemColors.Control;
            Controls.Add(combobox);
            Name = App2.ResourceStrings.ComboEditorName();
            Size = new System.Drawing.Size(404, 106);
			ResumeLayout(false);
        }
    }
}
