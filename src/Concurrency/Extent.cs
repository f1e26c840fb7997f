/*
 * Width and height stored as two ints, 8 bytes total.
 */
namespace Concurrency
{
    public struct Extent
    {
        public int Width;

        public int Height;
    }
}
