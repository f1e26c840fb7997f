/*
 * Provides styling data and static drawing helpers for themed controls. ControlStyle bundles
 * colors, border, corner and text settings, and can deep-copy its font and string format.
 * DrawingHelper supplies color arithmetic, GraphicsPath builders for rounded rectangles and their
 * single edges, and routines that draw images, text and layered borders. Each path builder takes
 * inset coordinates from GetEdges and corner curves from the same arc helpers, so straight
 * segments end where arcs begin. DrawText and MeasureText both pass text through ApplyTextCase, so
 * measured and drawn strings match.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;

namespace Theme {
    public class ControlStyle {

        /// <summary>
        /// Color, enum, int and double fields are value types and are copied directly. The Font and
        /// StringFormat are cloned, so the copy holds its own GDI+ objects and disposing one style
        /// leaves the other intact. Clone is called on TextFont and TextFormat directly, so both
        /// must be non-null.
        /// </summary>
        public ControlStyle Clone() {
            ControlStyle result = new ControlStyle();

            result.BorderColor = BorderColor;

            result.BorderStyle = BorderStyle;

            result.CornerRadius = CornerRadius;

            result.ShadowColor = ShadowColor;

            result.ShadowOffset = ShadowOffset;

            result.BackColor = BackColor;

            result.HoverBackColor = HoverBackColor;

            result.PressedBackColor = PressedBackColor;

            result.DisabledBackColor = DisabledBackColor;

            result.BorderWidth = BorderWidth;

            result.Corners = Corners;

            result.TextColor = TextColor;

            result.TextFont = TextFont.Clone() as Font;

            result.TextFormat = TextFormat.Clone() as StringFormat;

            return result;
        }


        public Color BorderColor = Color.Empty;
        public BorderStyle2 BorderStyle;
        public double CornerRadius = 0.15d;
        public Color ShadowColor = Color.Empty;
        public int ShadowOffset;
        public Color BackColor = Color.Empty;
        public Color HoverBackColor = Color.Empty;
        public Color PressedBackColor = Color.Empty;
        public Color DisabledBackColor = Color.Empty;
        public int BorderWidth;
        public CornerStyle Corners;
        public Color TextColor = Color.White;
        public Font TextFont = new Font(App2.ResourceStrings.ajpp(), 9.75f, FontStyle.Regular);
        public StringFormat TextFormat = ThemeDefaults.EllipsisFormat();

    }

    #region Control Structure

    #region Control Attributes

    // Utility class
    public class DrawingHelper {

        #region Rectangle

        #region Contains Point (simple utility)

        /// <summary>
        /// Check if a Rectangle contain a Point
        /// </summary>
        public static bool ContainsPoint(Rectangle rectangle, Point p) {
            // Wraps the point in a 1 by 1 rectangle and tests for overlap. This is true exactly
            // when p.X lies in [X, X + Width) and p.Y lies in [Y, Y + Height). For a 10 by 10
            // rectangle at (0,0), (9,9) is inside and (10,5) is not. A rectangle with zero width
            // contains no point.
            Rectangle r = new Rectangle(p.X, p.Y, 1, 1);
            bool result = rectangle.IntersectsWith(r);
            return result;
        }

        #endregion Contains Point (simple utility)

        #endregion Rectangle

        #region Color

        /// <summary>
        /// Transition between two colors
        /// </summary>
        public static Dimensions ColorDifference(Color sourceColor, Color destinationColor) {
            // The R, G and B differences go into Columns, Rows and Gap, each from -255 to 255;
            // alpha is ignored. From (100, 50, 200) to (200, 50, 0) the result is 100, 0 and -200,
            // which ApplyColorDelta then scales.
            Dimensions result = new Dimensions();
            result.Columns = destinationColor.R - sourceColor.R;
            result.Rows = destinationColor.G - sourceColor.G;
            result.Gap = destinationColor.B - sourceColor.B;
            return result;
        }

        /// <summary>
        /// Calculates a Color on the path in a Transition
        /// </summary>
        public static Color ApplyColorDelta(Color sourceColor, Dimensions step, float step_percent) {
            // Adds each delta times step_percent to the source channel and truncates toward zero:
            // source R 100, delta 100 and step 0.25 give 125. A channel outside 0 to 255, for
            // example with step_percent above 1, makes FromArgb throw, and the result falls back
            // to opaque black.
            try { return Color.FromArgb((int)(sourceColor.R + step.Columns * step_percent), (int)(sourceColor.G + step.Rows * step_percent), (int)(sourceColor.B + step.Gap * step_percent)); } catch { return Color.FromArgb(0, 0, 0); }
        }

        /// <summary>
        /// Parses a color represented by R, G, B values
        /// </summary>
        public static Color ParseColor(string value) {
            // Only the FromArgb call is guarded. For example, "10,20,30" gives that color, while
            // "300,0,0" throws and yields gray (51, 51, 51). Text that does not split into three
            // parts gives black, because ParseColorValues then returns zeros.
            int[] color = ParseColorValues(value);
            try {
                return Color.FromArgb(color[0], color[1], color[2]);
            } catch {
                return Color.FromArgb(51, 51, 51);
            }
        }

        /// <summary>
        /// Creates Brush from color's value
        /// </summary>
        public static SolidBrush CreateBrush(string value) {
            Color c = ParseColor(value);
            SolidBrush result = new SolidBrush(c);
            return result;
        }

        /// <summary>
        /// Mixes 2 colors in half and creates a middle color
        /// Used mostly for calculating colors when necessary
        /// </summary>
        public static Color AverageColor(Color color1, Color color2) {
            // Channels are summed as int before halving, so no byte overflow occurs. Integer
            // division rounds down, so R values 1 and 2 average to 1. Alpha is not averaged, and
            // the result is opaque.
            Color result = Color.FromArgb((int)(color1.R + color2.R) / 2, (int)(color1.G + color2.G) / 2, (int)(color1.B + color2.B) / 2);
            return result;
        }

        #endregion Color

        #region Drawing2D

        /// <summary>
        /// The inset parameter, which callers fill with padding, moves every side inward. Right and
        /// bottom subtract one more, so they are the last pixel inside the rectangle rather than
        /// one past it. For (0, 0, 100, 50) with inset 2, the edges are 2, 2, 97 and 47.
        /// </summary>
        private static void GetEdges(Rectangle primaryRectangle, int diameter, out int rLeft, out int rTop, out int rRight, out int rBottom) {
            rLeft = primaryRectangle.X + diameter;
            rRight = primaryRectangle.X + primaryRectangle.Width - 1 - diameter;
            rTop = primaryRectangle.Y + diameter;
            rBottom = primaryRectangle.Y + primaryRectangle.Height - 1 - diameter;
        }

        /// <summary>
        /// Builds an open path along the top side only, so a border can be drawn one side at a
        /// time. Each straight segment starts or stops diameter pixels in from a rounded corner,
        /// where the arc ends.
        /// </summary>
        public static GraphicsPath BuildTopEdgePath(Rectangle baseRectangle, int diameter, CornerStyle edge, int padding) {
            int left, top, right, bottom;
            GetEdges(baseRectangle, padding, out left, out top, out right, out bottom);
            GraphicsPath result = new GraphicsPath();
            switch (edge) {
                case CornerStyle.Left:
                    int leftArc = left + diameter;
                    AddTopLeftArc(result, baseRectangle, diameter, padding);
                    result.AddLine(leftArc, top, right, top);
                    break;

                case CornerStyle.All:
                case CornerStyle.Top:
                    int leftEdge = left + diameter;
                    int rightEdge = right - diameter;
                    AddTopLeftArc(result, baseRectangle, diameter, padding);
                    result.AddLine(leftEdge, top, rightEdge, top);
                    AddTopRightArc(result, baseRectangle, diameter, padding);
                    break;

                case CornerStyle.Right:
                    int rightArc = right - diameter;
                    result.AddLine(left, top, rightArc, top);
                    AddTopRightArc(result, baseRectangle, diameter, padding);
                    break;

                // Bottom, and any style with no case of its own, gives a plain line across the
                // full inset width.
                default:
                    result.AddLine(left, top, right, top);
                    break;
            }
            return result;
        }

        /// <summary>
        /// For All and Left, the bottom-left arc ends on the left edge and the top-left arc starts
        /// there. GraphicsPath joins consecutive arcs with a straight line, so that line forms the
        /// left side and none is added explicitly.
        /// </summary>
        public static GraphicsPath BuildLeftEdgePath(Rectangle baseRectangle, int diameter, CornerStyle edge, int padding) {
            int left, top, right, bottom;
            GetEdges(baseRectangle, padding, out left, out top, out right, out bottom);
            GraphicsPath result = new GraphicsPath();
            switch (edge) {
                case CornerStyle.All:
                case CornerStyle.Left:
                    AddBottomLeftArc(result, baseRectangle, diameter, padding);
                    AddTopLeftArc(result, baseRectangle, diameter, padding);
                    break;

                case CornerStyle.Top:
                    int topEdge = baseRectangle.Y + padding + diameter;
                    result.AddLine(left, bottom, left, topEdge);
                    AddTopLeftArc(result, baseRectangle, diameter, padding);
                    break;

                // Where a case label sits has no effect on matching in C#. Default still takes
                // only styles without their own case, such as Right.
                default:
                    result.AddLine(left, top, left, bottom);
                    break;

                case CornerStyle.Bottom:
                    int bottomEdge = baseRectangle.Y + baseRectangle.Height - padding - diameter;
                    AddBottomLeftArc(result, baseRectangle, diameter, padding);
                    result.AddLine(left, bottomEdge, left, top);
                    break;
            }
            return result;
        }

        public static GraphicsPath BuildBottomEdgePath(Rectangle baseRectangle, int diameter, CornerStyle edge, int padding) {
            int left, top, right, bottom;
            GetEdges(baseRectangle, padding, out left, out top, out right, out bottom);
            GraphicsPath result = new GraphicsPath();
            switch (edge) {
                case CornerStyle.Left:
                    int leftEdge = left + diameter;
                    AddBottomLeftArc(result, baseRectangle, diameter, padding);
                    result.AddLine(leftEdge, bottom, right, bottom);
                    break;

                default:
                    result.AddLine(left, bottom, right, bottom);
                    break;

                case CornerStyle.Right:
                    int rightEdge = right - diameter;
                    result.AddLine(left, bottom, rightEdge, bottom);
                    AddBottomRightArc(result, baseRectangle, diameter, padding);
                    break;

                case CornerStyle.All:
                case CornerStyle.Bottom:
                    int leftArc = left + diameter;
                    int rightArc = right - diameter;
                    // A sweep of 75 draws only part of each corner. The bottom-right arc runs from
                    // 15 to 90 degrees and the bottom-left from 90 to 165, so the curve stops
                    // short of both vertical sides.
                    AddBottomRightArc(result, baseRectangle, diameter, padding, 75);
                    result.AddLine(rightArc, bottom, leftArc, bottom);
                    AddBottomLeftArc(result, baseRectangle, diameter, padding, 75);
                    break;
            }
            return result;
        }

        public static GraphicsPath BuildRightEdgePath(Rectangle baseRectangle, int diameter, CornerStyle edge, int padding) {
            int left, top, right, bottom;
            GetEdges(baseRectangle, padding, out left, out top, out right, out bottom);
            GraphicsPath result = new GraphicsPath();
            switch (edge) {
                case CornerStyle.All:
                case CornerStyle.Right:
                    AddTopRightArc(result, baseRectangle, diameter, padding);
                    AddBottomRightArc(result, baseRectangle, diameter, padding);
                    break;

                case CornerStyle.Top:
                    int topEdge = baseRectangle.Y + padding + diameter;
                    AddTopRightArc(result, baseRectangle, diameter, padding);
                    result.AddLine(right, topEdge, right, bottom);
                    break;

                default:
                    result.AddLine(right, top, right, bottom);
                    break;

                case CornerStyle.Bottom:
                    int bottomEdge = baseRectangle.Y + baseRectangle.Height - padding - diameter;
                    result.AddLine(right, top, right, bottomEdge);
                    AddBottomRightArc(result, baseRectangle, diameter, padding);
                    break;
            }
            return result;
        }

        /// <summary>
        /// Each case traces the outline clockwise, rounding only the corners chosen by edge. The
        /// default branch, taken by any style without its own case, gives four straight sides at
        /// the inset edges.
        /// </summary>
        public static GraphicsPath BuildRoundedPath(Rectangle baseRectangle, int diameter, CornerStyle edge, int padding) {
            int left, top, right, bottom;
            GetEdges(baseRectangle, padding, out left, out top, out right, out bottom);
            GraphicsPath result = new GraphicsPath();
            switch (edge) {
                default:
                    // create path for square corners
                    result.AddLine(left, top, right, top);
                    result.AddLine(right, top, right, bottom);
                    result.AddLine(right, bottom, left, bottom);
                    result.AddLine(left, bottom, left, top);
                    break;

                case CornerStyle.All:
                    // round all corners
                    AddTopLeftArc(result, baseRectangle, diameter, padding);
                    AddTopRightArc(result, baseRectangle, diameter, padding);
                    AddBottomRightArc(result, baseRectangle, diameter, padding);
                    AddBottomLeftArc(result, baseRectangle, diameter, padding);
                    break;

                case CornerStyle.Left:
                    // round left corners
                    int leftEdge = left + diameter;
                    result.AddLine(right, bottom, leftEdge, bottom);
                    AddBottomLeftArc(result, baseRectangle, diameter, padding);
                    AddTopLeftArc(result, baseRectangle, diameter, padding);
                    result.AddLine(leftEdge, top, right, top);
                    break;

                case CornerStyle.Top:
                    // round top corners
                    int topEdge = top + diameter;
                    result.AddLine(left, bottom, left, topEdge);
                    AddTopLeftArc(result, baseRectangle, diameter, padding);
                    AddTopRightArc(result, baseRectangle, diameter, padding);
                    result.AddLine(right, topEdge, right, bottom);
                    break;

                case CornerStyle.Right:
                    // round right corners
                    int rightEdge = right - diameter;
                    result.AddLine(left, top, rightEdge, top);
                    AddTopRightArc(result, baseRectangle, diameter, padding);
                    AddBottomRightArc(result, baseRectangle, diameter, padding);
                    result.AddLine(rightEdge, bottom, left, bottom);
                    break;

                case CornerStyle.Bottom:
                    // round bottom corners
                    int bottomEdge = bottom - diameter;
                    result.AddLine(right, top, right, bottomEdge);
                    AddBottomRightArc(result, baseRectangle, diameter, padding);
                    AddBottomLeftArc(result, baseRectangle, diameter, padding);
                    result.AddLine(left, baseRectangle.Y + baseRectangle.Height - padding - diameter, left, top);
                    break;
            }
            // Joins the last point back to the first, completing the shape; the single-edge
            // builders leave their paths open.
            result.CloseFigure();
            return result;
        }

        /// <summary>
        /// Every arc helper uses a bounding square of side diameter * 2, so the curve reaches
        /// diameter pixels along both adjoining sides. This one runs from (left, top + diameter) to
        /// (left + diameter, top).
        /// </summary>
        private static void AddTopLeftArc(GraphicsPath graphPath, Rectangle baseRectangle, int diameter, int padding) {
            graphPath.AddArc(baseRectangle.X + padding, baseRectangle.Y + padding, diameter * 2, diameter * 2, 180, 90);
        }

        private static void AddTopRightArc(GraphicsPath graphPath, Rectangle baseRectangle, int diameter, int padding) {
            // The square's left side is the inset right edge minus diameter * 2, so the arc from
            // 270 to 360 degrees ends exactly on the inset right edge.
            graphPath.AddArc((baseRectangle.X + baseRectangle.Width - 1 - padding) - (diameter * 2), baseRectangle.Y + padding, diameter * 2, diameter * 2, 270, 90);
        }

        private static void AddBottomRightArc(GraphicsPath graphPath, Rectangle baseRectangle, int diameter, int padding) {
            AddBottomRightArc(graphPath, baseRectangle, diameter, padding, 90);
        }

        private static void AddBottomRightArc(GraphicsPath graphPath, Rectangle baseRectangle, int diameter, int padding, int sweepAngle) {
            // Starting at 90 - sweepAngle keeps the arc's end fixed at 90 degrees, the bottom
            // point. With the default sweep of 90, the arc runs from (right, bottom - diameter) to
            // (right - diameter, bottom).
            graphPath.AddArc((baseRectangle.X + baseRectangle.Width - 1 - padding - diameter * 2), (baseRectangle.Y + baseRectangle.Height - 1 - padding - diameter * 2), diameter * 2, diameter * 2, 90 - sweepAngle, sweepAngle);
        }

        private static void AddBottomLeftArc(GraphicsPath graphPath, Rectangle baseRectangle, int diameter, int padding) {
            AddBottomLeftArc(graphPath, baseRectangle, diameter, padding, 90);
        }

        private static void AddBottomLeftArc(GraphicsPath graphPath, Rectangle baseRectangle, int diameter, int padding, int sweepAngle) {
            graphPath.AddArc(baseRectangle.X + padding, baseRectangle.Y + baseRectangle.Height - 1 - padding - (diameter * 2), diameter * 2, diameter * 2, 90, sweepAngle);
        }

        #endregion Drawing2D

        #region Color[]

        /// <summary>
        /// Returns zeros unless the text splits into exactly three non-empty comma-separated parts.
        /// A part that int.TryParse rejects stays 0. Because empty parts are dropped, "1,,2,3"
        /// gives 1, 2, 3, while "1,2" gives 0, 0, 0.
        /// </summary>
        private static int[] ParseColorValues(string value) {
            int[] result = new int[3];
            string[] colors = value.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);

            if (colors.Length == 3) {
                for (int i = 0; i < 3; i++) {
                    int.TryParse(colors[i], out result[i]);
                }
            }
            return result;
        }

        #endregion Color[]

        #endregion Control Attributes

        #region Control Drawing

        #region Drawing

        /// <summary>
        /// Draws an Image within a Rectangle
        /// </summary>
        /// <remarks> Generic version. This is base among all of the version of this method. </remarks>
        public static void DrawImageCentered(Graphics graph, Rectangle clientRectangle, Image image, Size size) {
            if (image != null) {
                Point point = new Point();
                // The target is the rectangle's center, rounded up: for Left 10 and Width 25 it is
                // 10 + 13 = 23.
                point.X = (int)Math.Ceiling(clientRectangle.Width / 2f) + clientRectangle.Left;
                point.Y = (int)Math.Ceiling(clientRectangle.Height / 2f) + clientRectangle.Top;
                DrawImageAt(graph, point, image, size);
            }
        }

        /// <summary>
        /// Draws an Image at certain Point
        /// </summary>
        /// <remarks> Generic version. This is base among all of the version of this method. </remarks>
        public static void DrawImageAt(Graphics graph, Point point, Image image, Size size) {
            // Moves the point from the image center to its top-left, again rounding half the size
            // up. A 15-wide image centered at 23 starts at 23 - 8 = 15. The whole image is then
            // scaled to size.
            point.X -= (int)Math.Ceiling(size.Width / 2f);
            point.Y -= (int)Math.Ceiling(size.Height / 2f);

            Rectangle sourceRect = new Rectangle(0, 0, image.Width, image.Height);
            Rectangle destRect = new Rectangle(point.X, point.Y, size.Width, size.Height);
            graph.DrawImage(image, destRect, sourceRect, GraphicsUnit.Pixel);
        }

        /// <summary>
        /// Draws a Text within a client Rectangle with parameters determined by Settings
        /// </summary>
        /// <remarks> Generic version. This is base among all of the version of this method. </remarks>
        public static void DrawText(Graphics graph, string text, TextStyle settings, System.Drawing.PointF point) {
            text = ApplyTextCase(text, settings);
            using (SolidBrush brush = new SolidBrush(settings.TextColor)) {
                graph.DrawString(text, settings.TextFont, brush, point, settings.TextFormat);
            }
        }

        /// <summary>
        /// Transforms the Text by its settings
        /// </summary>
        public static string ApplyTextCase(string text, TextStyle settings) {
            ContentKind transform = settings.TextCase;
            // Only ContentKind.Upper changes the case; Normal and every other value leave the text
            // as is.
            string asIs = transform == ContentKind.Normal || transform != ContentKind.Upper ? text : text.ToUpper();
            // After casing, each occurrence of one resource string is replaced by another, and
            // both DrawText and MeasureText see the replaced text.
            string result = asIs.Replace(App2.ResourceStrings.afel(), App2.ResourceStrings.afav());
            return result;
        }

        /// <summary>
        /// Measures the size of a Text by its settings
        /// </summary>
        public static SizeF MeasureText(Graphics graph, string text, TextStyle settings) {
            // Any null argument gives SizeF.Empty instead of throwing. The size comes from the
            // font alone, since TextFormat is not passed to MeasureString.
            if (graph == null) return SizeF.Empty;
            if (text == null) return SizeF.Empty;
            if (settings == null) return SizeF.Empty;
            text = ApplyTextCase(text, settings);
            SizeF result = graph.MeasureString(text, settings.TextFont);
            return result;
        }

        /// <summary>
        /// Draws a border around a Rectangle by following a color array order as pixel order
        /// </summary>
        public static void DrawBorders(Graphics graph, Rectangle clientRectangle, Color[] borders) {
            if (borders == null) return;
            for (int i = 0; i < borders.Length; i++) {
                // Color i outlines a rectangle inset by i on every side, so the array runs from
                // the outermost ring inward. For example, three colors on (0, 0, 10, 10) draw (0,
                // 0, 10, 10), (1, 1, 8, 8) and (2, 2, 6, 6).
                Rectangle r = new Rectangle(clientRectangle.Left + i, clientRectangle.Top + i, clientRectangle.Width - i * 2, clientRectangle.Height - i * 2);
                using (Pen pen = new Pen(borders[i])) {
                    graph.DrawRectangle(pen, r);
                }
            }
        }

        #endregion Drawing

        #endregion Control Drawing
    }

    #endregion Control Structure

    public class BoundsHolder {
        public Rectangle Bounds;

        public BoundsHolder() {

            Bounds = Rectangle.Empty;

        }


        /// <summary>
        /// The readonly modifier fixes only the reference. Bounds is a public field, so assigning
        /// through Empty changes the one shared instance for every user.
        /// </summary>
        public static readonly BoundsHolder Empty = new BoundsHolder();
    }
}
