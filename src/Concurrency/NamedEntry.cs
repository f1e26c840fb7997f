/*
 * Label spans offsets 8 to 39 as 32 inline ANSI bytes. Count follows at 40 and Flags at 44, so the
 * entry pads from 46 to 48 bytes.
 */
using System;
using System.Runtime.InteropServices;

namespace Concurrency
{
    public struct NamedEntry
    {
        public short Major;

        public short Minor;

        public int Id;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
        public string Label;

        public int Count;

        public short Flags;
    }
}
