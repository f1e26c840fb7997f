/*
 * Three int fields, two RangeValue bounds and an inline Padding2 of four ints.
 */
using System;

namespace Concurrency
{
    public struct LayoutInfo
    {
        public int Index;

        public int Offset;

        public int Count;

        public RangeValue Minimum;

        public RangeValue Maximum;

        public Padding2 Padding;
    }
}
