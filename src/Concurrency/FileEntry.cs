using System;
using System.Runtime.InteropServices;

namespace Concurrency
{
    public struct FileEntry
    {
        public IntPtr Handle;

        public int Attributes;

        public int Flags;

        /// <summary>
        /// ByValArray with a string field; the 260 entries bound the inline buffer size.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 260)]
        public string FileName;

        /// <summary>
        /// Inline buffer of 80 characters, so longer names are cut off when marshalled.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 80)]
        public string AlternateName;
    }
}
