/*
 * Sequential block passed by reference to SHAppBarMessage; on 64-bit, 4 padding bytes precede
 * Handle.
 */
using System;

namespace App.Xml
{
    public struct AppBarData
    {
        public uint Size;

        public IntPtr Handle;

        public uint CallbackMessage;

        public AppBarState State;

        public NativeRect Area;

        public int LParam;
    }
}
