/*
 * X and Y stored as two ints, 8 bytes total.
 */
namespace Concurrency
{
    public struct Offset
    {
        public int X;

        public int Y;
    }
}
