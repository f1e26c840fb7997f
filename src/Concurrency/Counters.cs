/*
 * Seven int counters; Total is stored, not computed, so it holds whatever value was last written.
 */
namespace Concurrency
{
    public struct Counters
    {
        public int Reads;

        public int Writes;

        public int Hits;

        public int Misses;

        public int Errors;

        public int Retries;

        public int Total;
    }
}
