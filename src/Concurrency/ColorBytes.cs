/*
 * Four single-byte colour channels, 4 bytes total, each holding 0 to 255.
 */
namespace Concurrency
{
    public struct ColorBytes
    {
        public byte Alpha;

        public byte Red;

        public byte Green;

        public byte Blue;
    }
}
