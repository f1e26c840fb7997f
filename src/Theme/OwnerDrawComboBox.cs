/*
 * A ComboBox that draws its own fixed-height rows: each row's text is the item's ToString drawn at
 * the row's top-left in the combo's ForeColor. When disabled, it paints a 2-pixel
 * SystemColors.Control rectangle over its edges after every WM_PAINT (0x000F).
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace Theme
{
	public class OwnerDrawComboBox : ComboBox
    {
        public OwnerDrawComboBox()
        {
            DrawMode = DrawMode.OwnerDrawFixed;

            DrawItem += OnDrawItem;
        }
        protected void OnDrawItem(object sender, DrawItemEventArgs e)
        {
            // Index -1 means there is no item to draw, such as an empty edit area.
            if (e.Index >= 0)
            {
                var combo = sender as ComboBox;



                var back_color = System.Drawing.Color.Transparent;
                // Rows in the open list get the combo's BackColor, or light gray when selected;
                // the closed edit area stays transparent.
                if (DroppedDown)
                {
                    back_color = (e.State & DrawItemState.Selected) != DrawItemState.Selected ? combo.BackColor : Color.FromArgb(244, 244, 244);
                }
                e.Graphics.FillRectangle(new SolidBrush(back_color), e.Bounds);

                var drawBrush = new SolidBrush(combo.ForeColor);



                var loc = new Point(e.Bounds.X, e.Bounds.Y);

                e.Graphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;

                e.Graphics.DrawString(combo.Items[e.Index].ToString(), e.Font, drawBrush, loc);
            }
        }
        protected override void WndProc(ref Message m)
        {
            base.WndProc(ref m);



            if (!this.Enabled && m.Msg == 0x000F)
            {
                using (Graphics g = this.CreateGraphics())
                using (Pen p = new Pen(SystemColors.Control, 2))
                {
                    g.DrawRectangle(p, this.ClientRectangle);
                }
            }
        }
    }
}
