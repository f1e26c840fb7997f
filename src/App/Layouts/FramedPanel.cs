/*
 * Hosts one content control inside a frame that is clipped to a region rebuilt on each resize and
 * painted with a themed background and thin border lines. SetContent places the content 2 pixels
 * in from each edge, sizes the panel around it and records a separate host control for
 * GetHostControl to return. OnResize replaces the window Region from a native handle and releases
 * the previous handle. OnPaint takes the card style for the current theme from ThemeDefaults and
 * draws the fill and then the borders. The theme and the AltBorder flag are read only at paint
 * time.
 */
using Microsoft.Win32;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using Theme;
namespace App.Layouts
{
    /// <summary>
    /// 带圆角边框的对话框容器
    /// </summary>
    public class FramedPanel : TransparentUserControl
    {
        /// <summary>
        /// 文字颜色
        /// </summary>
        [DefaultValue(typeof(Color), "0x333333")]
        public override Color ForeColor
        {
            get
            {
                Color result;

                result = base.ForeColor;
                return result;
            }
            set
            {
                // Both property overrides only forward to the base property and add nothing beyond
                // their DefaultValue attributes for the designer.
                base.ForeColor = value;
            }
        }

        /// <summary>
        /// 文字字体
        /// </summary>
        [DefaultValue(typeof(Color), "Segoe UI, 9.75pt")]
        public override Font Font
        {
            get
            {
                Font result;
                result = base.Font;

                return result;
            }
            set
            {
                base.Font = value;
            }
        }


        /// <summary>
        /// 指示是否在左侧绘制竖向边线
        /// </summary>
        /// <returns></returns>
        public bool GetAltBorder()
        {
            bool result;
            result = this.altBorder;

            return result;
        }

        /// <summary>
        /// 设置是否在左侧绘制竖向边线
        /// </summary>
        /// <returns></returns>
        public void SetAltBorder(bool b)
        {
            // Setting the flag does not request a repaint, so the border moves only at the next
            // paint; false draws the vertical line on the right edge, true on the left.
            this.altBorder = b;
        }

        /// <summary>
        /// 返回对话框内的用户控件
        /// </summary>
        /// <returns>包含对话框容器内用户内容的用户控件</returns>
        public Control GetHostControl()
        {
            // Returns the widget last passed to SetContent, which need not be the control placed
            // inside the panel; it is null until SetContent runs.
            return (this.hostControl);
        }

        /// <summary>
        /// 返回窗体的样式
        /// </summary>
        /// <returns>窗体风格</returns>
        public ThemeKind GetTheme()
        {
            ThemeKind result;
            result = this.theme;

            return result;
        }

        /// <summary>
        /// 设置窗体的风格
        /// </summary>
        /// <param name="value">需要设置给窗体的风格</param>
        public void SetTheme(ThemeKind value)
        {
            this.theme = value;
            // Invalidating makes OnPaint pick up the card style of the new theme.
            this.Invalidate();
            return;
        }




        /// <summary>
        /// Native region handle from the last resize, stored as a number; zero means no handle
        /// exists yet, and OnResize releases the previous one each time it makes a new one.
        /// </summary>
        private long regionHandle = 0;
        private bool altBorder = false;
        private ThemeKind theme;
        private System.Windows.Forms.Control hostControl;
        private System.ComponentModel.IContainer components = null;
        public FramedPanel()
        {
            InitializeComponent();
            // Text color and font come from ThemeDefaults and are applied after
            // InitializeComponent has run.
            this.ForeColor = ThemeDefaults.TextColor;
            this.Font = ThemeDefaults.DefaultFont();
            this.theme = ThemeKind.Default;

        }

        /// <summary>
        /// 重写OnResize事件,修改窗口形状
        /// </summary>
        /// <param name="e">event argument</param>
        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);

            // The old handle is saved first, so the finally block releases it only after the new
            // region is assigned, and releases it even if creating or assigning the new region
            // throws.
            long region_temp = this.regionHandle;

            try
            {
                // The region spans one pixel past the width and height: a 300 by 200 panel asks
                // for (0, 0, 301, 201), with StyleFactory.DefaultLevel passed for both remaining
                // arguments.
                this.regionHandle = i.GdiNative.ngj(0, 0, this.Width + 1, this.Height + 1, StyleFactory.DefaultLevel, StyleFactory.DefaultLevel);
                this.Region = Region.FromHrgn(new IntPtr(regionHandle));
            }
            finally
            {
                if (region_temp != 0)
                {
                    // 释放旧区域内存
                    i.GdiNative.ngx(new IntPtr(region_temp));
                }
            }
        }

        /// <summary>
        /// 重写OnPaint函数，完成背景和边框的绘制;
        /// </summary>
        /// <param name="e">event argument</param>
        protected override void OnPaint(PaintEventArgs e)
        {

            // The card style for the current theme is fetched on every paint, so a theme change
            // shows up at the next repaint.
            TextStyle palette = ThemeDefaults.StateStyles.GetCardStyle(this.theme);

            this.DrawBackground(e.Graphics, palette);
            this.DrawBorders(e.Graphics, palette);
        }

        /// <summary>
        /// 完成背景色填充
        /// </summary>
        /// <param name="graphics">GDI接口</param>
        /// <param name="palette">颜色配置器</param>
        private void DrawBackground(System.Drawing.Graphics graphics, TextStyle palette)
        {
            using (System.Drawing.SolidBrush backgroudBrush = new System.Drawing.SolidBrush(palette.BackColor))
            {
                graphics.FillRectangle(backgroudBrush, this.ClientRectangle);
            }
        }
        /// <summary>
        /// 绘制窗口边框
        /// </summary>
        /// <param name="graphics">GDI接口</param>
        /// <param name="palette">颜色配置器</param>
        private void DrawBorders(System.Drawing.Graphics graphics, TextStyle palette)
        {
            // An empty GradientColors array skips all border and corner lines; otherwise only its
            // first color is used.
            if (palette.GradientColors.Length == 0)
                return;

            System.Drawing.Pen borderPen = null;

            // A 2-pixel vertical line is drawn on one side only: at x = Width - 1 when AltBorder
            // is false, or at x = 1 when it is true.
            if (!this.GetAltBorder())
            {
                using (Pen borderPenLeft = new Pen(palette.GradientColors[0], 2))
                {
                    graphics.DrawLine(borderPenLeft, this.ClientRectangle.Width - 1, 0, this.ClientRectangle.Width - 1, this.ClientRectangle.Height);
                }
            }
            else
            {
                using (Pen borderPenLeft = new Pen(palette.GradientColors[0], 2))
                {
                    graphics.DrawLine(borderPenLeft, 1, 0, 1, this.ClientRectangle.Height);
                }
            }

            // The bottom and top lines run the full width at y = Height - 1 and y = 1, so each
            // 2-pixel stroke lies along the edge.
            using (Pen borderPenBottom = new Pen(palette.GradientColors[0], 2))
            {
                graphics.DrawLine(borderPenBottom, 0, this.ClientRectangle.Height - 1, this.ClientRectangle.Width, this.ClientRectangle.Height - 1);
            }

            using (Pen borderPenTop = new Pen(palette.GradientColors[0], 2))
            {
                graphics.DrawLine(borderPenTop, 0, 1, this.ClientRectangle.Width, 1);
            }

            // 绘制四个角的阴影
            using (borderPen = new Pen(palette.GradientColors[0]))
            {
                // The corner marks are short segments drawn with a 1-pixel pen, 2 pixels in from
                // each corner; at the top left the segment runs from (1, 1) to (2, 2).
                const int borderMargin = 2;

                graphics.DrawLine(borderPen, borderMargin - 1, borderMargin - 1, borderMargin, borderMargin);
                graphics.DrawLine(borderPen, this.Width - borderMargin, borderMargin, this.Width - borderMargin - 1, borderMargin);
                graphics.DrawLine(borderPen, borderMargin - 1, this.Height - borderMargin, borderMargin, this.Height - borderMargin - 1);
                graphics.DrawLine(borderPen, this.Width - borderMargin, this.Height - borderMargin, this.Width - borderMargin - 1, this.Height - borderMargin - 1);
            }
        }

        /// <summary>
        /// 设置对话框内子组件
        /// </summary>
        /// <param name="widget">对话框的宿主控件</param>
        /// <param name="control">对话框的子组件</param>
        /// <param name="style">窗体对象的样式</param>
        public void SetContent(Control widget, Control control, ThemeKind style)
        {
            // Any earlier content is removed first, so the panel holds only the control added at
            // the end.
            this.Controls.Clear();
            hostControl = widget;
            this.SetTheme(style);
            // 设置容器的大小等于窗体内容大小加上预留空间四条边上的大小

            control.BackColor = Color.Transparent;
            // The content sits at (2, 2) and the panel becomes 4 pixels wider and taller, which
            // leaves a 2-pixel margin on each side for the border; a 300 by 200 control gives a
            // 304 by 204 panel.
            control.Location = new System.Drawing.Point(2, 2);
            control.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Left) | AnchorStyles.Right));
            // The panel is sized before the control is added, so the anchored edges start 2 pixels
            // from each side of the panel and keep that margin through later resizes.
            this.Size = new Size(control.Width + 4, control.Height + 4);

            // 将内容区域添加至窗口
            this.Controls.Add(control);
        }





        /// <summary>
        /// 释放所有正在使用的资源
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            // components stays null unless the designer adds components, in which case only the
            // base disposal runs.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region 组件设计器生成的代码

        /// <summary>
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // FramedPanel
            // 
            this.BackColor = System.Drawing.SystemColors.Control;
            this.DoubleBuffered = true;
            this.Name = App2.ResourceStrings.aolu();
            this.ResumeLayout(false);

        }

        #endregion
    }
}
