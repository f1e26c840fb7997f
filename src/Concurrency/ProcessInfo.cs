/*
 * Four ints, four handles and two strings. On 64-bit the handles start at offset 16, which is
 * already 8-aligned, so no padding follows Flags.
 */
using System;

namespace Concurrency
{
    public struct ProcessInfo
    {
        public int ProcessId;

        public int ThreadId;

        public int Priority;

        public int Flags;

        public IntPtr Handle;

        public IntPtr Module;

        public IntPtr Instance;

        public IntPtr Window;

        public string Name;

        public string Path;
    }
}
