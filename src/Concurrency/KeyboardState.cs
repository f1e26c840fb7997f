using System.Runtime.InteropServices;

namespace Concurrency
{
    [StructLayout(LayoutKind.Sequential, Size = 8)]
    public struct KeyboardState
    {
        public byte Ctrl;

        public byte Shift;

        public byte Alt;

        public byte Win;

        public byte Caps;

        public byte Num;

        /// <summary>
        /// First byte of a two-byte reserved block; the struct size covers the second byte.
        /// </summary>
        [MarshalAs(UnmanagedType.U1)]
        public byte Reserved;
    }
}
