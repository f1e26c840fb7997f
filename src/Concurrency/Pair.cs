/*
 * Two ints, 8 bytes; Entries embeds one of these inline.
 */
namespace Concurrency
{
    public struct Pair
    {
        public int First;

        public int Second;
    }
}
