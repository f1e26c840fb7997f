/*
 * Five ints and a byte Second; the byte at offset 20 pads the struct to 24 bytes.
 */
namespace Concurrency
{
    public struct DateParts
    {
        public int Year;

        public int Month;

        public int Day;

        public int Hour;

        public int Minute;

        public byte Second;
    }
}
