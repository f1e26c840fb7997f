using System.Drawing;
using System.Drawing.Drawing2D;

namespace Theme
{
    /// <summary>
    /// Builds the outline of a rectangle whose corners are rounded side by side: a corner is
    /// rounded only when both sides that meet there ask for it, so turning off the bottom leaves
    /// both bottom corners square.
    /// </summary>
    public static class RoundedRectangle
    {
        public static GraphicsPath CreateRoundedPathWithCorners(Rectangle rect, int radius, int padding, bool top, bool right, bool bottom, bool left)
        {
            rect.Inflate(-padding, -padding);
            int diameter = System.Math.Max(0, System.Math.Min(radius * 2, System.Math.Min(rect.Width, rect.Height)));
            GraphicsPath path = new GraphicsPath();
            if (diameter > 0 && top && left)
            {
                path.AddArc(rect.X, rect.Y, diameter, diameter, 180, 90);
            }
            else
            {
                path.AddLine(rect.X, rect.Y, rect.X, rect.Y);
            }
            if (diameter > 0 && top && right)
            {
                path.AddArc(rect.Right - diameter, rect.Y, diameter, diameter, 270, 90);
            }
            else
            {
                path.AddLine(rect.Right, rect.Y, rect.Right, rect.Y);
            }
            if (diameter > 0 && bottom && right)
            {
                path.AddArc(rect.Right - diameter, rect.Bottom - diameter, diameter, diameter, 0, 90);
            }
            else
            {
                path.AddLine(rect.Right, rect.Bottom, rect.Right, rect.Bottom);
            }
            if (diameter > 0 && bottom && left)
            {
                path.AddArc(rect.X, rect.Bottom - diameter, diameter, diameter, 90, 90);
            }
            else
            {
                path.AddLine(rect.X, rect.Bottom, rect.X, rect.Bottom);
            }
            path.CloseFigure();
            return path;
        }
    }
}
