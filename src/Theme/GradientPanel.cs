using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Runtime.Serialization;
using System.Security.Permissions;
using System.Windows.Forms;
using App.Printing;
using App2;

namespace Theme
{
	/// <summary>
	/// Encapsulates a color and a position along a gradient. </summary>
	/// <remarks>
	/// This class specifies the color and position for a point in a gradient.
	/// </remarks>
	[Serializable(), TypeConverter(typeof(ColorStopConverter))]
	    [ToolboxItem(false), DesignTimeVisible(false)]
	public class ColorStop : ISerializable, ICloneable
	{
		//
		// The position along the gradient for this point.
		//
		private float position;
		//
		// The color for this point along the gradient.
		//
		private Color color =
	System.Drawing.Color.White;

		public Color Color()
		{
			return color;
		}
		public void SetColor(Color value)
		{
			color = value;
		}

		public float Position()
		{
			return position;
		}
		/// <summary>
		/// Clamps to the range 0 to 1, so 1.5 is stored as 1 and -0.2 as 0.
		/// </summary>
		public void SetPosition(float value)
		{
			// ensure value is between 0 and 1
			if (value < 0f)
			{
				position = 0f;
			}
			else if (value > 1f)
			{
				position = 1f;
			}
			else
			{
				position = value;
			}
		}

		//
		// Initializes a new instance of the color stop that is white and at position 0.
		//
		public ColorStop() : this(System.Drawing.Color.White, 0f)
		{
		}

		public ColorStop(Color color, float position)
		{
			this.color = color;
			// The constructor stores the position as given, without the clamp that SetPosition
			// applies.
			this.position = position;
		}

		public object Clone()
		{
			return new ColorStop(this.color, this.position);
		}

		// deserialization constructor
		public ColorStop(SerializationInfo info, StreamingContext
			context)
		{
			if (info == null)
			{
				throw new
					ArgumentNullException(ResourceStrings.ajlh());
			}
			// The keys read here must match the keys written in GetObjectData, or stored stops
			// will not load.
			color = (Color) info.GetValue(ResourceStrings.aiqz(),
				typeof(Color));
			position = (float) info.GetValue(ResourceStrings.ajli(),
				typeof(float));
		}

		public void GetObjectData(SerializationInfo info,
			StreamingContext context)
		{
			if (info == null)
			{
				throw new
					ArgumentNullException(ResourceStrings.ajlh());
			}
			info.AddValue(ResourceStrings.aiqz(), color);
			info.AddValue(ResourceStrings.ajli(), position);
		}
	}
	/// <summary>
	/// Serializeable collection of color stops. </summary>
	/// <remarks>
	/// This class provides a serializeable collection of color stops (that is:
	/// color points along a gradient). Note that it inherits from System.Collections.CollectionBase.
	/// </remarks>
	[Serializable()]
	    public class ColorStopCollection : CollectionBase, ICollection, IEnumerable
	{
		//
		// Returns the number of color stops in the collection.
		public int StopCount()
		{
			return this.List.Count;
		}

		//
		// Represents a color stop in the collection at the specified
		// index location.
		public ColorStop this[int index]
		{
			get
			{
				return ((ColorStop) List[index]);
			}
		}

		//
		// Adds a color stop to the end of the collection.
		public int Add(ColorStop value)
		{
			// Ensure non-null value
			ArgumentNullCheck(value);

			return List.Add(value);
		}

		//
		// Adds an array of color stops to the end of the collection.
		public void AddRange(ColorStop[] value)
		{

			// Ensure non-null value
			if (value == null)
			{
				throw new
					ArgumentNullException(ResourceStrings.ajlj());
			}
			// Null entries in the array are skipped rather than rejected, unlike Add and Insert.
			foreach (ColorStop cp in value)
			{
				if (cp != null)
				{
					List.Add(cp);
				}
			}
		}

		//
		// Inserts a color stop at the specified index.
		//
		public void Insert(int index, ColorStop value)
		{
			// Ensure non-null value
			ArgumentNullCheck(value);

			// Insert value into the CollectionBase.List at the
			// specified index.
			List.Insert(index, value);
		}

		//
		// Removes a specific color stop from the collection.
		public void Remove(ColorStop value)
		{
			// Ensure non-null value
			ArgumentNullCheck(value);

			// Remove value from the CollectionBase.List
			List.Remove(value);
		}

		//
		// Throws when the given color stop is null.
		//
		private static void ArgumentNullCheck(ColorStop value)
		{
			// Ensure non-null value
			if (value == null)
			{
				throw new
					ArgumentNullException(ResourceStrings.ajlk());
			}
		}

		//
		// Determine if the collection Contains a specific color stop.
		//
		public bool Contains(ColorStop value)
		{
			// Using the List.Contains method, determine
			// if the collection contains
			// the specified value.
			return List.Contains(value);
		}

		//
		// Determine the index of a specific color stop
		//  in the collection.
		//
		public int IndexOf(ColorStop value)
		{
			// Return the index of the color stop using the
			// List.IndexOf method.
			return List.IndexOf(value);
		}

		/// <summary>
		/// Explicit implementation so that CopyTo2 can offer a typed ColorStop[] overload.
		/// </summary>
		void ICollection.CopyTo(Array array, int index)
		{
			List.CopyTo(array, index);
		}

		//
		// Copies the Collection to an
		//  array, at the specified index.
		public void CopyTo2(ColorStop[] array, int index)
		{
			((ICollection) this).CopyTo(array, index);
		}
	}
	/// <summary>
	/// A serializeable control that paints its background with a color, a gradient and an image. </summary>
	/// <remarks>
	/// This class handles drawing the control background
	/// via a gradient.
	/// </remarks>
	[Serializable(), ToolboxItem(false)]
	public class GradientPanel : Control
	{
		private System.Drawing.Image backgroundPicture = null;
		private Color fillColor = Color.Empty;
		private GradientFill gradient;

		//
		// Determines the background image displayed for this control
		[DefaultValue((string) null), Description(
	"The background image used for the control"), Category("Appearance")]
		public System.Drawing.Image BackgroundPicture
		{
			get
			{
				return backgroundPicture;
			}
			set
			{
				System.Drawing.Image iceIn = backgroundPicture;
				backgroundPicture = value;

				// The change event is raised only when the reference changes, but the control
				// repaints on every set.
				if (iceIn != value)
				{
					OnBackgroundImageChanged(EventArgs.Empty);
				}
				Invalidate();
			}
		}

		//
		// Determines the background color for this control
		[Category("Appearance"),
		DefaultValue(typeof(Color), "Control"),
		AmbientValue(typeof(Color), "Empty"),
		Description("The background color of the component")]

		public Color FillColor
		{
			get
			{
				Color c = fillColor;
				// An empty fill color falls back to the parent's BackColor, or to the default back
				// color when there is no parent. The getter therefore never returns Color.Empty.
				return c.IsEmpty ? Parent?.BackColor ??
				           Control.DefaultBackColor  : c;
			}
			set
			{
				Color colorIn = fillColor;
				fillColor = value;

				if (colorIn != value)
				{
					// Raises BackColorChanged because this property stands in for the background
					// color.
					OnBackColorChanged(EventArgs.Empty);
				}
				Invalidate();
			}
		}

		//
		// Determines the background gradient palette for this control
		[ColorEditor.ColorPropertyAttribute("BackColor"), Category("Appearance"),
		DefaultValue((string) null), Description(
	"Background gradient fill for the control."),
		Editor(typeof(ColorEditor), typeof(UITypeEditor)),
		DesignerSerializationVisibility(
	DesignerSerializationVisibility.Visible)]

		public GradientFill Gradient
		{
			get
			{
				return gradient;
			}
			set
			{
				// No change event is raised here. Editing the stops of the same GradientFill in
				// place does not repaint until something invalidates the control.
				gradient = value;
				Invalidate();
			}
		}

		//
		// Creates a new instance of a GradientPanel and initializes properties
		public GradientPanel()
		{
			// ResizeRedraw repaints the whole control on resize, which is needed because the
			// gradient brush is sized to ClientRectangle.
			SetStyle(ControlStyles.ResizeRedraw,
				true);
			SetStyle(ControlStyles.AllPaintingInWmPaint,
				true);
			SetStyle(ControlStyles.DoubleBuffer, true);
			SetStyle(ControlStyles.FixedHeight |
				ControlStyles.Selectable, false);
			SetStyle(ControlStyles.UserPaint |
				ControlStyles.SupportsTransparentBackColor, true);

			// init variables
			BackColor = Color.Transparent;
			BackgroundImage = null;
		}

		//
		// Paints the background of the control.
		//
		protected override void OnPaintBackground(PaintEventArgs
			pevent)
		{
			// Let the parent show through when the gradient, or without one the
			// fill color, is not opaque
			if (this.gradient != null ? this.gradient.HasTransparency :
					(this.FillColor.A < 255))
			{
				base.OnPaintBackground(pevent);
			}

			// Draw background gradient
			this.PaintFill(pevent.Graphics, pevent.ClipRectangle);

			// Draw background image
			if (this.backgroundPicture != null)
			{
				DrawImageLayout(pevent.Graphics, this.backgroundPicture,
					this.BackgroundImageLayout, ClientRectangle,
					pevent.ClipRectangle, Point.Empty, RightToLeft);
			}
		}

		//
		// Draws a background gradient onto the control's client area.
		//
		internal void PaintFill(Graphics g, Rectangle bounds)
		{
			// Is there a gradient background to draw?
			if (this.gradient == null)
			{
				// check for empty color
				if (this.FillColor != Color.Transparent)
				{
					// paint background one solid color
					Brush brush = new SolidBrush(this.FillColor);
					try
					{
						g.FillRectangle(brush, bounds);
					}
					finally
					{
						brush.Dispose();
					}
				}
			}
			else
			{
				// paint background color gradient
				Brush brush = this.gradient.CreateBrush(this.ClientRectangle,
					this.FillColor);
				try
				{
					// check for solid empty brush
					if (!(brush is SolidBrush) || ((SolidBrush)
						brush).Color != Color.Transparent)
					{
						g.FillRectangle(brush, bounds);
					}
				}
				finally
				{
					brush.Dispose();
				}
			}
		}

		//
		// Draws the background image with the given layout, scroll offset
		// and right-to-left setting.
		//
		static internal void DrawImageLayout(Graphics g, System.Drawing.Image
			backgroundImage, ImageLayout backgroundImageLayout, Rectangle
			controlBounds, Rectangle clipBounds, Point scrollOffset,
			RightToLeft rtl)
		{
			if (g == null)
			{
				throw new
					ArgumentNullException(ResourceStrings.ajll());
			}
			// Tile fills only the clip area. The brush origin is shifted by the scroll offset so
			// that the tiles stay anchored to the content.
			if (backgroundImageLayout == ImageLayout.Tile)
			{

				using (TextureBrush b = new TextureBrush(backgroundImage,
					WrapMode.Tile))
				{
					if (scrollOffset != Point.Empty)
					{
						Matrix m = b.Transform;
						m.Translate(scrollOffset.X,
							scrollOffset.Y);
						b.Transform = m;
					}

					g.FillRectangle(b, clipBounds);
				}
			}
			else
			{
				Rectangle imageBounds =
			ComputeImageBounds(controlBounds,
			backgroundImage, backgroundImageLayout);
				// With no layout and right-to-left, the image is pushed to the right edge of the
				// clip area.
				if (rtl == RightToLeft.Yes && backgroundImageLayout ==
					ImageLayout.None)
				{
					imageBounds.X += clipBounds.Width -
					                 imageBounds.Width;
				}

				// When the image is not fully inside the clip, only the visible part is drawn.
				// Stretch and Zoom scale into the clipped rectangle.
				if (!clipBounds.Contains(imageBounds))
				{
					if (backgroundImageLayout == ImageLayout.Stretch ||
							backgroundImageLayout == ImageLayout.Zoom)
					{
						imageBounds.Intersect(clipBounds);
						g.DrawImage(backgroundImage, imageBounds);
					}
					else if (backgroundImageLayout == ImageLayout.None)
					{
						imageBounds.Offset(clipBounds.Location);
						Rectangle imageRectangle = imageBounds;
						imageRectangle.Intersect(clipBounds);
						Rectangle sourceImageRectangle = new Rectangle(Point.Empty,
							imageRectangle.Size);

						g.DrawImage(backgroundImage, imageRectangle,
							sourceImageRectangle.X, sourceImageRectangle.Y,
							sourceImageRectangle.Width, sourceImageRectangle.Height,
							GraphicsUnit.Pixel);
					}
					else
					{
						Rectangle imageRectangle = imageBounds;
						imageRectangle.Intersect(clipBounds);
						// The source offset equals how far the clip cuts into the image. For
						// example, image bounds at X=10 and clip at X=30 give source X=20.
						Rectangle sourceImageRectangle = new Rectangle(
							new Point(imageRectangle.X - imageBounds.X,
								imageRectangle.Y - imageBounds.Y),
							imageRectangle.Size);

						g.DrawImage(backgroundImage, imageRectangle,
							sourceImageRectangle.X, sourceImageRectangle.Y,
							sourceImageRectangle.Width, sourceImageRectangle.Height,
							GraphicsUnit.Pixel);
					}
				}
				else
				{
					ImageAttributes imageAttr = new
						ImageAttributes();
					// TileFlipXY keeps edge pixels from blending with a transparent border when
					// the image is scaled.
					imageAttr.SetWrapMode(
			System.Drawing.Drawing2D.WrapMode.TileFlipXY);
					g.DrawImage(backgroundImage, imageBounds, 0, 0,
						backgroundImage.Width, backgroundImage.Height, GraphicsUnit.Pixel,
						imageAttr);
					imageAttr.Dispose();
				}
			}
		}

		//
		// Get correct background Rectangle for paint...
		//
		static internal Rectangle ComputeImageBounds(Rectangle
			controlBounds, System.Drawing.Image backgroundImage,
			ImageLayout backgroundImageLayout)
		{
			Rectangle imageBounds = controlBounds;
			if (backgroundImage != null)
			{
				switch (backgroundImageLayout)
				{
				case ImageLayout.None:
				{
					imageBounds.Size = backgroundImage.Size;
					return imageBounds;
				}
				case ImageLayout.Center:
				{
					imageBounds.Size = backgroundImage.Size;
					Size size = controlBounds.Size;
					if (size.Width > imageBounds.Width)
					{
						// Centers the image only along an axis where the control is larger.
						// Otherwise X or Y keeps the control's origin.
						imageBounds.X =
						(size.Width - imageBounds.Width) / 2;
					}
					if (size.Height > imageBounds.Height)
					{
						imageBounds.Y =
						(size.Height - imageBounds.Height) / 2;
					}
					return imageBounds;
				}
				case ImageLayout.Stretch:
				{
					imageBounds.Size = controlBounds.Size;
					return imageBounds;
				}
				case ImageLayout.Zoom:
				{
					Size size = backgroundImage.Size;
					float num = ((float) controlBounds.Width)
					            / ((float) size.Width);
					float num2 = ((float)
						controlBounds.Height) / ((float) size.Height);
					// Zoom uses the smaller scale factor so the whole image fits. For example, a
					// 200x100 control and a 100x100 image give factors 2 and 1, so the image is
					// drawn at 100x100 and centered horizontally at X=50.
					if (num < num2)
					{
						imageBounds.Width = controlBounds.Width;
						// Adding 0.5 before the int cast rounds to the nearest pixel.
						imageBounds.Height = (int) ((size.Height
					                            * num) + 0.5);
						if (controlBounds.Y >= 0)
						{
							imageBounds.Y =
						(controlBounds.Height - imageBounds.Height)
						/ 2;
						}
						return imageBounds;
					}
					imageBounds.Height = controlBounds.Height;
					imageBounds.Width = (int) ((size.Width *
				                           num2) + 0.5);
					if (controlBounds.X >= 0)
					{
						imageBounds.X =
						(controlBounds.Width - imageBounds.Width) /
						2;
					}
					return imageBounds;
				}
				}
			}
			return imageBounds;
		}
	}
	//
	// Encapsulates a gradient fill.
	//
	[Serializable(), TypeConverter(typeof(InstanceConverter))]
	    public class GradientFill
	{
		//
		// Color array for the palette to display
		//
		private ColorStopCollection stops;

		//
		// The angle to draw the gradient at.
		[Browsable(false), DefaultValue(90f)]
		    public float Angle
		{
			get
			{
				return angle;
			}
			set
			{
				angle = value;
			}
		}
		//
		// Gets the collection of colors to draw for the gradient
		//
		[DefaultValue((string) null),
		DesignerSerializationVisibility(
			DesignerSerializationVisibility.Content),
		Browsable(false)]
		public ColorStopCollection Stops
		{
			get
			{
				return stops;
			}
		}

		//
		// Indicates if alpha blended colors are used in the gradient
		//
		[Browsable(false)]
		public bool HasTransparency
		{
			get
			{
				// any points to check?
				if (Stops == null)
				{
					return false;
				}

				// test 'em
				bool result = false;
				// Any stop with alpha below 255 makes the whole gradient count as transparent.
				foreach (ColorStop cp in Stops)
				{
					if (cp.Color().A < 255)
					{
						result = true;
						break;
					}
				}
				return result;
			}
		}

		//
		// Creates a new instance of a GradientFill.
		//
		public GradientFill() : this(new ColorStopCollection(), 90f)
		{
		}

		//
		// Create a new instance of this palette building it of an initial set of color stops.
		public GradientFill(ColorStopCollection colors) : this(colors, 90f)
		{
		}

		private float angle = 90f;
		public GradientFill(ColorStopCollection colors, float angle)
		{
			this.angle = angle;
			// A null collection is replaced by an empty one, so Stops is never null for instances
			// built here.
			if (colors == null)
			{
				colors = new ColorStopCollection();
			}
			this.stops = colors;
		}

		//
		// Clones this instance of a GradientFill.
		//
		public GradientFill Copy()
		{
			GradientFill gradientPalette = new GradientFill();
			gradientPalette.Angle = this.angle;
			// Stops are cloned so that the copy can be edited without changing this gradient.
			foreach (ColorStop colorPoint in (IEnumerable) this.stops)
			{
				gradientPalette.Stops.Add((ColorStop)
					colorPoint.Clone());
			}
			return gradientPalette;
		}

		//
		// Creates a brush with the specified extents.
		public Brush CreateBrush(Rectangle rect, Color
			empty)
		{
			return CreateBrushWithAngle(rect, empty, this.angle);
		}

		//
		// Creates a brush with the specified extents and angle.
		public Brush CreateBrushWithAngle(Rectangle rect, Color
			empty, float ang)
		{
			// if no palette, use the specified empty solid color
			Brush result;
			if (this.stops != null && this.stops.Count > 0)
			{
				// maybe a solid palette?
				if (this.stops.Count == 1)
				{
					// One stop gives a solid brush, and its position is ignored.
					result = new
				SolidBrush(this.stops[0].Color());
				}
				else if (this.stops.Count == 2)
				{
					// prepare gradient for transition from first to last color
					if (rect.Width != 0 && rect.Height != 0)
					{
						LinearGradientBrush brush = new
							LinearGradientBrush(rect,
				this.stops[0].Color(), this.stops[1].Color(),
							ang);
						// TileFlipX mirrors the gradient past the rectangle's ends instead of
						// repeating it abruptly.
						brush.WrapMode = WrapMode.TileFlipX;
						result = brush;
					}
					else
					{
						result = null;
					}
				}
				else
				{
					// perform a linear blend
					if (rect.Width != 0 && rect.Height != 0)
					{
						ColorBlend cb = new ColorBlend();
						Color[] ca = new Color[this.stops.Count];
						float[] p = new float[this.stops.Count];
						for (int k = 0; k < this.stops.Count; k++)
						{
							ca[k] = this.stops[k].Color();
							p[k] = this.stops[k].Position();
						}
						// ColorBlend requires the first position to be 0 and the last to be 1. The
						// stored end positions are overridden, while middle positions are used as
						// stored.
						p[0] = 0f;
						p[this.stops.Count - 1] = 1f; //
						// last has to be blindly set to 1.0
						cb.Colors = ca;
						cb.Positions = p;
						LinearGradientBrush brush2 = new
							LinearGradientBrush(rect, Color.Black, Color.Black,
					ang);
						brush2.InterpolationColors = cb;
						brush2.WrapMode = WrapMode.TileFlipX;
						result = brush2;
					}
					else
					{
						result = null;
					}
				}
			}
			else
			{
				// With no stops, the given empty color is used as a solid fill.
				result = new SolidBrush(empty);
			}
			return result;
		}

		//
		// Helper method to fill rect
		//
		public void Paint(Graphics g, Rectangle rect)
		{
			PaintWithAngle(g, rect, this.angle);
		}

		//
		// Helper method to fill rect at angle
		//
		public void PaintWithAngle(Graphics g, Rectangle rect,
			float ang)
		{
			if (g == null)
			{
				throw new
					ArgumentNullException(ResourceStrings.ajlm());
			}
			// White is passed as the empty color, so a gradient with no stops paints white.
			Brush b = this.CreateBrushWithAngle(rect, Color.White, ang);
			if (b == null)
			{
				return;
			}
			try
			{
				g.FillRectangle(b, rect);
			}
			finally
			{
				b.Dispose();
			}
		}
	}
}
