/*
 * A self-sizing counter control: a square badge on the left shows the count, a plain number or a
 * check mark depending on State, and an optional caption sits to its right. Every property setter
 * and OnResize call manualDraw, which measures the badge text and caption, sets Size to fit and
 * optionally invalidates. OnPaint then draws the pushed background, the badge text and the caption
 * in that order. Styles and fonts for both drawing and measuring come from
 * ThemePresets.ButtonStyleFactory for the current state.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace Theme
{
    public class CounterButton : UserControl
    {
        private ButtonState _state = ButtonState.Normal;
        private int _val = 0;
        private string _caption = App2.ResourceStrings.DefaultText();
        private System.ComponentModel.IContainer components = null;



        [System.ComponentModel.Category("Gecko")]
        [System.ComponentModel.DefaultValue(typeof(int), "0")]
        public int PressCount
        {
            get
            {
                int value = _val;

                return value;
            }
            set
            {
                _val = value;

                // No range check: a zero or negative count hides the badge text unless State is
                // Checked.
                manualDraw(true);
            }
        }
        [System.ComponentModel.DefaultValue(typeof(Color), "Transparent")]
        public override System.Drawing.Color BackColor
        {
            get
            {
                var value = base.BackColor;

                return value;
            }
            set
            {
                base.BackColor = value;
            }
        }
        [System.ComponentModel.DefaultValue(typeof(Font), "Segoe UI, 14.25")]
        public override Font Font
        {
            get
            {
                Font value = base.Font;

                return value;
            }
            set
            {
                // Setting Font re-runs manualDraw, but sizing and drawing use the style fonts, so
                // this value does not change the measured size.
                base.Font = value;

                manualDraw(true);
            }
        }
        [System.ComponentModel.Category("Gecko")]
        [System.ComponentModel.DefaultValue(typeof(ButtonState), nameof(ButtonState.Normal))]
        public ButtonState State
        {
            get
            {
                var value = _state;

                return value;
            }
            set
            {
                _state = value;

                manualDraw(true);
            }
        }
        [System.ComponentModel.Category("Gecko")]
        [System.ComponentModel.DefaultValue(typeof(string), "")]
        public string Caption
        {
            get
            {
                var value = _caption;

                return value;
            }
            set
            {
                // Surrounding white space is dropped before measuring; a null value throws on
                // Trim.
                _caption = value.Trim();

                manualDraw(true);
            }
        }



        public CounterButton()
        {
            InitializeComponent();



            base.BackColor = Color.Transparent;
            // Setting Font here already runs manualDraw(true), whose Handle access creates the
            // window handle during construction.
            this.Font = new System.Drawing.Font(App2.ResourceStrings.SegoeUiFontName(), 14.25f);



            manualDraw(false);
        }



        protected override void OnPaint(System.Windows.Forms.PaintEventArgs e)
        {
            base.OnPaint(e);



            drawback(e.Graphics);



            drawcircle(e.Graphics);



            drawtext(e.Graphics);
        }
        private void drawback(System.Drawing.Graphics g)
        {
            if (this.Parent == null) { return; }
        }
        /// <summary>
        /// Only the Pushed state draws a filled, outlined rounded square behind the badge.
        /// </summary>
        private void drawcircle(System.Drawing.Graphics g)
        {
            TextStyle color = ThemePresets.ButtonStyleFactory.CreateLargeButtonStyle(_state);



            if (State == ButtonState.Pushed)
            {
                // A square of side Height - 2, inset one pixel, so Height 30 gives a 28x28 square
                // at (1,1).
                Rectangle rect = new Rectangle(this.ClientRectangle.X + 1, this.ClientRectangle.Y + 1, this.ClientRectangle.Height - 2, this.ClientRectangle.Height - 2);

                using (var path = DrawingHelper.BuildRoundedPath(rect, ThemePresets.ButtonStyleFactory.WideSpacing, CornerStyle.All, 0))
                {
                    using (SolidBrush brush = new SolidBrush(color.BackColor))
                    {
                        g.FillPath(brush, path);
                    }
                    using (System.Drawing.Pen pen = new System.Drawing.Pen(color.GradientColors[0], ThemePresets.ButtonStyleFactory.TightSpacing))
                    {
                        g.DrawPath(pen, path);
                    }
                }
            }



            // Badge text is drawn when the count is positive or the state is Checked, inside a
            // Height-wide box at the left edge.
            if (_val > 0 || _state == ButtonState.Checked)
            {
                var sval = drawingtext();

                Rectangle boundRect = new Rectangle(this.ClientRectangle.X, this.ClientRectangle.Y, this.ClientRectangle.Height, this.ClientRectangle.Height - 2);
                using (SolidBrush brush = new SolidBrush(color.TextColor))
                {
                    g.DrawString(sval, color.TextFont, brush, boundRect, color.TextFormat);
                }
            }
        }
        private void drawtext(System.Drawing.Graphics g)
        {
            if (!App.Xml.TextHelper.IsNullOrBlank(_caption))
            {
                TextStyle color = ThemePresets.ButtonStyleFactory.CreateSmallButtonStyle(_state);



                // The caption starts past the badge, at X + Height + MinorSpacing, and fills the
                // remaining width and Height - 2 pixels of height.
                int diameter = this.Height;
                int capWidth = this.ClientRectangle.X + diameter + ThemePresets.ButtonStyleFactory.MinorSpacing;
                int capHeight = this.ClientRectangle.Y + 1;
                int sizeWidth = this.ClientRectangle.Width - capWidth;
                int sizeHeight = this.ClientRectangle.Height - 2;

                Rectangle boundRect = new Rectangle(capWidth, capHeight, sizeWidth, sizeHeight);



				using (SolidBrush brush = new SolidBrush(color.TextColor))
				{
					g.DrawString(_caption, color.TextFont, brush, boundRect, color.TextFormat);
				}
            }
        }
        /// <summary>
        /// Checked shows the resource check mark, Pushed the bare count, and every other state the
        /// count formatted with the CountFormat resource.
        /// </summary>
        private string drawingtext()
        {
			string output;



			switch (_state)
			{
				case ButtonState.Checked:
					output = App2.ResourceStrings.CheckedMark();
					break;
				case ButtonState.Pushed:
					output = _val.ToString();
					break;
				default:
					output = string.Format(App2.ResourceStrings.CountFormat(), _val);
					break;
			}



			return output;
        }



        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);

            manualDraw(true);
        }
        /// <summary>
        /// The size is derived from measurements: the badge side is the larger of the measured
        /// badge text width and height plus NoSpacing, and the width adds the caption width plus
        /// MinorSpacing, then 5 pixels. Example: badge text 18x25 with a 60-wide caption gives side
        /// 25 + NoSpacing and width side + MinorSpacing + 60 + 5. Reading Handle creates the window
        /// handle if none exists yet.
        /// </summary>
        private void manualDraw(bool InvalidateControl)
        {
            using (System.Drawing.Graphics g = System.Drawing.Graphics.FromHwnd(Handle))
            {
                var strvalue = drawingtext();



				var wcpstate = ThemePresets.ButtonStyleFactory.CreateLargeButtonStyle(_state);



				var sizeval = g.MeasureString(strvalue, wcpstate.TextFont);
                var rectval = Math.Max((int)sizeval.Width, (int)sizeval.Height) + ThemePresets.ButtonStyleFactory.NoSpacing;



                int dwidth = 0;
                if (!App.Xml.TextHelper.IsNullOrBlank(_caption))
                {
					var wcpcaption = ThemePresets.ButtonStyleFactory.CreateSmallButtonStyle(_state);



					var sizecap = g.MeasureString(_caption, wcpcaption.TextFont);

                    dwidth = ThemePresets.ButtonStyleFactory.MinorSpacing + (int)sizecap.Width;
                }



                int widthall = rectval + dwidth + 5;
                // Changing Size raises OnResize, which calls this method again; the nested pass
                // sets the same size, so the repetition stops there.
                this.Size = new System.Drawing.Size(widthall, rectval);



                if (InvalidateControl){
                    this.Invalidate();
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



        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();

            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        }
    }
}
