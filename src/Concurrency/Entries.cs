/*
 * Count plus a one-element inline Pair array; marshalling copies exactly one Pair, whatever Count
 * says.
 */
using System.Runtime.InteropServices;

namespace Concurrency
{
    public struct Entries
    {
        public int Count;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
        public Pair[] Items;
    }
}
