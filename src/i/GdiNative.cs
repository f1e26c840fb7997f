using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace i
{
    /// <summary>
    /// Region handles for the borderless forms. The round-rect region is built with GDI+ and its
    /// handle taken with Region.GetHrgn: on Windows that is a GDI HRGN (freed with DeleteObject
    /// through Region.ReleaseHrgn), under Mono it is the libgdiplus region that Region.FromHrgn
    /// and Region.ReleaseHrgn expect there, where gdi32's CreateRoundRectRgn does not exist.
    /// Handles are 64-bit values, so they are returned as long.
    /// </summary>
    public static class GdiNative
    {
        /// <summary>
        /// Like gdi32's CreateRoundRectRgn: right and bottom are exclusive, the corners are arcs of
        /// an ellipse widthEllipse by heightEllipse.
        /// </summary>
        public static long CreateRoundRectRgn(int left, int top, int right, int bottom, int widthEllipse, int heightEllipse)
        {
            int width = Math.Max(0, right - left - 1);
            int height = Math.Max(0, bottom - top - 1);
            int w = Math.Min(widthEllipse, width);
            int h = Math.Min(heightEllipse, height);
            using (GraphicsPath path = new GraphicsPath())
            {
                if (w > 0 && h > 0)
                {
                    path.AddArc(left, top, w, h, 180, 90);
                    path.AddArc(left + width - w, top, w, h, 270, 90);
                    path.AddArc(left + width - w, top + height - h, w, h, 0, 90);
                    path.AddArc(left, top + height - h, w, h, 90, 90);
                    path.CloseFigure();
                }
                else
                {
                    path.AddRectangle(new Rectangle(left, top, width, height));
                }
                using (Region region = new Region(path))
                using (Bitmap bitmap = new Bitmap(1, 1))
                using (Graphics graphics = Graphics.FromImage(bitmap))
                {
                    return region.GetHrgn(graphics).ToInt64();
                }
            }
        }

        public static bool DeleteObject(IntPtr handle)
        {
            using (Region region = new Region())
            {
                region.ReleaseHrgn(handle);
            }
            return true;
        }

        public static long ngj(int left, int top, int right, int bottom, int widthEllipse, int heightEllipse)
        {
            return CreateRoundRectRgn(left, top, right, bottom, widthEllipse, heightEllipse);
        }

        public static bool ngx(IntPtr handle)
        {
            return DeleteObject(handle);
        }
    }
}
