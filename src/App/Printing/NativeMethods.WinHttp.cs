using System;
using System.Runtime.InteropServices;

namespace App.Printing
{
    /// <summary>
    /// WinHTTP's automatic proxy lookup (Windows only), used by SystemProxySetting.
    /// </summary>
    internal static partial class NativeMethods
    {
        /// <summary>
        /// WINHTTP_AUTOPROXY_OPTIONS.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        internal struct OpenOptions
        {
            public uint Flags;
            public uint AutoDetectFlags;
            [MarshalAs(UnmanagedType.LPWStr)]
            public string AutoConfigUrl;
            public IntPtr Reserved1;
            public uint Reserved2;
            [MarshalAs(UnmanagedType.Bool)]
            public bool AutoLogonIfChallenged;
        }

        /// <summary>
        /// WINHTTP_PROXY_INFO: the proxy and bypass strings are freed with GlobalFree.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        internal struct AddressInfo
        {
            public uint AccessType;
            public IntPtr Proxy;
            public IntPtr ProxyBypass;
        }

        [DllImport("winhttp.dll", EntryPoint = "WinHttpOpen", SetLastError = true, CharSet = CharSet.Unicode)]
        internal static extern IntPtr Open(string agent, int accessType, IntPtr proxyName, IntPtr proxyBypass, int flags);

        [DllImport("winhttp.dll", EntryPoint = "WinHttpDetectAutoProxyConfigUrl", SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        internal static extern bool DetectAutoConfigUrl(int detectFlags, out IntPtr url);

        [DllImport("winhttp.dll", EntryPoint = "WinHttpGetProxyForUrl", SetLastError = true, CharSet = CharSet.Unicode)]
        [return: MarshalAs(UnmanagedType.Bool)]
        internal static extern bool GetProxyForUrl(IntPtr session, string url, [In] ref OpenOptions options, out AddressInfo info);

        [DllImport("winhttp.dll", EntryPoint = "WinHttpCloseHandle", SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        internal static extern bool CloseHandle(IntPtr handle);
    }
}
