/*
 * Three colour bytes with no alpha, 3 bytes total.
 */
namespace Concurrency
{
    public struct RgbBytes
    {
        public byte Red;

        public byte Green;

        public byte Blue;
    }
}
