/*
 * Imports FindWindow, which returns IntPtr.Zero when no window matches; SetLastError keeps the
 * Win32 error code for Marshal.GetLastWin32Error.
 */
using System;
using System.Runtime.InteropServices;

namespace App.Xml
{
    public static class WindowNative
    {
        [DllImport("user32.dll", EntryPoint = "FindWindow", SetLastError = true)]
        public static extern IntPtr FindWindow(string className, string windowName);
    }
}
