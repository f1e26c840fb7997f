/*
 * Paints control borders and backgrounds with GDI+ from the colors and geometry in a ControlStyle.
 * DrawAllBorders is the combined entry point. It fills a background first when BorderColor is set,
 * choosing a solid, two-color or three-band fill by BorderStyle. It then strokes a gradient border
 * and up to four single-color edge outlines, so later strokes cover earlier ones where they
 * overlap. Shapes come from DrawingHelper path builders and scaled colors from ColorAdjuster, and
 * every brush, pen and path created here is disposed before its method returns.
 */
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Theme
{
	public class BorderPainter
	{
	    /// <summary>
	    /// Strokes the outline with a vertical gradient from BackColor to DisabledBackColor. Each
	    /// end falls back to ShadowColor when empty, and if either is still empty after the
	    /// fallback, nothing is drawn.
	    /// </summary>
	    public static void DrawGradientBorder(Graphics graphics, Rectangle bounds, ControlStyle style)
	    {
	        Color startColor = (style.BackColor != Color.Empty) ? style.BackColor : style.ShadowColor;
	        Color endColor = (style.DisabledBackColor != Color.Empty) ? style.DisabledBackColor : style.ShadowColor;
	        if (startColor == Color.Empty || endColor == Color.Empty)
	            return;

	        // Factor 0 at the top and 1 at the bottom keep the stroke near the start color (20%
	        // toward the end color) across the 0.3 to 0.7 span; it reaches the end color only at
	        // the bottom.
	        Blend blend = new Blend();
	        blend.Positions = new float[] { 0.0f, 0.3f, 0.7f, 1.0f };
	        blend.Factors = new float[] { 0.0f, 0.2f, 0.2f, 1.0f };

	        // The brush area is shifted up and left by one pixel relative to bounds.
	        Rectangle brushBounds = new Rectangle(bounds.X - 1, bounds.Y - 1, bounds.Width, bounds.Height);

	        using (LinearGradientBrush brush = new LinearGradientBrush(brushBounds, startColor, endColor, LinearGradientMode.Vertical))
	        {
	            brush.Blend = blend;
	            using (Pen pen = new Pen(brush))
	            {
	                // A positive BorderWidth strokes the path that DrawingHelper.BuildRoundedPath
	                // returns; zero or less strokes a plain rectangle instead.
	                if (style.BorderWidth > 0)
	                {
	                    using (var path = DrawingHelper.BuildRoundedPath(bounds, style.BorderWidth, style.Corners, 0))
	                    {
	                        graphics.DrawPath(pen, path);
	                    }
	                }
	                else
	                {
	                    var rect = bounds;
	                    // DrawRectangle covers Width+1 by Height+1 pixels, so shrinking by one
	                    // keeps the right and bottom edges inside bounds; a 100 by 30 bounds is
	                    // stroked as 99 by 29.
	                    rect.Width -= 1;
	                    rect.Height -= 1;
	                    graphics.DrawRectangle(pen, rect);
	                }
	            }
	        }
	    }

	    /// <summary>
	    /// Strokes the top-edge path in BackColor, but only when BackColor is set and
	    /// DisabledBackColor is empty; when both are set, only DrawGradientBorder uses them.
	    /// </summary>
	    public static void DrawPrimaryOutline(Graphics graphics, Rectangle bounds, ControlStyle style)
	    {
	        if (style.BackColor == Color.Empty || style.DisabledBackColor != Color.Empty)
	            return;

	        using (var path = DrawingHelper.BuildTopEdgePath(bounds, style.BorderWidth, style.Corners, 0))
	        {
	            using (var pen = new Pen(style.BackColor))
	            {
	                graphics.DrawPath(pen, path);
	            }
	        }
	    }

	    /// <summary>
	    /// Strokes the left-edge path in HoverBackColor whenever that color is set, regardless of
	    /// the other colors.
	    /// </summary>
	    public static void DrawSecondaryOutline(Graphics graphics, Rectangle bounds, ControlStyle style)
	    {
	        if (style.HoverBackColor == Color.Empty)
	            return;

	        using (var pen = new Pen(style.HoverBackColor))
	        {
	            using (var path = DrawingHelper.BuildLeftEdgePath(bounds, style.BorderWidth, style.Corners, 0))
	            {
	                graphics.DrawPath(pen, path);
	            }
	        }
	    }

	    /// <summary>
	    /// Strokes the right-edge path in PressedBackColor whenever it is set.
	    /// </summary>
	    public static void DrawTertiaryOutline(Graphics graphics, Rectangle bounds, ControlStyle style)
	    {
	        if (style.PressedBackColor == Color.Empty)
	            return;

	        using (var pen = new Pen(style.PressedBackColor))
	        {
	            using (var path = DrawingHelper.BuildRightEdgePath(bounds, style.BorderWidth, style.Corners, 0))
	            {
	                graphics.DrawPath(pen, path);
	            }
	        }
	    }

	    /// <summary>
	    /// Mirrors DrawPrimaryOutline: strokes the bottom-edge path in DisabledBackColor only when
	    /// it is set and BackColor is empty, so at most one of the two runs for a given style.
	    /// </summary>
	    public static void DrawAccentOutline(Graphics graphics, Rectangle bounds, ControlStyle style)
	    {
	        if (style.DisabledBackColor == Color.Empty || style.BackColor != Color.Empty)
	            return;

	        using (var path = DrawingHelper.BuildBottomEdgePath(bounds, style.BorderWidth, style.Corners, 0))
	        {
	            using (var pen = new Pen(style.DisabledBackColor))
	            {
	                graphics.DrawPath(pen, path);
	            }
	        }
	    }

	    /// <summary>
	    /// The calls run in painting order, so the background lies underneath and each later
	    /// outline overwrites pixels it shares with earlier ones; the top-edge outline is drawn
	    /// last and stays on top.
	    /// </summary>
	    public static void DrawAllBorders(Graphics graphics, Rectangle bounds, ControlStyle style)
	    {
	        // BorderColor serves as the background color; an empty one skips every fill.
	        if (style.BorderColor != Color.Empty)
	        {
	            DrawBackground(graphics, bounds, style);
	        }

	        DrawGradientBorder(graphics, bounds, style);
	        DrawTertiaryOutline(graphics, bounds, style);
	        DrawSecondaryOutline(graphics, bounds, style);
	        DrawAccentOutline(graphics, bounds, style);
	        DrawPrimaryOutline(graphics, bounds, style);
	    }

	    /// <summary>
	    /// Any BorderStyle value outside the five listed cases matches no branch and leaves the
	    /// background unpainted.
	    /// </summary>
	    private static void DrawBackground(Graphics graphics, Rectangle bounds, ControlStyle style)
	    {
	        BorderStyle2 borderStyle = style.BorderStyle;
	        switch (borderStyle)
	        {
	            case BorderStyle2.None:
	                FillSolidBackground(graphics, bounds, style);
	                break;
	            case BorderStyle2.Default:
	            case BorderStyle2.WithHighlight:
	                FillGradientBackground(graphics, bounds, style);
	                break;
	            case BorderStyle2.ThreeColors:
	            case BorderStyle2.ThreeColorsWithHighlight:
	                FillThreeBandBackground(graphics, bounds, style);
	                break;
	        }
	    }

	    private static void FillSolidBackground(Graphics graphics, Rectangle bounds, ControlStyle style)
	    {
	        using (SolidBrush brush = new SolidBrush(style.BorderColor))
	        {
	            using (var path = DrawingHelper.BuildRoundedPath(bounds, style.BorderWidth, style.Corners, 0))
	            {
	                FillPathWithOutline(graphics, brush, path);
	            }
	        }
	    }

	    private static void FillGradientBackground(Graphics graphics, Rectangle bounds, ControlStyle style)
	    {
	        // The factor grows with CornerRadius: CornerRadius 0.2 gives 1.2. Default puts the
	        // scaled color on top and BorderColor at the bottom; WithHighlight reverses them.
	        Color lightColor = ColorAdjuster.ScaleLightness(style.BorderColor, 1.0 + style.CornerRadius);
	        Color baseColor = style.BorderColor;
	        Color topColor = (style.BorderStyle == BorderStyle2.Default) ? lightColor : baseColor;
	        Color bottomColor = (style.BorderStyle == BorderStyle2.Default) ? baseColor : lightColor;

	        using (var path = DrawingHelper.BuildRoundedPath(bounds, style.BorderWidth, style.Corners, 0))
	        {
	            // The brush spans X-1 through X+Width and Y-1 through Y+Height, one pixel wider
	            // than bounds on every side.
	            Rectangle brushBounds = new Rectangle(bounds.X - 1, bounds.Y - 1, bounds.Width + 1, bounds.Height + 1);

	            using (var brush = new LinearGradientBrush(brushBounds, topColor, bottomColor, LinearGradientMode.Vertical))
	            {
	                FillPathWithOutline(graphics, brush, path);
	            }
	        }
	    }

	    /// <summary>
	    /// Splits bounds into three stacked bands. ThreeColors runs base, scaled, base from top to
	    /// bottom, and ThreeColorsWithHighlight runs scaled, base, scaled, with a scaling factor of
	    /// 1.1 + CornerRadius.
	    /// </summary>
	    private static void FillThreeBandBackground(Graphics graphics, Rectangle bounds, ControlStyle style)
	    {
	        Color lightColor = ColorAdjuster.ScaleLightness(style.BorderColor, 1.1 + style.CornerRadius);
	        Color baseColor = style.BorderColor;
	        Color topColor = (style.BorderStyle == BorderStyle2.ThreeColors) ? baseColor : lightColor;
	        Color middleColor = (style.BorderStyle == BorderStyle2.ThreeColors) ? lightColor : baseColor;
	        Color bottomColor = (style.BorderStyle == BorderStyle2.ThreeColors) ? baseColor : lightColor;

	        // The outer bands take the minor part of the golden split: Height 100 gives 39, so the
	        // bands span 0-39, 39-61 and 61-100 with a 22-pixel middle.
	        int bandHeight = GoldenMinor(bounds.Height);
	        int middleHeight = (int)(bounds.Height - (bandHeight * 2));

	        Rectangle topBand = new Rectangle(bounds.Left, bounds.Top, bounds.Width, bandHeight);
	        Rectangle middleBand = new Rectangle(bounds.Left, topBand.Top + bandHeight, bounds.Width, middleHeight);
	        Rectangle bottomBand = new Rectangle(bounds.Left, middleBand.Top + middleHeight, bounds.Width, bandHeight);

	        LinearGradientBrush bottomBrush = null;
	        SolidBrush middleBrush = null;
	        LinearGradientBrush topBrush = null;

	        try
	        {
	            // Both gradients end in middleColor where they touch the solid middle band, so the
	            // three bands meet without a color step.
	            bottomBrush = new LinearGradientBrush(bottomBand, middleColor, bottomColor, LinearGradientMode.Vertical);
	            middleBrush = new SolidBrush(middleColor);
	            topBrush = new LinearGradientBrush(topBand, topColor, middleColor, LinearGradientMode.Vertical);

	            // With a positive BorderWidth, the outer bands are filled through paths built with
	            // only bottom or only top corners, and the middle band stays a rectangle.
	            if (style.BorderWidth > 0)
	            {
	                using (var bottomPath = DrawingHelper.BuildRoundedPath(bottomBand, style.BorderWidth, CornerStyle.Bottom, 0))
	                {
	                    FillPathWithOutline(graphics, bottomBrush, bottomPath);
	                }

	                FillRectWithOutline(graphics, middleBrush, middleBand);

	                using (var topPath = DrawingHelper.BuildRoundedPath(topBand, style.BorderWidth, CornerStyle.Top, 0))
	                {
	                    FillPathWithOutline(graphics, topBrush, topPath);
	                }
	            }
	            else
	            {
	                FillRectWithOutline(graphics, bottomBrush, bottomBand);
	                FillRectWithOutline(graphics, middleBrush, middleBand);
	                FillRectWithOutline(graphics, topBrush, topBand);
	            }
	        }
	        finally
	        {
	            // Runs even when a later constructor or draw call throws, so any brush already
	            // created is still released.
	            if (bottomBrush != null) bottomBrush.Dispose();
	            if (middleBrush != null) middleBrush.Dispose();
	            if (topBrush != null) topBrush.Dispose();
	        }
	    }

	    /// <summary>
	    /// Fills the path, then strokes it with a pen made from the same brush, so the boundary
	    /// pixels the fill leaves out get the same paint.
	    /// </summary>
	    public static void FillPathWithOutline(Graphics graphics, Brush brush, System.Drawing.Drawing2D.GraphicsPath path)
	    {
	        graphics.FillPath(brush, path);
	        using (Pen pen = new Pen(brush))
	        {
	            graphics.DrawPath(pen, path);
	        }
	    }

	    /// <summary>
	    /// The stroke adds the extra right and bottom pixel row that DrawRectangle covers beyond
	    /// FillRectangle, so the painted area is Width+1 by Height+1.
	    /// </summary>
	    public static void FillRectWithOutline(Graphics graphics, Brush brush, Rectangle rect)
	    {
	        graphics.FillRectangle(brush, rect);
	        using (Pen pen = new Pen(brush))
	        {
	            graphics.DrawRectangle(pen, rect);
	        }
	    }

	    public static int GoldenMajor(int value)
	    {
	        // Divides by 1.618 and truncates toward zero: 100 gives 61, and 10 gives 6.
	        int major = (int)(value / 1.618);
	        return major;
	    }

	    public static int GoldenMinor(int value)
	    {
	        int major = GoldenMajor(value);
	        // The remainder after GoldenMajor, so major + minor equals value: 100 gives 39, and 10
	        // gives 4.
	        int minor = value - major;
	        return minor;
	    }

	    /// <summary>
	    /// Fills bounds with a vertical gradient from GradientTop to GradientBottom, then draws one
	    /// horizontal line per BorderBands color across the last rows.
	    /// </summary>
	    public static void DrawStripes(Graphics graphics, Rectangle bounds)
	    {
	        bounds = new Rectangle(bounds.X, bounds.Y, bounds.Width, bounds.Height);
	        using (LinearGradientBrush brush = new LinearGradientBrush(bounds, ThemeDefaults.GradientTop, ThemeDefaults.GradientBottom, LinearGradientMode.Vertical))
	        {
	            graphics.FillRectangle(brush, bounds);
	        }

	        Pen pen;
	        int y;

	        for (int i = 0; i < ThemeDefaults.BorderBands.Length; i++)
	        {
	            pen = new Pen(ThemeDefaults.BorderBands[i]);
	            // y comes from Height alone: with three bands and Height 40, the lines land at y
	            // 37, 38 and 39, with index 0 on top.
	            y = bounds.Height - ThemeDefaults.BorderBands.Length + i;
	            graphics.DrawLine(pen, 1, y, bounds.Width, y);
	            pen.Dispose();
	        }
	    }
	}
}
