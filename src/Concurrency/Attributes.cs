/*
 * Four colour bytes in 4 bytes, so Offset starts at byte 4; 12 bytes total.
 */
namespace Concurrency
{
    public struct Attributes
    {
        public byte Alpha;

        public byte Red;

        public byte Green;

        public byte Blue;

        public int Offset;

        public int Length;
    }
}
