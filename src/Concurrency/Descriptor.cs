/*
 * Record combining an Id, three ResourceRef values, four size ints and two inline strings.
 */
using System.Runtime.InteropServices;

namespace Concurrency
{
    public struct Descriptor
    {
        public int Id;

        public i.ResourceRef Primary;

        public i.ResourceRef Secondary;

        public i.ResourceRef Tertiary;

        public int Width;

        public int Height;

        public int Depth;

        public int Stride;

        /// <summary>
        /// Path and Code are inline character buffers of 260 and 14; with the default ANSI set they
        /// take that many bytes, and longer strings are truncated.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
        public string Path;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 14)]
        public string Code;
    }
}
