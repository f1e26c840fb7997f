/*
 * Provides two themed WinForms building blocks: a DataGridView subclass that draws every cell
 * itself and can replace the built-in header-click sorting with a three-step cycle, and a
 * UserControl base that fills its background and draws a caption and icon in colors chosen by its
 * Theme. The grid turns off default painting in OnCellPainting. It sends header cells to a
 * gradient painter, and data cells to a content painter followed by either CustomCellPainter or
 * light gray divider lines. Header clicks go through the custom cycle in OnColumnHeaderMouseClick
 * only while CustomSortEnabled is true, and HandleNullSortCompare, hooked in ApplyGridStyle,
 * settles any comparison that involves a null or DBNull. The user control's Theme setter recolors
 * its direct child input controls and then calls the OnThemeChanged hook, and each paint resolves
 * the palette again through the overridable ResolvePalette.
 */
using Microsoft.Win32;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using Theme;


namespace App.Designers
{
    /// <summary>
    /// 表格：统一风格的数据表格，支持自定义表头排序和单元格绘制
    /// </summary>
    public class ThemedDataGrid : DataGridView
    {
        /// <summary>
        /// 点击表头进行排序
        /// </summary>
        public bool CustomSortEnabled = false;

        /// <summary>
        /// 默认排序字段，降序后再次点击表头时按此字段恢复排序
        /// </summary>
        public string DefaultSortColumn = App2.ResourceStrings.ajpt();

        /// <summary>
        /// 保留列名
        /// </summary>
        public string ReservedColumnName = App2.ResourceStrings.ajpu();
        /// <summary>
        /// 状态列名
        /// </summary>
        public string StatusColumnName = App2.ResourceStrings.ajpv();
        /// <summary>
        /// 自定义单元格绘制委托，设置后替代默认的边线绘制
        /// </summary>
        public ThemedDataGrid.CellPaintHandler CustomCellPainter = null;
        /// <summary>
        /// 强调色：表头背景色等于此颜色时，表头使用纯色填充
        /// </summary>
        public Color AccentColor = Color.FromArgb(0xDE, 0xBC, 0xC2);

        /// <summary>
        /// 构造函数，创建表格的新实例。
        /// </summary>
        public ThemedDataGrid()
        {
            // All styling and the SortCompare hook are applied here, so the grid is styled before
            // any caller sets properties; because ApplyGridStyle adds an event handler, each call
            // subscribes HandleNullSortCompare once more.
            ApplyGridStyle();

        }

        /// <summary>
        /// 初始化表格
        /// </summary>
        public void ApplyGridStyle()
        {
            // Double buffering draws the custom lines and header gradients off screen, so the full
            // repaint requested in OnScroll does not flicker.
            this.DoubleBuffered = true;

            // 背景样式
            this.BorderStyle = BorderStyle.None;
            // The same dark gray text color is reused below for headers, normal rows and
            // alternating rows.
            this.ForeColor = Color.FromArgb(0x33, 0x33, 0x33);
            this.BackgroundColor = Color.White;
            this.AllowUserToResizeColumns = true;
            // With no blank new-row line at the bottom, the painters never draw a placeholder row.
            this.AllowUserToAddRows = false;
            this.AllowDrop = false;

            // 表头
            this.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.None;
            this.ColumnHeadersVisible = true;
            this.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;//列标题的高度设置
            // The height is fixed at 28 pixels because header resizing is disabled on the line
            // above; the header gradient fills this height.
            this.ColumnHeadersHeight = 28;
            this.ColumnHeadersBorderStyle = DataGridViewHeaderBorderStyle.Single;
            this.ColumnHeadersDefaultCellStyle.ForeColor = Color.FromArgb(0x33, 0x33, 0x33);
            // The header font uses the same family and size as the cell font set below and differs
            // only by being bold.
            this.ColumnHeadersDefaultCellStyle.Font = new Font(App2.ResourceStrings.afff(), 9.75f, FontStyle.Bold);
            this.ColumnHeadersDefaultCellStyle.ForeColor = Color.FromArgb(0x33, 0x33, 0x33);
            this.ColumnHeadersDefaultCellStyle.Padding = new Padding(0, 0, 0, 0);

            // 单元格风格
            this.CellBorderStyle = DataGridViewCellBorderStyle.Single;
            this.DefaultCellStyle.Font = new Font(App2.ResourceStrings.afff(), 9.75f);
            this.DefaultCellStyle.ForeColor = Color.FromArgb(0x33, 0x33, 0x33);
            this.DefaultCellStyle.BackColor = Color.White;
            // The selection colors are set equal to the normal colors, so selecting a cell or row
            // does not change how it looks.
            this.DefaultCellStyle.SelectionForeColor = this.DefaultCellStyle.ForeColor;
            this.DefaultCellStyle.SelectionBackColor = this.DefaultCellStyle.BackColor;
            // Cell text is inset 5 pixels from the left and 2 pixels from the other sides; with
            // wrapping off, long text stays on one line.
            this.DefaultCellStyle.Padding = new Padding(5, 2, 2, 2);
            this.DefaultCellStyle.WrapMode = DataGridViewTriState.False;

            // 隔行变色风格
            this.AlternatingRowsDefaultCellStyle.ForeColor = Color.FromArgb(0x33, 0x33, 0x33);
            // Alternating rows get a very light gray background, and as with normal rows,
            // selecting them keeps the same colors.
            this.AlternatingRowsDefaultCellStyle.BackColor = Color.FromArgb(0xFA, 0xFA, 0xFA);
            this.AlternatingRowsDefaultCellStyle.SelectionForeColor = this.AlternatingRowsDefaultCellStyle.ForeColor;
            this.AlternatingRowsDefaultCellStyle.SelectionBackColor = this.AlternatingRowsDefaultCellStyle.BackColor;

            // 行字段风格
            this.AutoSizeRowsMode = DataGridViewAutoSizeRowsMode.None;
            this.AllowUserToResizeRows = false;
            // With row headers hidden, OnCellPainting only sees the column header row (RowIndex
            // -1) and data cells.
            this.RowHeadersVisible = false;
            this.RowHeadersWidthSizeMode = DataGridViewRowHeadersWidthSizeMode.DisableResizing;

            // 行模板
            this.RowTemplate.Height = 26;
            // Height and MinimumHeight are both 26 and AutoSizeRowsMode is None, so rows keep a
            // fixed height that users cannot change.
            this.RowTemplate.MinimumHeight = 26;

            // 排序时处理空值
            SortCompare += new DataGridViewSortCompareEventHandler(HandleNullSortCompare);

        }



        /// <summary>
        /// 滚动事件通知
        /// </summary>
        /// <param name="e">event argument</param>
        protected override void OnScroll(ScrollEventArgs e)
        {
            base.OnScroll(e);
            // Invalidating the whole control after the base scroll handling makes every
            // owner-drawn cell and header paint again at its new position.
            this.Invalidate();
        }

        /// <summary>
        /// 重绘DataGridView的单元格
        /// </summary>
        /// <param name="e">event argument</param>
        protected override void OnCellPainting(DataGridViewCellPaintingEventArgs e)
        {
            // RowIndex -1 marks a column header cell; every other cell goes to PaintDataCell.
            if (e.RowIndex == -1)
            {
                PaintHeaderCell(e); //如果是标题，重绘标题栏
            }
            else
            {
                PaintDataCell(e); //重绘数据行单元格
            }
            // Marking the event handled stops the grid from painting the cell again over the
            // custom drawing, so both painters must draw everything the cell needs.
            e.Handled = true;
        }

        /// <summary>
        /// 重绘单元格 - 仅数据部分
        /// Tips: 支持由委托控制单元格外观 controlled by delegate
        /// </summary>
        /// <param name="e">event argument</param>
        /// 
        private void PaintDataCell(DataGridViewCellPaintingEventArgs e)
        {
            // 当编辑单元格时，文本框颜色默认为黄色，现在改为白色
            if (this.EditingControl != null && this.EditingControl.BackColor != Color.White)
            {
                this.EditingControl.BackColor = Color.White;
            }
            // Border and focus parts are left out because the lines drawn below replace the grid's
            // own cell lines and its dotted focus rectangle.
            DataGridViewPaintParts paintParts = DataGridViewPaintParts.All & (~DataGridViewPaintParts.Border) & (~DataGridViewPaintParts.Focus);
            if (this.DefaultCellStyle.SelectionBackColor == Color.Transparent)
            {
                // 选中背景透明时，不绘制选中背景
                paintParts &= ~DataGridViewPaintParts.SelectionBackground;
            }
            // The pen is created for every data cell, even when CustomCellPainter handles the
            // borders, and is disposed when this cell is done.
            using (Pen p = new Pen(Color.FromArgb(0xE3, 0xE3, 0xE3), 1))
            {
                // Background, content and, unless excluded above, the selection background are
                // painted first, so whatever the delegate or the line code draws lands on top.
                e.Paint(e.CellBounds, paintParts);
                if (CustomCellPainter != null)
                {
                    // The delegate receives the grid as sender and the same event arguments, and
                    // it takes over border drawing for the cell entirely: no default lines are
                    // drawn.
                    this.CustomCellPainter(this, e);
                }
                else
                {
                    // Lines are drawn only while CellBorderStyle is not None, and ApplyGridStyle
                    // sets it to Single. For a cell at (100, 26) sized 80 by 26, the bottom line
                    // runs along y = 51 from x 100 to 180, and the right line runs along x = 179
                    // from y 26 to 51.
                    if (CellBorderStyle != DataGridViewCellBorderStyle.None)
                    {

                        // 绘制自定义的边框子线
                        e.Graphics.DrawLine(p, e.CellBounds.X, e.CellBounds.Y + e.CellBounds.Height - 1, e.CellBounds.X + e.CellBounds.Width, e.CellBounds.Y + e.CellBounds.Height - 1); // 下边线
                        e.Graphics.DrawLine(p, e.CellBounds.X + e.CellBounds.Width - 1, e.CellBounds.Y, e.CellBounds.X + e.CellBounds.Width - 1, e.CellBounds.Y + e.CellBounds.Height - 1); // 右边线

                        // 如果当前格是首列，再绘制一条左侧边线
                        if (e.ColumnIndex == 0)
                        {
                            // Only the first column gets a left edge, because the left side of
                            // every other cell is already covered by the right line of its
                            // neighbour.
                            e.Graphics.DrawLine(p, e.CellBounds.X, e.CellBounds.Y, e.CellBounds.X, e.CellBounds.Y + e.CellBounds.Height - 1);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 重绘单元格 - 标题
        /// </summary>
        /// <param name="e">event argument</param>
        private void PaintHeaderCell(DataGridViewCellPaintingEventArgs e)
        {
            // The default header fill is a vertical gradient from #EDEDED at the top to #E9E9E9 at
            // the bottom.
            Color c3 = Color.FromArgb(0xED, 0xED, 0xED);
            Color c4 = Color.FromArgb(0xE9, 0xE9, 0xE9);
            // When the header style's BackColor exactly equals AccentColor, both ends of the
            // gradient take that color, so the header gets a flat accent fill; this lets a single
            // column header be highlighted through its cell style.
            if (e.CellStyle.BackColor == this.AccentColor)
            {
                c3 = this.AccentColor;
                c4 = this.AccentColor;
            }
            using (LinearGradientBrush b = new LinearGradientBrush(e.CellBounds, c3, c4, LinearGradientMode.Vertical))
            {
                e.Graphics.FillRectangle(b, e.CellBounds);
            }

            using (Pen p = new Pen(Color.FromArgb(0xDA, 0xDA, 0xDA)))
            {

                // Only a right divider is drawn, in #DADADA, at X + Width - 1 so it stays inside
                // the cell bounds; the header gets no bottom line here.
                e.Graphics.DrawLine(p, e.CellBounds.X + e.CellBounds.Width - 1, e.CellBounds.Y, e.CellBounds.X + e.CellBounds.Width - 1, e.CellBounds.Y + e.CellBounds.Height - 1);
            }

            // Background and border are excluded so the gradient above is kept, while the grid
            // still draws the text and any sort glyph on top of it.
            e.Paint(e.CellBounds, DataGridViewPaintParts.All & (~DataGridViewPaintParts.Border & ~DataGridViewPaintParts.Background));
        }


        /// <summary>
        /// 列标题上的鼠标点击事件
        /// </summary>
        /// <param name="e">event argument</param>
        protected override void OnColumnHeaderMouseClick(DataGridViewCellMouseEventArgs e)
        {
            // With custom sorting off, the base handler runs and the grid's normal automatic
            // sorting applies.
            if (!this.CustomSortEnabled)
            {
                base.OnColumnHeaderMouseClick(e);
                return;
            }

            // An ArgumentException thrown while sorting is swallowed, so a click that cannot sort
            // leaves the rows as they were and shows no error.
            try
            {
                DataGridViewColumn newColumn =
                  this.Columns[e.ColumnIndex];

                // Clicks cycle a column through ascending, descending and then the default order:
                // a column that is not the sorted one starts at ascending, and clicking the sorted
                // column moves it to the next step.
                if (this.SortedColumn != null)
                {
                    // 点击当前排序的列
                    if (this.SortedColumn == newColumn)
                    {
                        // 如果列内容是升序
                        if (this.SortOrder == SortOrder.Ascending)
                        {
                            this.Sort(newColumn, System.ComponentModel.ListSortDirection.Descending);
                        }
                        else
                        {
                            // 列内容是降序时，点击取消排序
                            this.SortedColumn.HeaderCell.SortGlyphDirection = SortOrder.None;
                            // Sorting by DefaultSortColumn in ascending order and then clearing
                            // its glyph restores a neutral order with no arrow shown; if no column
                            // has that name, the indexer yields null and the rows stay in their
                            // descending order with the glyph cleared.
                            DataGridViewColumn tmp = this.Columns[DefaultSortColumn];
                            if (tmp != null)
                            {
                                this.Sort(tmp,System.ComponentModel.ListSortDirection.Ascending);
                                tmp.HeaderCell.SortGlyphDirection = SortOrder.None;
                            }
                        }
                    }
                    else
                    {
                        // 点了第二个列，再取消前次点击的列。
                        this.Sort(newColumn, ListSortDirection.Ascending);
                    }
                }
                else
                {
                    // 第一次点击列头进行排序
                    this.Sort(newColumn, ListSortDirection.Ascending);
                }
            }
            catch (System.ArgumentException) { /* ignore error */ }
        }


        /// <summary>
        /// 当用户在列标题上双击鼠标时发生
        /// </summary>
        /// <param name="e">event argument</param>
        protected override void OnColumnHeaderMouseDoubleClick(DataGridViewCellMouseEventArgs e)
        {
            // Without custom sorting, the double click goes to the base handler unchanged.
            if (!this.CustomSortEnabled)
            {
                base.OnColumnHeaderMouseDoubleClick(e);
                return;
            }
            try
            {
                // A double click counts as one more header click, so it moves the sort cycle
                // forward one step through the same logic.
                OnColumnHeaderMouseClick(e);
            }
            catch (System.ArgumentException) { /* ignore error */ }
        }


        /// <summary>
        /// 排序比较时处理空值
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void HandleNullSortCompare(object sender, DataGridViewSortCompareEventArgs e)
        {
            // 1) 如果Value1为空，则Value1大于Value2
            // 2) 否则如果Value2为空，则Value2大于Value1
            // 3) 如果两者都不为空，则交由默认比较
            if (DBNull.Value.Equals(e.CellValue1) || e.CellValue1 == null)
            {
                // A null or DBNull CellValue1 gives 1, so it sorts after the other value in an
                // ascending sort; when both values are empty this branch still applies and gives
                // 1.
                e.SortResult = 1; // Value1大
            }
            else if (DBNull.Value.Equals(e.CellValue2) || e.CellValue2 == null)
            {
                // Only CellValue2 empty gives -1, which puts the non-empty CellValue1 first in an
                // ascending sort; when neither value is empty, SortResult is not written here, and
                // Handled is set only for a nonzero result, so the grid falls back to its own
                // comparison.
                e.SortResult = -1; // Value2大
            }

            // 排序是否完成
            e.Handled = (e.SortResult != 0);
        }

        /// <summary>
        /// 设置指定单元格具有输入焦点
        /// </summary>
        /// <param name="cell">需要获得焦点的单元格</param>
        /// <returns>成功设置返回true</returns>
        public bool TrySetCurrentCell(DataGridViewCell cell)
        {
            // Any exception from assigning CurrentCell, such as for a cell that cannot become
            // current, turns into a false return; otherwise the method returns true.
            bool flag = true;
            try
            {
                this.CurrentCell = cell;
                return flag;
            }
            catch { return false; }
        }

        /// <summary>
        /// 控制附加绘图代理
        /// </summary>
        /// <param name="sender">来源控件</param>
        /// <param name="e">事件参数</param>
        public delegate void CellPaintHandler(object sender, DataGridViewCellPaintingEventArgs e);

    }

    /// <summary>
    /// 用户控件模板：用于统一界面风格，绘制背景、标题和图标
    /// </summary>
    public class ThemedUserControl : UserControl
    {

        /// <summary>
        /// 界面样式
        /// </summary>
        [Category("Gecko"), DefaultValue(typeof(ThemeKind), "Default")]
        public ThemeKind Theme
        {
            get
            {
                ThemeKind style = this.theme;

                return style;
            }
            set
            {
                // The child recoloring and the OnThemeChanged hook run only when the value really
                // changes, and the children are synced first so the hook sees them in the new
                // colors; the control repaints even when the same theme is assigned again.
                if (this.theme != value)
                {
                    this.theme = value;

                    this.SyncChildColors();
                    this.OnThemeChanged(value);
                }

                Invalidate();
            }
        }

        /// <summary>
        /// 显示标题
        /// </summary>
        [Category("Gecko"), DefaultValue("Title")]
        public string Caption
        {
            get
            {
                string title = this.caption;

                return title;
            }
            set
            {
                // Caption and Icon are drawn only in OnPaint, so both setters request a repaint
                // straight away.
                this.caption = value;
                Invalidate();
            }
        }


        /// <summary>
        /// 显示图标
        /// </summary>
        [Category("Gecko"), DefaultValue(typeof(Image), null)]
        public Image Icon
        {
            get
            {
                Image img = this.icon;

                return img;
            }
            set
            {
                this.icon = value;
                Invalidate();
            }
        }

        /// <summary>
        /// 显示标题
        /// </summary>
        private string caption = App2.ResourceStrings.ajna();

        /// <summary>
        /// 标题图标
        /// </summary>
        private Image icon = null;

        /// <summary>
        /// 界面样式
        /// </summary>
        private ThemeKind theme = ThemeKind.Default;
        /// <summary>
        /// Container for designer-created components; InitializeComponent creates none, so it stays
        /// null and Dispose skips it.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 初始化窗口样式
        /// </summary>
        public ThemedUserControl() : base()
        {
            this.InitializeComponent();
            this.DoubleBuffered = true;

        }

        /// <summary>
        /// 重写OnPaint事件
        /// </summary>
        /// <param name="e">PaintEventArgs</param>
        protected override void OnPaint(PaintEventArgs e)
        {
            // base.OnPaint raises the Paint event before the background fill, so anything Paint
            // handlers draw is covered by the fill that follows.
            base.OnPaint(e);

            // The palette is resolved again on every paint, so an override of ResolvePalette takes
            // effect at the next repaint without storing any extra state.
            TextStyle palette = this.ResolvePalette(this.theme);
            this.DrawBackground(e.Graphics, palette);
            this.DrawHeader(e.Graphics, palette);

        }


        /// <summary>
        /// 重写：构建界面颜色样式
        /// </summary>
        /// <param name="style">当前使用的界面风格</param>
        /// <returns>界面颜色构建器</returns>
        protected virtual TextStyle ResolvePalette(ThemeKind style)
        {
            // Subclasses override this to supply their own colors and font; the base version
            // builds the header style through ThemePresets.HeaderStyleFactory.
            TextStyle palette = ThemePresets.HeaderStyleFactory.CreateHeaderStyle(theme);
            return palette;
        }
        /// <summary>
        /// 绘制背景
        /// </summary>
        /// <param name="graphics">GDI接口</param>
        /// <param name="palette">当前使用的界面颜色集</param>
        private void DrawBackground(System.Drawing.Graphics graphics, TextStyle palette)
        {
            using (System.Drawing.SolidBrush backgroudBrush = new System.Drawing.SolidBrush(palette.BackColor))
            {
                graphics.FillRectangle(backgroudBrush, this.ClientRectangle);
            }
        }
        /// <summary>
        /// 绘制窗口标题
        /// </summary>
        /// <param name="graphics">GDI接口</param>
        /// <param name="palette">当前使用的界面颜色集</param>
        private void DrawHeader(System.Drawing.Graphics graphics, TextStyle palette)
        {
            // The header band starts at the ContentPadding offset from ThemePresets, is as wide as
            // the control minus its own left and right Padding, and is HeaderHeight tall; a
            // 400-pixel-wide control with Padding 10 on each side gets a band 380 pixels wide.
            System.Drawing.Rectangle rect = new System.Drawing.Rectangle(ThemePresets.LayoutMetrics.ContentPadding.Left, ThemePresets.LayoutMetrics.ContentPadding.Top, this.Width - this.Padding.Left - this.Padding.Right, ThemePresets.LayoutMetrics.HeaderHeight);
            this.DrawHeaderBackground(graphics, rect, palette);

            // The caption is drawn before the icon, and both use the same header rectangle.
            this.DrawCaption(graphics, rect, palette);
            this.DrawIcon(graphics, rect);

        }

        /// <summary>
        /// 绘制标题栏背景
        /// </summary>
        /// <param name="graphics">GDI接口</param>
        /// <param name="rect">绘制标题的矩形区</param>
        /// <param name="palette">当前使用的界面颜色集</param>
        private void DrawHeaderBackground(System.Drawing.Graphics graphics, System.Drawing.Rectangle rect, TextStyle palette)
        {
            return;
        }

        /// <summary>
        /// 绘制窗口标题
        /// </summary>
        /// <param name="graphics">GDI接口</param>
        /// <param name="rect">绘制标题的矩形区</param>
        /// <param name="palette">当前使用的界面颜色集</param>
        private void DrawCaption(System.Drawing.Graphics graphics, System.Drawing.Rectangle rect, TextStyle palette)
        {
            // Text starts 10 pixels into the header; when there is an icon, it moves further right
            // by ButtonHeight + BorderWidth so it clears the icon slot at the left edge.
            int x = rect.Left + 10;
            if (icon != null)
                x += (ThemePresets.LayoutMetrics.ButtonHeight + ThemePresets.LayoutMetrics.BorderWidth);
            // y is the vertical middle of the header, so where the text sits relative to it
            // depends on the alignment in ThemeDefaults.EllipsisFormat.
            int y = rect.Top + rect.Height / 2;
            System.Drawing.PointF pf = new System.Drawing.PointF(x, y);
            System.Drawing.StringFormat sf = ThemeDefaults.EllipsisFormat();
            using (System.Drawing.SolidBrush textBrush = new System.Drawing.SolidBrush(palette.TextColor))
            {
                // The caption uses the palette's TextColor and TextFont, so both follow
                // ResolvePalette and therefore the theme.
                graphics.DrawString(caption, palette.TextFont, textBrush, pf, sf);
            }

        }

        /// <summary>
        /// 绘制窗口标题图标
        /// </summary>
        /// <param name="graphics">GDI接口</param>
        /// <param name="rect">标题区域</param>
        private void DrawIcon(System.Drawing.Graphics graphics, System.Drawing.Rectangle rect)
        {
            if (icon != null)
            {
                // The icon slot is a square as tall as the header, placed at its left edge, and it
                // is passed to DrawingHelper.DrawImageCentered together with a square size of
                // ButtonHeight.
                System.Drawing.Rectangle iconRect = new System.Drawing.Rectangle(rect.Left, rect.Top, rect.Height, rect.Height);
                DrawingHelper.DrawImageCentered(graphics, iconRect, icon, new System.Drawing.Size(ThemePresets.LayoutMetrics.ButtonHeight, ThemePresets.LayoutMetrics.ButtonHeight));
            }
        }

        /// <summary>
        /// 更改界面风格后，自动同步输入类子控件的背景色
        /// </summary>
        private void SyncChildColors()
        {
            TextStyle palette = this.ResolvePalette(this.theme);

            // Only direct children are checked, so CueTextBox or ComboEditor controls nested
            // inside another container keep their old background.
            foreach (System.Windows.Forms.Control control in this.Controls)
            {
                // Both input types take the palette's BackColor, the same color OnPaint uses to
                // fill the control's background.
                if (control is App.Layouts.CueTextBox || control is App.Layouts.ComboEditor)
                    control.BackColor = palette.BackColor;
            }
        }

        /// <summary>
        /// 在创建模板的子类中覆盖当前函数，完成当前界面风格变更后，与其他子组件的风格同步
        /// </summary>
        /// <param name="style">当前界面风格</param>
        protected virtual void OnThemeChanged(ThemeKind style)
        {

        }


        /// <summary>
        /// 释放所有正在使用的资源
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            // components is disposed only on an explicit Dispose call and only if it exists; base
            // disposal runs in every case.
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
            // ThemedUserControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.DoubleBuffered = true;
            this.Name = App2.ResourceStrings.ajpw();
            this.ResumeLayout(false);

        }

        #endregion
    }
}
