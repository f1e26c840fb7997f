using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using App.Designers;
using Theme;

namespace App.Layouts
{
    /// <summary>
    /// A rounded text box that shows a grey cue text while it is empty and has no focus. It hosts
    /// a borderless TextBox the way ComboEditor hosts its combo box; Text and GetLines return only
    /// what the user typed, never the cue.
    /// </summary>
    [Designer(typeof(ComboDesigner))]
    public class CueTextBox : TransparentUserControl
    {
        private TextBox textbox = new TextBox();
        private string cueText = "";
        private Color cueColor = Color.FromArgb(160, 160, 160);
        private Color textColor = SystemColors.WindowText;
        private bool showingCue;
        private event EventHandler EventCueTextChanged;

        public CueTextBox()
        {
            SetStyle(ControlStyles.UserPaint, true);
            SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
            SetStyle(ControlStyles.SupportsTransparentBackColor, true);
            textbox.BorderStyle = System.Windows.Forms.BorderStyle.None;
            textbox.BackColor = Color.White;
            textbox.TextChanged += textbox_TextChanged;
            textbox.GotFocus += (s, e) => { HideCue(); Invalidate(); };
            textbox.LostFocus += (s, e) => { ShowCueIfEmpty(); Invalidate(); };
            textbox.KeyUp += (s, e) => OnKeyUp(e);
            Controls.Add(textbox);
            Size = new Size(150, 29);
            ShowCueIfEmpty();
        }

        internal TextBox GetTextBox()
        {
            return textbox;
        }

        public void SetCueText(string value)
        {
            cueText = value ?? "";
            if (showingCue)
            {
                ShowCue();
            }
        }

        public void SetCueColor(Color value)
        {
            cueColor = value;
            if (showingCue)
            {
                textbox.ForeColor = cueColor;
            }
        }

        public void SetLines(string[] value)
        {
            Text = string.Join(Environment.NewLine, value);
        }

        public string[] GetLines()
        {
            return showingCue ? new string[0] : textbox.Lines;
        }

        public void SetMaxLength(int value)
        {
            textbox.MaxLength = value;
        }

        public void SetScrollBars(ScrollBars value)
        {
            textbox.ScrollBars = value;
        }

        public void SetSelectionStart(int value)
        {
            if (!showingCue)
            {
                textbox.SelectionStart = value;
            }
        }

        public void AddKeyDown(KeyEventHandler value)
        {
            textbox.KeyDown += value;
        }

        /// <summary>
        /// Raised when the typed text changes; showing or hiding the cue does not raise it.
        /// </summary>
        public void AddCueTextChanged(EventHandler value)
        {
            EventCueTextChanged += value;
        }

        [DefaultValue(false)]
        public bool Multiline
        {
            get { return textbox.Multiline; }
            set { textbox.Multiline = value; LayoutTextBox(); }
        }

        /// <summary>
        /// Setting the cue text itself, as the designer code does, leaves the box empty.
        /// </summary>
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [EditorBrowsable(EditorBrowsableState.Always)]
        public override string Text
        {
            get { return showingCue ? "" : textbox.Text; }
            set
            {
                string text = value ?? "";
                if (text.Length == 0 || (text == cueText && !textbox.Focused))
                {
                    bool changed = !showingCue && textbox.Text.Length > 0;
                    ShowCue();
                    if (changed)
                    {
                        RaiseCueTextChanged();
                    }
                }
                else
                {
                    HideCue();
                    textbox.Text = text;
                }
            }
        }

        public override Color ForeColor
        {
            get { return textColor; }
            set
            {
                textColor = value;
                if (!showingCue)
                {
                    textbox.ForeColor = value;
                }
            }
        }

        private void ShowCueIfEmpty()
        {
            if (textbox.Text.Length == 0 || showingCue)
            {
                ShowCue();
            }
        }

        private void ShowCue()
        {
            if (textbox.Focused)
            {
                return;
            }
            showingCue = true;
            textbox.ForeColor = cueColor;
            textbox.Text = cueText;
        }

        private void HideCue()
        {
            if (showingCue)
            {
                textbox.Text = "";
                showingCue = false;
                textbox.ForeColor = textColor;
            }
        }

        private void textbox_TextChanged(object sender, EventArgs e)
        {
            if (!showingCue)
            {
                RaiseCueTextChanged();
            }
        }

        private void RaiseCueTextChanged()
        {
            OnTextChanged(EventArgs.Empty);
            if (EventCueTextChanged != null)
            {
                EventCueTextChanged.Invoke(this, EventArgs.Empty);
            }
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            LayoutTextBox();
        }

        protected override void OnFontChanged(EventArgs e)
        {
            base.OnFontChanged(e);
            LayoutTextBox();
        }

        private void LayoutTextBox()
        {
            if (textbox.Multiline)
            {
                textbox.Location = new Point(6, 5);
                textbox.Size = new Size(Math.Max(1, Width - 12), Math.Max(1, Height - 10));
            }
            else
            {
                textbox.Location = new Point(6, Math.Max(0, (Height - textbox.Height) / 2));
                textbox.Width = Math.Max(1, Width - 12);
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
            Rectangle bounds = new Rectangle(0, 0, ClientSize.Width, ClientSize.Height);
            using (GraphicsPath path = DrawingHelper.BuildRoundedPath(bounds, 3, CornerStyle.All, 0))
            {
                using (SolidBrush brush = new SolidBrush(Enabled ? textbox.BackColor : SystemColors.Control))
                {
                    e.Graphics.FillPath(brush, path);
                }
                using (Pen pen = new Pen(textbox.Focused ? Color.FromArgb(0, 122, 204) : Color.FromArgb(204, 204, 204)))
                {
                    e.Graphics.DrawPath(pen, path);
                }
            }
        }
    }
}
