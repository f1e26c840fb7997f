/*
 * A themed header box: an HtmlLabel docked to fill the panel shows the text, and the panel paints
 * a rounded background and border behind it. The Theme setter and the constructor look up a
 * palette with GetAlertStyle for the label's text colour, and OnPaint looks the same palette up
 * again for the fill and border, so changing Theme recolours everything.
 */
using System.Drawing;
using System.Windows.Forms;
using Theme;

namespace App.Layouts
{
	public partial class HeaderPanel2 : TransparentUserControl
	{
        /// <summary>
        /// Stored only in the label; this class keeps no copy of the text.
        /// </summary>
        [System.ComponentModel.Category("Gecko")]
        [System.ComponentModel.Editor("System.ComponentModel.Design.MultilineStringEditor, System.Design", typeof(System.Drawing.Design.UITypeEditor))]
        [System.ComponentModel.DefaultValue(typeof(string), "<p><b>Header</b><br>Description</p>")]
        public string HeaderText
        {
            get
            {
                var value = tooltip_text.Text;

                return value;
            }
            set
            {
                tooltip_text.Text = value;
            }
        }

        [System.ComponentModel.Category("Gecko")]
        [System.ComponentModel.DefaultValue(typeof(ThemeKind), nameof(ThemeKind.Default))]
        public ThemeKind Theme
        {
            get
            {
                var value = color;

                return value;
            }
            set
            {
                // The label is recoloured at once; Invalidate repaints the fill and border from
                // the new palette.
                color = value;

                var palette = ThemeDefaults.StatusStyles.GetAlertStyle(color);

                tooltip_text.ForeColor = palette.TextColor;
                
                this.Invalidate();
            }
        }



        private ThemeKind color = ThemeKind.Default;

        private System.ComponentModel.IContainer components = null;




        public HeaderPanel2()
        {
            InitializeComponent();

            
            var palette = ThemeDefaults.StatusStyles.GetAlertStyle(color);

            // Replaces the sample text and 10-pixel padding set in InitializeComponent with the
            // resource default text and the palette's AlertRadius padding.
            tooltip_text.Text = App2.ResourceStrings.HeaderDefaultText();
            tooltip_text.ForeColor = palette.TextColor;
            tooltip_text.Padding = new Padding(ThemeDefaults.StatusStyles.AlertRadius);
        }



        /// <summary>
        /// Replaces the label padding, including the AlertRadius value set by the constructor.
        /// </summary>
        public void SetPadding(Padding pad)
        {
            tooltip_text.Padding = pad;
        }



        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);



            using (var background_brush = new SolidBrush(Color.Transparent))
            {
                e.Graphics.FillRectangle(background_brush, 0, 0, ClientSize.Width, ClientSize.Height);
            }



            {
                var palette = ThemeDefaults.StatusStyles.GetAlertStyle(color);

                // The same rounded path of radius 3 serves both for the fill and for the border
                // outline.
                using (var background_path = DrawingHelper.BuildRoundedPath(this.ClientRectangle, 3, CornerStyle.All, 0))
                {
                    using (var background_brush = new SolidBrush(palette.BackColor))
                    {
                        e.Graphics.FillPath(background_brush, background_path);
                    }



                    // The border is skipped when the palette has no gradient colours, so
                    // GradientColors[0] is never read from an empty array.
                    if (palette.GradientColors.Length > 0)
                    {
                        using (var border_pen = new Pen(palette.GradientColors[0]))
                        {
                            e.Graphics.DrawPath(border_pen, background_path);
                        }
                    }
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}

namespace App.Layouts
{
	partial class HeaderPanel2
	{
		private HtmlLabel tooltip_text;



		private void InitializeComponent()
        {
            this.tooltip_text = new HtmlLabel();
            ((System.ComponentModel.ISupportInitialize)(this.tooltip_text)).BeginInit();
            this.SuspendLayout();
            // 
            // tooltip_text
            // 
            this.tooltip_text.AutoSize = false;
            ((GradientPanel)this.tooltip_text).FillColor = System.Drawing.Color.Transparent;
            this.tooltip_text.BorderGlow = new App.Printing.BorderSettings(false, System.Drawing.Color.Yellow, 3, 0, 0);
            this.tooltip_text.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tooltip_text.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(51)))), ((int)(((byte)(51)))));
            this.tooltip_text.Location = new System.Drawing.Point(0, 0);
            this.tooltip_text.Name = App2.ResourceStrings.HeaderLabelName();
            this.tooltip_text.Padding = new System.Windows.Forms.Padding(10);
            this.tooltip_text.Size = new System.Drawing.Size(402, 100);
            this.tooltip_text.TabIndex = 37;
            this.tooltip_text.TabStop = false;
            this.tooltip_text.Text = App2.ResourceStrings.HeaderSampleText();
            // 
            // HeaderPanel2
            // 
            this.BackColor = System.Drawing.SystemColors.Control;
            this.Controls.Add(this.tooltip_text);
            this.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(51)))), ((int)(((byte)(51)))));
            this.Name = App2.ResourceStrings.HeaderPanelName();
            this.Size = new System.Drawing.Size(402, 100);
            ((System.ComponentModel.ISupportInitialize)(this.tooltip_text)).EndInit();
            this.ResumeLayout(false);

        }
    }
}
