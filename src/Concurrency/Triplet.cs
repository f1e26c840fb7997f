/*
 * Three ints, 12 bytes in sequence.
 */
namespace Concurrency
{
    public struct Triplet
    {
        public int First;

        public int Second;

        public int Third;
    }
}
