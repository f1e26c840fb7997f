/*
 * Holds one formatted run of label text, or an inline image, and measures it for layout. Font
 * settings live in separate fields, and every setter that changes size, unit, name, style or kind
 * calls UpdateFont to rebuild the Font. CacheFontMetrics fills a FontMetrics from native outline
 * metrics, family design units and a pixel scan of rendered sample text, then caches it in a
 * static table keyed by font and device settings. MeasureTextWidth caches widths per DPI. Runs
 * holding an ImageBlock skip font metrics and take their height and baseline from ApplyAlignment
 * instead.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Text;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Xml;
using App.Layouts;
using Theme;

namespace App.Printing
{

	/// <summary>
	/// Container for each formatted text section/run.
	/// <para>A run contains of plain text along with formatting attributes.</para>
	/// </summary>
	internal class StyledLabel : System.IDisposable
	{
		public enum LabelKind {
			Left,
			Center,
			Right,
			Superscript,
			Subscript
		}

		internal enum LabelPosition {
			Static,
			Relative,
			Absolute,
			Fixed,
			MLBullets,
			MLNumbered,
			MLNumberedRoman,
			MLFontSizeFixingParagraphs,
			VerticalPadding
		}

		internal enum LabelVerticalAlign {
			None,
			LeftToRight,
			RightToLeft,
			Top,
			Middle,
			Bottom,
			Baseline
		}

		internal enum LabelDecoration {
			None,
			Underline,
			Overline,
			LineThrough,
			Shadow,
			Outline,
			Emboss,
			Engrave,
			Disc,
			Circle,
			Square,
			Decimal,
			LowerRoman,
			UpperRoman,
			LowerAlpha,
			UpperAlpha
		}

		/// <summary>
		/// UpdateFont searches these families first, matching names without regard to case, before
		/// it falls back to installed fonts.
		/// </summary>
		public static PrivateFontCollection PrivateFonts = new PrivateFontCollection();
		/// <summary>
		/// Filled by CacheFontMetrics and shared by all runs; entries are only ever added.
		/// </summary>
		private static Hashtable _metricsCache = new Hashtable();

		private string _text = App2.ResourceStrings.afav();
		private string _fontName;
		private float _size;
		private GraphicsUnit _unit;
		private PageInfo _pageInfo;
		private Font _font;
		private LabelKind _kind;
		private Color _foreColor;
		private Color _shadowColor = Color.Empty;
		private Color _outlineColor = Color.Empty;
		private FontStyle _style;
		private bool _underline;
		private bool _strickout;
		private StyledLabel _parent;
		private int _index;
		private XmlNode _xmlNode;

		private MeasuredSize _sizef = new MeasuredSize();
		private float _leftPos;
		private FontMetrics _fontMetrics = new FontMetrics();

		private RectangleF _bounds;
		private float _padding;
		private float _indent;
		private int _wrapWidth;
		private LabelSizing _justification;

		private bool _visible;
		private string _tooltip;
		private LabelPosition _position;
		private ImageBlock _imagePaint;
		private TextImageRenderer _blur;
		private bool _enabled;
		private bool _hidden;
		internal float shadowX;
		internal float shadowY;
		private float _scale;
		/// <summary>
		/// The pixel size the current Font was built with, or 0 when the Font uses a non-pixel
		/// unit. MeasureTextWidth compares against it so it does not rebuild the Font needlessly.
		/// </summary>
		public float pixelSize;
		private bool _measured;
		private StringFormat _stringFormat;
		private LabelVerticalAlign _valign;
		private LabelDecoration _decoration;
		private float _opacity;
		private int _zOrder;
		private bool _selected;

		/// <summary>
		/// Copies font, color, decoration and layout settings from source. The Font is cloned, so
		/// the copy owns its own Font. Text, position, bounds, metrics and image paint keep their
		/// defaults. A null source leaves every field at its default, including a null Font.
		/// </summary>
		internal StyledLabel(StyledLabel source) {
			if (source != null) {
				_fontName = source._fontName;
				_size = source._size;
				_unit = source._unit;
				_font = source._font != null ? (Font)source._font.Clone() : null;
				_foreColor = source._foreColor;
				_shadowColor = source._shadowColor;
				_outlineColor = source._outlineColor;
				_style = source._style;
				_underline = source._underline;
				_strickout = source._strickout;
				_parent = source._parent;
				_pageInfo = source._pageInfo;
				_xmlNode = source._xmlNode;
				_kind = source._kind;
				_wrapWidth = source._wrapWidth;
				_justification = source._justification;
				_blur = source.GetBlurNode();
				shadowX = source.shadowX;
				shadowY = source.shadowY;
				_tooltip = source._tooltip;
				_enabled = source._enabled;
				_hidden = source._hidden;
				_valign = source._valign;
				_decoration = source._decoration;
				_opacity = source._opacity;
				_zOrder = source._zOrder;
				// Replaces the renderer shared by the assignment above with a clone, so disposing
				// one run leaves the other's renderer intact.
				if (source._blur != null)
					_blur = source._blur.Clone();
			}
		}

		/// <summary>
		/// Starts as a left-kind run in black and builds the Font immediately.
		/// </summary>
		internal StyledLabel(float size, GraphicsUnit unit, string fontName, FontStyle style, bool underline, bool strickout, XmlNode xmlNode) {
			_kind = LabelKind.Left;
			_foreColor = Color.Black;
			_style = style;
			_underline = underline;
			_strickout = strickout;
			_fontName = fontName;
			_size = size;
			_unit = unit;
			_xmlNode = xmlNode;
			UpdateFont();
		}

		public bool IsEnabled() { return _enabled; }

		public void SetEnabled(bool enabled) { _enabled = enabled; }

		public bool IsHidden() { return _hidden; }

		public void SetHidden(bool hidden) { _hidden = hidden; }

		public LabelPosition GetPosition() { return _position; }

		public void SetPosition(LabelPosition position) { _position = position; }

		public string ToolTip() { return _tooltip; }

		public void SetToolTip(string tooltip) { _tooltip = tooltip; }

		public float GetShadowX() { return shadowX; }

		public void SetShadowX(float x) { shadowX = x; }

		public float GetShadowY() { return shadowY; }

		public void SetShadowY(float y) { shadowY = y; }

		public TextImageRenderer GetBlurNode() { return _blur; }

		public void SetBlurNode(TextImageRenderer blur) { _blur = blur; }

		internal float GetScale() { return _scale; }

		internal void SetScale(float scale) { _scale = scale; }

		internal MeasuredSize GetSizeF1() { return _sizef; }

		internal bool HasNoImagePaint() {
			return _imagePaint == null;
		}

		internal ImageBlock GetImagePaint() { return _imagePaint; }

		internal void SetImagePaint(ImageBlock imagePaint) { _imagePaint = imagePaint; }

		/// <summary>
		/// Only for image runs: it dereferences _imagePaint without a check. Text height becomes
		/// the image height. The baseline offset follows the image alignment: a 40-unit image gets
		/// 20 when aligned Middle and 40 when aligned Bottom. Other alignments leave the offset
		/// unchanged.
		/// </summary>
		internal void ApplyAlignment(Graphics g) {
			_fontMetrics.TextHeight = _imagePaint.MeasureHeight(g);
			ShapeKind align = _imagePaint.Alignment();
			switch (align) {
				case ShapeKind.Middle:
					_fontMetrics.BaselineOffset = _fontMetrics.TextHeight / 2f;
					break;
				case ShapeKind.Bottom:
					_fontMetrics.BaselineOffset = _fontMetrics.TextHeight;
					break;
			}
		}

		internal FontMetrics GetFontMetrics() {
			return _fontMetrics;
		}

		internal float GetIndent() { return _indent; }

		internal void SetIndent(float indent) { _indent = indent; }

		internal int GetWrapWidth() { return _wrapWidth; }

		internal void SetWrapWidth(int wrapWidth) { _wrapWidth = wrapWidth; }

		internal RectangleF GetBounds() { return _bounds; }

		internal void SetBounds(RectangleF bounds) { _bounds = bounds; }

		internal LabelSizing GetTextJustification() { return _justification; }

		internal void SetTextJustification(LabelSizing justification) { _justification = justification; }

		internal bool GetVisible() { return _visible; }

		internal void SetVisible(bool visible) { _visible = visible; }

		internal bool GetMeasured() { return _measured; }

		internal void SetMeasured(bool measured) { _measured = measured; }

		internal void SetOffset(float leftPos) { _leftPos = leftPos; }

		/// <summary>
		/// Accumulates the horizontal position: after SetOffset(10), AddOffset(5) returns 15.
		/// </summary>
		internal float AddOffset(float leftPos) {
			_leftPos += leftPos;
			return _leftPos;
		}

		/// <summary>
		/// Text runs report their accumulated left position, and image runs report the image width
		/// instead.
		/// </summary>
		internal float MeasureImageOffset(Graphics g) {
			if (_imagePaint == null)
				return _leftPos;
			return _imagePaint.MeasureWidth(g);
		}

		internal float GetBaseOffset() {
			if (_imagePaint == null)
				return _leftPos;
			return 0f;
		}

		internal XmlNode XmlNode() { return _xmlNode; }

		internal void SetXmlNode(XmlNode xmlNode) { _xmlNode = xmlNode; }

		internal void SetIndex(int index) { _index = index; }

		/// <summary>
		/// The first call, made with size 0 and no buffer, returns the byte count used to allocate
		/// an unmanaged buffer. The second call fills that buffer, and 32-bit values are read from
		/// it at fixed offsets. A zero size leaves the metrics untouched.
		/// </summary>
		private void ReadOutlineMetrics(IntPtr hdc) {
			int size = NativeGdi.hob(hdc, 0, IntPtr.Zero);
			if (size != 0) {
				IntPtr buffer = Marshal.AllocHGlobal(size);
				try {
					if (NativeGdi.hob(hdc, size, buffer) != 0) {
						_fontMetrics.Ascent = Marshal.ReadInt32(buffer, 152);
						_fontMetrics.ExternalLeading = Marshal.ReadInt32(buffer, 160);
						_fontMetrics.LineSpacing = Marshal.ReadInt32(buffer, 168);
						_fontMetrics.Descent = Marshal.ReadInt32(buffer, 176);
						_fontMetrics.StrikeoutThickness = Marshal.ReadInt32(buffer, 180);
						_fontMetrics.StrikeoutOffset = Marshal.ReadInt32(buffer, 184);
						_fontMetrics.UnderlineThickness = Marshal.ReadInt32(buffer, 188);
						_fontMetrics.UnderlineOffset = Marshal.ReadInt32(buffer, 192);
						// Both thicknesses are kept at a minimum of 1.
						if (_fontMetrics.UnderlineThickness == 0)
							_fontMetrics.UnderlineThickness = 1;
						if (_fontMetrics.StrikeoutThickness == 0)
							_fontMetrics.StrikeoutThickness = 1;
					}
				} finally {
					// Freed in finally so the buffer is released even if a read throws.
					Marshal.FreeHGlobal(buffer);
				}
			}
		}

		/// <summary>
		/// Text runs only. The cache key combines family name, point size, style, both DPI values,
		/// rendering hint and measuring mode. A cache hit reuses the stored FontMetrics without
		/// touching the device context.
		/// </summary>
		internal unsafe void CacheFontMetrics(Graphics g, bool typographic) {
			if (GetImagePaint() != null)
				return;

			string key = string.Concat(new string[] {
				_font.FontFamily.GetName(0),
				_font.SizeInPoints.ToString(CultureInfo.InvariantCulture),
				((int)_font.Style).ToString(CultureInfo.InvariantCulture),
				g.DpiX.ToString(CultureInfo.InvariantCulture),
				g.DpiY.ToString(CultureInfo.InvariantCulture),
				((int)g.TextRenderingHint).ToString(CultureInfo.InvariantCulture),
				typographic.ToString(CultureInfo.InvariantCulture)
			});

			FontMetrics cached = (FontMetrics)_metricsCache[key];
			if (cached == null) {
				_fontMetrics = new FontMetrics();
				// GetHdc locks the Graphics for GDI use. The outer finally calls ReleaseHdc, which
				// must pair with GetHdc before g can draw again.
				IntPtr hdc = g.GetHdc();
				try {
					// ToHfont creates a GDI font handle owned by the caller. The inner finally
					// passes the previous handle back to hob, then passes hFont, before the
					// context is released.
					IntPtr hFont = _font.ToHfont();
					IntPtr oldFont = NativeGdi.hob(hdc, hFont);
					try {
						ReadOutlineMetrics(hdc);
					} finally {
						NativeGdi.hob(hdc, oldFont);
						NativeGdi.hob(hFont);
					}
				} finally {
					g.ReleaseHdc(hdc);
				}

				// Read once from the screen context into the static FixedDpi, and reused by every
				// later call.
				if (FontMetrics.FixedDpi == 0) {
					IntPtr screenDc = NativeGdi.hoc(IntPtr.Zero);
					// 90 = LOGPIXELSY
					FontMetrics.FixedDpi = NativeGdi.hob(screenDc, 90);
					NativeGdi.hoc(IntPtr.Zero, screenDc);
				}

				// Design units are scaled to pixels. A 12pt font at 96 DPI is 16 px. With emHeight
				// 2048, cell ascent 1536, descent 512 and line spacing 2400, this gives EmHeight
				// 12, FontSize 4 and TextHeight ceil(18.75) = 19. Pixel-unit fonts use their size
				// directly.
				int lineSpacing = _font.FontFamily.GetLineSpacing(_font.Style);
				int cellAscent = _font.FontFamily.GetCellAscent(_font.Style);
				int cellDescent = _font.FontFamily.GetCellDescent(_font.Style);
				int emHeight = _font.FontFamily.GetEmHeight(_font.Style);
				float fontPixels = getFont().Unit != GraphicsUnit.Pixel ? getFont().SizeInPoints / 72f * g.DpiY : getFont().Size;
				float scale = fontPixels / emHeight;
				_fontMetrics.EmHeight = scale * cellAscent;
				_fontMetrics.FontSize = scale * cellDescent;
				_fontMetrics.TextHeight = (int)Math.Ceiling((double)(scale * lineSpacing));

				// The sample text is drawn in red into a square bitmap 10% larger than the line
				// height, for example 21 px for a height of 19. It uses the same renderer and
				// flags as the matching MeasureTextWidth mode.
				int bitmapSize = Convert.ToInt32(_fontMetrics.TextHeight * 1.1);
				Bitmap bitmap = new Bitmap(bitmapSize, bitmapSize, PixelFormat.Format24bppRgb);
				bitmap.SetResolution(g.DpiX, g.DpiY);
				Graphics bitmapGraphics = Graphics.FromImage(bitmap);
				SolidBrush brush = new SolidBrush(Color.Red);
				try {
					if (typographic)
						bitmapGraphics.DrawString(App2.ResourceStrings.afev(), _font, brush, 0f, 0f, StringFormat.GenericTypographic);
					else
						TextRenderer.DrawText(bitmapGraphics, App2.ResourceStrings.afev(), _font, new Point(0, 0), Color.Red, HtmlLabel.measureFlags);

					BitmapData data = bitmap.LockBits(new Rectangle(0, 0, bitmapSize, bitmapSize), ImageLockMode.ReadOnly, PixelFormat.Format24bppRgb);
					bool found = false;
					// The scan starts one row above the computed ascent (row 11 for EmHeight 12).
					// It tests the red byte of each pixel, which is the third byte in
					// Format24bppRgb order.
					int startRow = Convert.ToInt32(_fontMetrics.EmHeight) - 1;

					// find the first row below the glyphs that holds no drawn pixel
					for (int row = startRow; row < bitmapSize && !found; row++) {
						byte* line = (byte*)data.Scan0 + row * data.Stride;
						for (int col = 0; col < bitmapSize; col++) {
							// Reaching the last column means no earlier column in the row had red.
							// For any row after the start row, that row becomes EmHeight. For
							// example, ink on rows 11 to 13 with row 14 empty gives EmHeight 14.
							if (col == bitmapSize - 1) {
								if (row != startRow) {
									found = true;
									_fontMetrics.EmHeight = row;
									break;
								}

								// the start row is empty: search upwards for the last drawn row
								for (int upperRow = startRow - 1; upperRow > 0 && !found; upperRow--) {
									byte* upperLine = (byte*)data.Scan0 + upperRow * data.Stride;
									for (int x = 0; x < bitmapSize; x++) {
										// With row 11 empty and ink last found on row 9, EmHeight
										// becomes 10, one past the lowest inked row.
										if (upperLine[x * 3 + 2] != 0) {
											found = true;
											_fontMetrics.EmHeight = upperRow + 1;
											break;
										}
									}
								}
							} else if (line[col * 3 + 2] != 0) {
								break;
							}
						}
					}

					bitmap.UnlockBits(data);
				} finally {
					brush.Dispose();
					bitmapGraphics.Dispose();
					bitmap.Dispose();
				}

				// The scanned ascent becomes the baseline. Line height grows only if ascent plus
				// descent exceed it: max(19, ceil(14 + 4)) stays 19.
				_fontMetrics.BaselineOffset = _fontMetrics.EmHeight;
				_fontMetrics.TextHeight = Math.Max(_fontMetrics.TextHeight, (int)Math.Ceiling((double)(_fontMetrics.EmHeight + _fontMetrics.FontSize)));
				_metricsCache[key] = _fontMetrics;
			} else {
				_fontMetrics = cached;
			}
		}

		/// <summary>
		/// Typographic mode uses Graphics.MeasureString with a lazily created GenericTypographic
		/// format that also counts trailing spaces and does not clip. The other mode uses
		/// TextRenderer.MeasureText. The width is cached in the MeasuredSize and recomputed only
		/// when the stored width is 0 or the DPI changed. Each branch zeroes the size slot it does
		/// not set.
		/// </summary>
		internal float MeasureTextWidth(Graphics g, bool typographic) {
			if (typographic) {
				if (_stringFormat == null) {
					_stringFormat = new StringFormat(StringFormat.GenericTypographic);
					_stringFormat.FormatFlags = StringFormatFlags.NoClip | StringFormatFlags.MeasureTrailingSpaces;
				}

				if (GetSizeF1().method_0().Width == 0f || GetSizeF1().DpiX() != g.DpiX) {
					GetSizeF1().SetSizeF1(g.MeasureString(GetText(), getFont(), Int32.MaxValue, _stringFormat));
					GetSizeF1().SetSizeF2(new SizeF(0f, 0f));
					GetSizeF1().SetDpiX(g.DpiX);
				}

				return GetSizeF1().method_0().Width;
			} else {
				// Point fonts are rebuilt in pixels before TextRenderer measures them: 12pt at 96
				// DPI gives 16 px. UpdateFont leaves pixelSize at 0 for point units, so the first
				// measurement always rebuilds.
				if (GetUnit() == GraphicsUnit.Point) {
					float size = getSize() / 72f * g.DpiY;
					if (size != pixelSize)
						ApplyPixelSize(size);
				}

				if (GetSizeF1().GetSizeF1().Width == 0f || GetSizeF1().DpiX() != g.DpiX) {
					GetSizeF1().SetSizeF2(TextRenderer.MeasureText(g, GetText(), getFont(), new Size(0, 0), HtmlLabel.measureFlags));
					GetSizeF1().SetSizeF1(new SizeF(0f, 0f));
					GetSizeF1().SetDpiX(g.DpiX);
				}

				return GetSizeF1().GetSizeF1().Width;
			}
		}

		internal PageInfo GetImage() { return _pageInfo; }

		internal void SetImage(PageInfo pageInfo) { _pageInfo = pageInfo; }

		internal StyledLabel GetParent() { return _parent; }

		internal void SetParent(StyledLabel parent) { _parent = parent; }

		internal float getSize() { return _size; }

		internal void SetSize(float size) {
			_size = size;
			UpdateFont();
		}

		internal GraphicsUnit GetUnit() { return _unit; }

		internal void SetUnit(GraphicsUnit unit) {
			_unit = unit;
			UpdateFont();
		}

		/// <summary>
		/// Clears the Font first so the null check reflects only this rebuild.
		/// </summary>
		internal void SetFontName(string name) {
			_fontName = name;
			_font = null;
			UpdateFont();
			if (_font == null)
				throw new InvalidOperationException(App2.ResourceStrings.ajkg() + name + App2.ResourceStrings.ajkh());
		}

		internal FontStyle GetFontStyle() { return _style; }

		internal void SetFontStyle(FontStyle value) {
			_style = value;
			UpdateFont();
		}

		internal bool Underline() { return _underline; }

		internal void setUnderline(bool underline) { _underline = underline; }

		internal bool getStrickout() { return _strickout; }

		internal void setStrickout(bool strickout) { _strickout = strickout; }

		internal Font getFont() { return _font; }
		
		internal string GetText() { return _text; }

		internal void SetText(string text) { _text = text; }

		internal LabelKind GetKind() { return _kind; }

		internal void SetKind(LabelKind kind) {
			_kind = kind;
			UpdateFont();
		}

		internal float GetOpacity() { return _opacity; }

		internal void SetOpacity(float opacity) { _opacity = opacity; }

		internal int GetZOrder() { return _zOrder; }

		internal void SetZOrder(int zOrder) { _zOrder = zOrder; }

		internal bool IsSelected() { return _selected; }

		internal void SetSelected(bool selected) { _selected = selected; }

		internal LabelVerticalAlign GetVerticalAlign() { return _valign; }

		internal void SetVerticalAlign(LabelVerticalAlign valign) { _valign = valign; }

		internal LabelDecoration GetDecoration() { return _decoration; }

		internal void SetDecoration(LabelDecoration decoration) { _decoration = decoration; }

		internal Color ForeColor() { return _foreColor; }

		internal void SetForeColor(Color foreColor) { _foreColor = foreColor; }

		internal Color GetOutlineColor() { return _outlineColor; }

		internal void SetOutlineColor(Color outlineColor) { _outlineColor = outlineColor; }

		internal Color GetShadowColor() { return _shadowColor; }

		internal void SetShadowColor(Color shadowColor) { _shadowColor = shadowColor; }

		internal float GetPadding() { return _padding; }

		internal void SetPadding(float padding) { _padding = padding; }

		/// <summary>
		/// Sets the font size.
		/// </summary>
		/// <param name="size">New size.</param>
		/// <remarks>
		/// <para>The font is built with GraphicsUnit.Pixel; the unit and size settings
		/// are restored afterwards.</para></remarks>
		internal void ApplyPixelSize(float size) {
			// The original unit and size are restored in finally. getSize and GetUnit still
			// report, for example, 12 points while the Font holds 16 px, and pixelSize records the
			// pixel value.
			GraphicsUnit unit = _unit;
			float size1 = _size;
			try {
				_unit = System.Drawing.GraphicsUnit.Pixel;
				_size = size;
				UpdateFont();
				pixelSize = size;
			} finally {
				_unit = unit;
				_size = size1;
			}
		}

		/// <summary>
		/// Updates the snapshot of current settings into the internal Font.
		/// </summary>
		internal void UpdateFont() {
			_font = null;
			// pixelSize follows the Font only for pixel units; 0 marks a non-pixel Font.
			if (_unit == GraphicsUnit.Pixel)
				pixelSize = _size;
			else
				pixelSize = 0;

			try {
				// A private family wins over an installed font with the same name.
				foreach (FontFamily ff in PrivateFonts.Families) {
					if (String.Compare(ff.Name, _fontName, true, System.Globalization.CultureInfo.InvariantCulture) == 0) {
						_font = new Font(ff, _size, _style, _unit);
						return;
					}
				}

				_font = new Font(_fontName, _size, _style, _unit);
			} catch {
				_font = new Font(App2.ResourceStrings.ajki(), _size, _style, _unit);
			}
		}

		/// <summary>
		/// Disposes the blur renderer, Font and image paint and nulls each one, so a second call
		/// does nothing.
		/// </summary>
		void IDisposable.Dispose() {
			if (_blur != null) {
				_blur.Dispose();
				_blur = null;
			}

			if (_font != null) {
				_font.Dispose();
				_font = null;
			}
			
			if (GetImagePaint() != null) {
				GetImagePaint().Dispose();
				SetImagePaint(null);
			}
		}
	}
}
