using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Resources;
using System.Windows.Forms;
using System.Xml;
using Theme;

namespace App.Layouts
{
    /// <summary>
    /// Base of the skin renderers that draw a form's frame and caption bar (DialogRenderer).
    /// </summary>
    public abstract class RendererBase
    {
        /// <summary>
        /// Tint of the frame; null keeps the skin's own colours.
        /// </summary>
        public Color? BorderColor { get; set; }

        public StateCodes BaseTheme { get; set; }

        /// <summary>
        /// Icon drawn in the caption's icon slot; the glyph set is only built when it is set.
        /// </summary>
        public Bitmap ApplicationIcon { get; set; }

        public int CaptionWidth { get; set; }

        public string CaptionText { get; set; }

        public abstract void LoadSkin();

        public abstract void ApplyWindowRegion(Form f, Size size);

        public abstract bool PaintFrame(Form f, RenderRow wcr);
    }

    /// <summary>
    /// Skin variant of a DialogRenderer, each with its own resource set.
    /// </summary>
    public enum StepKind
    {
        Light,
        Silver,
        Obsidian
    }

    /// <summary>
    /// Base colour theme of the Light skin.
    /// </summary>
    public enum StateCodes
    {
        Default,
        Alternate
    }

    /// <summary>
    /// State an ImageSet glyph is drawn in.
    /// </summary>
    public enum InternalStates
    {
        Enabled
    }

    /// <summary>
    /// Paints one of several equal-width segments cut from a skin image.
    /// </summary>
    public class SegmentPainter
    {
        private readonly Bitmap[] segments;

        public SegmentPainter(Bitmap[] segments)
        {
            this.segments = segments;
        }

        /// <summary>
        /// Draws segment index as a band across the rectangle, at the segment's own height.
        /// </summary>
        public void DrawLine(Graphics g, Rectangle bounds, int index)
        {
            Bitmap segment = segments[index];
            g.DrawImage(segment, new Rectangle(bounds.X, bounds.Y, bounds.Width, Math.Min(bounds.Height, segment.Height)));
        }

        /// <summary>
        /// Draws segment index stretched over the whole rectangle.
        /// </summary>
        public void DrawAt(Graphics g, Rectangle bounds, int index)
        {
            g.DrawImage(segments[index], bounds);
        }
    }

    /// <summary>
    /// A strip of glyphs of one size cut from one image, side by side or stacked.
    /// </summary>
    public class ImageSet
    {
        private readonly bool horizontal;

        public ImageSet(bool horizontal, Size imageSize, Bitmap image)
        {
            this.horizontal = horizontal;
            ImageSize = imageSize;
            Image = image;
        }

        public Bitmap Image { get; private set; }

        public Size ImageSize { get; private set; }

        /// <summary>
        /// Draws glyph index at the destination's location; a non-empty clip limits the drawing.
        /// </summary>
        public void DrawBackgroundAtIndex(Graphics g, int index, Rectangle destination, Rectangle clip, InternalStates state, InternalStates backState)
        {
            Rectangle source = horizontal
                ? new Rectangle(index * ImageSize.Width, 0, ImageSize.Width, ImageSize.Height)
                : new Rectangle(0, index * ImageSize.Height, ImageSize.Width, ImageSize.Height);
            Rectangle target = new Rectangle(destination.Location, ImageSize);
            if (!clip.IsEmpty)
            {
                target.Intersect(clip);
            }
            g.DrawImage(Image, target, source, GraphicsUnit.Pixel);
        }
    }

    /// <summary>
    /// Reads the values of a skin definition.
    /// </summary>
    public static class ValueParser
    {
        /// <summary>
        /// Cuts the named image into one equal-width segment per child element of the node,
        /// each tinted by the colour when one is given.
        /// </summary>
        public static Bitmap[] ParseSegments(XmlNode node, ResourceManager resources, string imageName, Color? tint)
        {
            Bitmap image = (Bitmap)resources.GetObject(imageName);
            int count = Math.Max(1, node.SelectNodes("*").Count);
            int width = image.Width / count;
            Bitmap[] segments = new Bitmap[count];
            for (int n = 0; n < count; n++)
            {
                segments[n] = new Bitmap(width, image.Height);
                using (Graphics g = Graphics.FromImage(segments[n]))
                using (ImageAttributes attributes = new ImageAttributes())
                {
                    if (tint.HasValue)
                    {
                        Color c = tint.Value;
                        attributes.SetColorMatrix(new ColorMatrix(new float[][]
                        {
                            new float[] { c.R / 255f, 0, 0, 0, 0 },
                            new float[] { 0, c.G / 255f, 0, 0, 0 },
                            new float[] { 0, 0, c.B / 255f, 0, 0 },
                            new float[] { 0, 0, 0, 1, 0 },
                            new float[] { 0, 0, 0, 0, 1 }
                        }));
                    }
                    g.DrawImage(image, new Rectangle(0, 0, width, image.Height), n * width, 0, width, image.Height, GraphicsUnit.Pixel, attributes);
                }
            }
            return segments;
        }

        /// <summary>
        /// "width,height".
        /// </summary>
        public static Size ParseSize(string value)
        {
            string[] parts = value.Split(',');
            return new Size(int.Parse(parts[0].Trim()), int.Parse(parts[1].Trim()));
        }

        /// <summary>
        /// "R,G,B", read as DrawingHelper.ParseColor reads it.
        /// </summary>
        public static Color ParseColor(string value)
        {
            return DrawingHelper.ParseColor(value);
        }

        public static bool ParseBool(string value)
        {
            return value.Trim() == "1" || bool.Parse(value.Trim());
        }
    }
}

namespace App.Printing
{
    /// <summary>
    /// Kind of a caption-bar slot (RenderItem.Theme).
    /// </summary>
    public enum SlotKind
    {
        Close,
        Minimize,
        Maximize,
        Icon
    }
}
