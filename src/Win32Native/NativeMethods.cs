using System;
using System.Runtime.InteropServices;

namespace Win32Native
{
    /// <summary>
    /// user32 calls the second launch uses to bring the running copy's window back.
    /// </summary>
    internal static class NativeMethods
    {
        [DllImport("user32.dll", EntryPoint = "SendMessage")]
        internal static extern IntPtr cdz(IntPtr hWnd, uint msg, IntPtr wParam, IntPtr lParam);

        [DllImport("user32.dll", EntryPoint = "SetForegroundWindow")]
        internal static extern bool cei(IntPtr hWnd);
    }
}
