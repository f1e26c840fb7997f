/*
 * Version, Size, Major, Minor and Reserved sit at offsets 0, 4, 8, 10 and 12. Name fills 32 inline
 * ANSI bytes from offset 16, so the header is 48 bytes.
 */
using System;
using System.Runtime.InteropServices;

namespace Concurrency
{
    public struct Header
    {
        public int Version;

        public int Size;

        public short Major;

        public short Minor;

        public int Reserved;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
        public string Name;
    }
}
