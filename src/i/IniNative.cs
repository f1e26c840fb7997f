using System;
using System.Runtime.InteropServices;
using System.Text;

namespace i
{
    /// <summary>
    /// kernel32 calls for ini files (ConfigStore) and for thread handles (ThreadHelper).
    /// </summary>
    public static class IniNative
    {
        [DllImport("kernel32.dll", CharSet = CharSet.Unicode)]
        public static extern int GetPrivateProfileString(string section, string key, string defaultValue, StringBuilder value, int size, string filePath);

        [DllImport("kernel32.dll", CharSet = CharSet.Ansi)]
        public static extern int GetPrivateProfileSection(string section, byte[] buffer, int size, string filePath);

        [DllImport("kernel32.dll", CharSet = CharSet.Unicode)]
        public static extern bool WritePrivateProfileString(string section, string key, string value, string filePath);

        [DllImport("kernel32.dll", EntryPoint = "GetCurrentThreadId")]
        public static extern int pdm();

        [DllImport("kernel32.dll", EntryPoint = "OpenThread", SetLastError = true)]
        public static extern IntPtr pdc(uint desiredAccess, int inheritHandle, uint threadId);

        [DllImport("kernel32.dll", EntryPoint = "SuspendThread", SetLastError = true)]
        public static extern uint peq(IntPtr thread);

        [DllImport("kernel32.dll", EntryPoint = "ResumeThread", SetLastError = true)]
        public static extern uint pem(IntPtr thread);

        [DllImport("kernel32.dll", EntryPoint = "CloseHandle", SetLastError = true)]
        public static extern bool pdd(IntPtr handle);
    }
}
