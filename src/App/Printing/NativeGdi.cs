using System;
using System.Runtime.InteropServices;

namespace App.Printing
{
	/// <summary>
	/// The GDI calls StyledLabel.CacheFontMetrics makes for each text run. Where gdi32/user32 do
	/// not have them (Mono on Linux maps gdi32 to libgdiplus, which lacks these entry points),
	/// the screen DPI comes from GDI+, and the outline metrics of the selected font are worked
	/// out from its GDI+ font (on Mono a font's HFONT is its GDI+ font): underline and strikeout
	/// from the em size and descent, sub- and superscript in the usual proportions. The run's
	/// other metrics come from its FontFamily in CacheFontMetrics itself.
	/// </summary>
	internal static class NativeGdi
	{
		private const int LOGPIXELSX = 88;

		private const int LOGPIXELSY = 90;

		private static bool unavailable;

		/// <summary>
		/// Size of OUTLINETEXTMETRICW, and the offsets StyledLabel.ReadOutlineMetrics reads.
		/// </summary>
		private const int OutlineMetricsSize = 212;

		/// <summary>
		/// The font each device context holds while the GDI calls are missing.
		/// </summary>
		private static readonly System.Collections.Hashtable selectedFonts = new System.Collections.Hashtable();

		[DllImport("gdiplus.dll")]
		private static extern int GdipGetFontSize(IntPtr font, out float size);

		[DllImport("gdiplus.dll")]
		private static extern int GdipGetFontUnit(IntPtr font, out int unit);

		[DllImport("gdiplus.dll")]
		private static extern int GdipGetFontStyle(IntPtr font, out int style);

		[DllImport("gdiplus.dll")]
		private static extern int GdipGetFamily(IntPtr font, out IntPtr family);

		[DllImport("gdiplus.dll")]
		private static extern int GdipDeleteFontFamily(IntPtr family);

		[DllImport("gdiplus.dll")]
		private static extern int GdipGetEmHeight(IntPtr family, int style, out short emHeight);

		[DllImport("gdiplus.dll")]
		private static extern int GdipGetCellDescent(IntPtr family, int style, out short descent);

		[DllImport("gdi32.dll", EntryPoint = "GetOutlineTextMetricsW")]
		private static extern int GetOutlineTextMetrics(IntPtr hdc, int size, IntPtr buffer);

		[DllImport("gdi32.dll", EntryPoint = "SelectObject")]
		private static extern IntPtr SelectObject(IntPtr hdc, IntPtr obj);

		[DllImport("gdi32.dll", EntryPoint = "DeleteObject")]
		private static extern bool DeleteObject(IntPtr obj);

		[DllImport("gdi32.dll", EntryPoint = "GetDeviceCaps")]
		private static extern int GetDeviceCaps(IntPtr hdc, int index);

		[DllImport("user32.dll", EntryPoint = "GetDC")]
		private static extern IntPtr GetDC(IntPtr hwnd);

		[DllImport("user32.dll", EntryPoint = "ReleaseDC")]
		private static extern int ReleaseDC(IntPtr hwnd, IntPtr hdc);

		/// <summary>GetOutlineTextMetrics: bytes needed (null buffer) or written; 0 on failure.</summary>
		public static int hob(IntPtr hdc, int size, IntPtr buffer)
		{
			if (!unavailable)
			{
				try
				{
					return GetOutlineTextMetrics(hdc, size, buffer);
				}
				catch (Exception ex) when (IsMissing(ex))
				{
				}
			}
			object font = selectedFonts[hdc];
			if (font == null)
			{
				return 0;
			}
			if (buffer == IntPtr.Zero)
			{
				return OutlineMetricsSize;
			}
			return OutlineMetricsFromFont((IntPtr)font, size, buffer);
		}

		private static int OutlineMetricsFromFont(IntPtr font, int size, IntPtr buffer)
		{
			float emSize;
			int unit;
			int style;
			IntPtr family;
			try
			{
				if (size < OutlineMetricsSize || GdipGetFontSize(font, out emSize) != 0 || GdipGetFontUnit(font, out unit) != 0
					|| GdipGetFontStyle(font, out style) != 0 || GdipGetFamily(font, out family) != 0)
				{
					return 0;
				}
			}
			catch (Exception ex) when (ex is EntryPointNotFoundException || ex is DllNotFoundException)
			{
				return 0;
			}
			short emHeight = 0;
			short cellDescent = 0;
			bool read = GdipGetEmHeight(family, style, out emHeight) == 0 && GdipGetCellDescent(family, style, out cellDescent) == 0 && emHeight > 0;
			GdipDeleteFontFamily(family);
			if (!read)
			{
				return 0;
			}
			// Point (3) and inch-based units are turned into pixels at the screen DPI, where
			// HtmlLabel expects point-size metrics to be taken.
			float dpi = DpiInfo.GetDPI();
			float em = unit == 3 ? emSize / 72f * dpi : unit == 4 ? emSize * dpi : unit == 5 ? emSize / 300f * dpi : unit == 6 ? emSize / 25.4f * dpi : emSize;
			float descent = em * cellDescent / emHeight;
			int thickness = Math.Max(1, (int)Math.Round(em / 14f));
			for (int offset = 0; offset < OutlineMetricsSize; offset += 4)
			{
				Marshal.WriteInt32(buffer, offset, 0);
			}
			Marshal.WriteInt32(buffer, 0, OutlineMetricsSize);
			// subscript size and offset, superscript size and offset
			Marshal.WriteInt32(buffer, 152, (int)Math.Round(em * 0.62f));
			Marshal.WriteInt32(buffer, 160, (int)Math.Round(em * 0.14f));
			Marshal.WriteInt32(buffer, 168, (int)Math.Round(em * 0.62f));
			Marshal.WriteInt32(buffer, 176, (int)Math.Round(em * 0.34f));
			// strikeout thickness and height above the baseline, underline thickness and position
			// (negative: below the baseline)
			Marshal.WriteInt32(buffer, 180, thickness);
			Marshal.WriteInt32(buffer, 184, (int)Math.Round(em * 0.26f));
			Marshal.WriteInt32(buffer, 188, thickness);
			Marshal.WriteInt32(buffer, 192, -Math.Max(1, (int)Math.Round(descent / 2f)));
			return OutlineMetricsSize;
		}

		/// <summary>SelectObject: the object selected before, or zero.</summary>
		public static IntPtr hob(IntPtr hdc, IntPtr obj)
		{
			if (!unavailable)
			{
				try
				{
					return SelectObject(hdc, obj);
				}
				catch (Exception ex) when (IsMissing(ex))
				{
				}
			}
			// Selecting back the zero handed out before ends the selection.
			object previous = selectedFonts[hdc];
			if (obj == IntPtr.Zero)
			{
				selectedFonts.Remove(hdc);
			}
			else
			{
				selectedFonts[hdc] = obj;
			}
			return previous != null ? (IntPtr)previous : IntPtr.Zero;
		}

		/// <summary>DeleteObject.</summary>
		public static bool hob(IntPtr obj)
		{
			if (!unavailable)
			{
				try
				{
					return DeleteObject(obj);
				}
				catch (Exception ex) when (IsMissing(ex))
				{
				}
			}
			return false;
		}

		/// <summary>GetDeviceCaps; the resolution indexes fall back to the screen DPI GDI+ reports.</summary>
		public static int hob(IntPtr hdc, int index)
		{
			if (!unavailable)
			{
				try
				{
					return GetDeviceCaps(hdc, index);
				}
				catch (Exception ex) when (IsMissing(ex))
				{
				}
			}
			if (index == LOGPIXELSX || index == LOGPIXELSY)
			{
				return (int)DpiInfo.GetDPI();
			}
			return 0;
		}

		/// <summary>GetDC: the device context of the window (the screen for zero), or zero.</summary>
		public static IntPtr hoc(IntPtr hwnd)
		{
			if (!unavailable)
			{
				try
				{
					return GetDC(hwnd);
				}
				catch (Exception ex) when (IsMissing(ex))
				{
				}
			}
			return IntPtr.Zero;
		}

		/// <summary>ReleaseDC.</summary>
		public static int hoc(IntPtr hwnd, IntPtr hdc)
		{
			if (!unavailable)
			{
				try
				{
					return ReleaseDC(hwnd, hdc);
				}
				catch (Exception ex) when (IsMissing(ex))
				{
				}
			}
			return 0;
		}

		/// <summary>
		/// A missing library or entry point stays missing, so later calls skip straight to the
		/// fallback.
		/// </summary>
		private static bool IsMissing(Exception ex)
		{
			if (ex is EntryPointNotFoundException || ex is DllNotFoundException)
			{
				unavailable = true;
				return true;
			}
			return false;
		}
	}
}
