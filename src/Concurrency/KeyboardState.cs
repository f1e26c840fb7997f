using System.Runtime.InteropServices;

namespace Concurrency
{
    public struct KeyboardState
    {
        public byte Ctrl;

        public byte Shift;

        public byte Alt;

        public byte Win;

        public byte Caps;

        public byte Num;

        /// <summary>
        /// Declared as a two-element inline array but typed as a single byte.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
        public byte Reserved;
    }
}
