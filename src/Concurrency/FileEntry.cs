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
        /// Inline buffer of 260 characters bounds the file name size.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
        public string FileName;

        /// <summary>
        /// Inline buffer of 80 characters, so longer names are cut off when marshalled.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 80)]
        public string AlternateName;
    }
}
