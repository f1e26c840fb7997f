/*
 * Three 16-bit colour channels, 6 bytes total, each holding −32768 to 32767.
 */
namespace Concurrency
{
    public struct ColorTriple
    {
        public short Red;

        public short Green;

        public short Blue;
    }
}
