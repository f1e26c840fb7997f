/*
 * Device record with no MarshalAs on its strings, so Vendor, Product and Serial marshal as
 * pointers to separate ANSI strings rather than inline text. Layer and Priority are 16-bit and
 * share one 4-byte slot before Reserved.
 */
using System;

namespace Concurrency
{
    public struct DeviceInfo
    {
        public int Size;

        public string Vendor;

        public string Product;

        public string Serial;

        public int Revision;

        public int Width;

        public int Height;

        public int Depth;

        public int Rate;

        public int Flags;

        public int Mode;

        public int Format;

        public short Layer;

        public short Priority;

        public int Reserved;

        public IntPtr Handle;

        public IntPtr Context;

        public IntPtr Cookie;
    }
}
