using System;
using System.Drawing;

namespace App.Printing
{
	/// <summary>
	/// Horizontal justification of an HtmlLabel's lines (HtmlLabel.TextJustification). Lines
	/// are placed by their first run's value; Block and Fixed lay out like Left.
	/// </summary>
	public enum LabelSizing
	{
		Left,
		Right,
		Center,
		Block,
		Justify,
		Fixed
	}

	/// <summary>
	/// Vertical placement of an HtmlLabel's text block inside a fixed-size control.
	/// </summary>
	public enum LabelAlignment
	{
		Top,
		Center,
		Bottom
	}

	/// <summary>
	/// Alignment of an image run (ImageBlock) and of the image settings a resource request hands
	/// out. Middle and Bottom move the run's baseline (StyledLabel.ApplyAlignment).
	/// </summary>
	public enum ShapeKind
	{
		Default,
		Left,
		Center,
		Right,
		Top,
		Middle,
		Bottom
	}

	/// <summary>
	/// Handler of HtmlLabel's link-click event; the arguments carry the clicked link.
	/// </summary>
	public delegate void ChangeHandler(object sender, PageInfoEventArgs e);

	/// <summary>
	/// A run's cached text widths: one measured with GDI+ (method_0, set by SetSizeF1) and one
	/// measured with GDI (GetSizeF1, set by SetSizeF2), with the horizontal DPI they were taken
	/// at.
	/// </summary>
	internal class MeasuredSize
	{
		private SizeF typographicSize;

		private SizeF gdiSize;

		private float dpiX;

		public SizeF method_0() { return typographicSize; }

		public void SetSizeF1(SizeF value) { typographicSize = value; }

		public SizeF GetSizeF1() { return gdiSize; }

		public void SetSizeF2(SizeF value) { gdiSize = value; }

		public float DpiX() { return dpiX; }

		public void SetDpiX(float value) { dpiX = value; }
	}

	/// <summary>
	/// The screen's resolution, read once through GDI+ (which works on every platform).
	/// </summary>
	internal static class DpiInfo
	{
		private static float dpi;

		public static float GetDPI()
		{
			if (dpi == 0f)
			{
				using (Graphics graphics = Graphics.FromHwnd(IntPtr.Zero))
				{
					dpi = graphics.DpiY;
				}
			}
			return dpi;
		}
	}

	/// <summary>
	/// The handler slot an ImageBlock keeps (GetHandler/SetHandler); nothing in the program sets
	/// or reads one.
	/// </summary>
	internal class qg
	{
	}

	/// <summary>
	/// The colour schemes ListItemControl.ApplyTheme sets directly.
	/// </summary>
	public enum PhaseCodes
	{
		Normal,
		Selected,
		Invalid,
		Inactive,
		Highlighted,
		SelectedHighlighted
	}
}
