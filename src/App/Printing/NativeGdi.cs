using System;
using System.Runtime.InteropServices;

namespace App.Printing
{
	/// <summary>
	/// The GDI calls StyledLabel.CacheFontMetrics makes for each text run. Where gdi32/user32 do
	/// not have them (Mono on Linux maps gdi32 to libgdiplus, which lacks these entry points),
	/// each call gives the answer of a failed GDI call, so the run keeps the metrics it computes
	/// from its FontFamily; the screen DPI then comes from GDI+.
	/// </summary>
	internal static class NativeGdi
	{
		private const int LOGPIXELSX = 88;

		private const int LOGPIXELSY = 90;

		private static bool unavailable;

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
			return 0;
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
			return IntPtr.Zero;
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
