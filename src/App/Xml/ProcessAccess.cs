/*
 * Five fields; on 64-bit, 4 padding bytes follow Size so that Handle is 8-aligned.
 */
using System;

namespace App.Xml
{
    public struct ProcessAccess
    {
        public uint Size;

        public IntPtr Handle;

        public uint Access;

        public uint Flags;

        public uint Id;
    }
}
