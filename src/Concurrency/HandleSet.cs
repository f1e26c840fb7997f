/*
 * Two handles and five ints; the handles are 4 or 8 bytes depending on process bitness.
 */
using System;

namespace Concurrency
{
    public struct HandleSet
    {
        public IntPtr Primary;

        public IntPtr Secondary;

        public int Flags;

        public int Mode;

        public int Priority;

        public int Timeout;

        public int Retries;
    }
}
