/*
 * Six inline bytes; marshalling copies exactly six Octets, with no length field.
 */
using System.Runtime.InteropServices;

namespace Concurrency
{
    public struct HardwareAddress
    {
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 6)]
        public byte[] Octets;
    }
}
