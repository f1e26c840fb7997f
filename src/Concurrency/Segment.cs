/*
 * Line segment endpoints stored as four ints, start point before end point.
 */
namespace Concurrency
{
    public struct Segment
    {
        public int StartX;

        public int StartY;

        public int EndX;

        public int EndY;
    }
}
