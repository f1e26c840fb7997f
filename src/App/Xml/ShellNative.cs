/*
 * Imports the shell app-bar call, which takes an AppBarMessage and an AppBarData block by
 * reference; SetLastError keeps the code for Marshal.GetLastWin32Error.
 */
using System;
using System.Runtime.InteropServices;

namespace App.Xml
{
    public static class ShellNative
    {
        [DllImport("shell32.dll", EntryPoint = "SHAppBarMessage", SetLastError = true)]
        public static extern IntPtr SHAppBarMessage(AppBarMessage message, [In] ref AppBarData data);
    }
}
