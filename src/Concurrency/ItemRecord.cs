/*
 * Mixes two handles with ints and three strings; the strings marshal as pointers, not inline text.
 */
using System;

namespace Concurrency
{
    public struct ItemRecord
    {
        public IntPtr Handle;

        public int Id;

        public string Name;

        public string Summary;

        public short Code;

        public int Count;

        public IntPtr Context;

        public string Value;
    }
}
