/*
 * Window record mixing ints, strings and handles. IntPtr is 4 or 8 bytes by process bitness, so
 * field offsets after Handle differ between 32-bit and 64-bit processes.
 */
using System;

namespace Concurrency
{
    public struct WindowInfo
    {
        public int Width;

        public int Height;

        public IntPtr Handle;

        public string Title;

        public string ClassName;

        public string Path;

        public string Description;

        public int Kind;

        public IntPtr Parent;

        public int Status;

        public string Label;

        public IntPtr Owner;

        public int Level;

        public IntPtr Context;

        public IntPtr Cookie;
    }
}
