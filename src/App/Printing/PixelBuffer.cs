/*
 * Locks a whole bitmap for read-write access in 32-bit ARGB layout and hands out raw byte pointers
 * into its pixels, four bytes each, rows stride bytes apart. The lock is released only by the
 * explicitly implemented Dispose, reached through a using block or an IDisposable cast; pointers
 * must not be used afterwards.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Reflection;

namespace App.Printing
{
	[DefaultMember("Item")]
	internal class PixelBuffer : IDisposable
	{
		private Bitmap bitmap;

		private BitmapData bitmapData;

		private unsafe byte* scan0;

		public unsafe PixelBuffer(Bitmap value)
		{
			bitmap = value;
			bitmapData = bitmap.LockBits(new Rectangle(0, 0, bitmap.Width, bitmap.Height), ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb);
			scan0 = (byte*)(void*)bitmapData.Scan0;
		}

		void IDisposable.Dispose()
		{
			bitmap.UnlockBits(bitmapData);
		}

		public unsafe byte* GetScan0()
		{
			byte* result = scan0;
			return result;
		}

		public unsafe byte* GetPixelPointer(int x, int y)
		{
			// Example: stride 400 puts pixel (3, 2) at 2*400 + 3*4 = 812 bytes past scan0; long
			// math keeps the product from overflowing int. No bounds check is made.
			byte* result = scan0 + (long)y * bitmapData.Stride + (long)x * 4;
			return result;
		}

		public unsafe byte* GetPixelPointerWithOffset(int x, int y, int offset)
		{
			byte* result = scan0 + (long)y * bitmapData.Stride + (long)x * 4 + offset;
			return result;
		}

		public int GetStride()
		{
			int result = bitmapData.Stride;
			return result;
		}

		public int GetWidth()
		{
			int result = bitmapData.Width;
			return result;
		}

		public int GetHeight()
		{
			int result = bitmapData.Height;
			return result;
		}

		public int GetRowPadding()
		{
			int result = bitmapData.Stride - bitmapData.Width * 4;
			return result;
		}

		public Bitmap GetBitmap()
		{
			Bitmap result = bitmap;
			return result;
		}
	}
}
