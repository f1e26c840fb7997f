using System;

namespace App.Printing
{
    /// <summary>
    /// Region calls of the skin renderer; the region is made by i.GdiNative, which works on
    /// Windows and under Mono alike.
    /// </summary>
    internal static partial class NativeMethods
    {
        internal static IntPtr CreateRoundRectRgn(int left, int top, int right, int bottom, int widthEllipse, int heightEllipse)
        {
            return new IntPtr(i.GdiNative.CreateRoundRectRgn(left, top, right, bottom, widthEllipse, heightEllipse));
        }
    }
}
