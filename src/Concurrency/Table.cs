/*
 * Version, 32 key shorts, an eight-short key block, Flags, 32 value shorts, a value block and
 * Checksum. That is 4+64+16+4+64+16+4 = 172 bytes, and the sizes line up so no padding is needed.
 */
using System;
using System.Runtime.InteropServices;

namespace Concurrency
{
    public struct Table
    {
        public int Version;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
        public short[] Keys;

        public ShortGrid KeyBlock;

        public int Flags;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
        public short[] Values;

        public ShortGrid ValueBlock;

        public int Checksum;
    }
}
