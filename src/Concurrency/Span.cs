/*
 * Start and End stored as two ints; nothing enforces End ≥ Start.
 */
using System;

namespace Concurrency
{
    public struct Span
    {
        public int Start;

        public int End;
    }
}
