/*
 * Nine int font and layout measures, 36 bytes in sequence with no padding.
 */
namespace Concurrency
{
    public struct Metrics
    {
        public int Ascent;

        public int Descent;

        public int Leading;

        public int Width;

        public int Height;

        public int Baseline;

        public int Capacity;

        public int Weight;

        public int Scale;
    }
}
