/*
 * Like IntLink, but Major and Minor are 16-bit shorts instead of ints.
 */
namespace Concurrency
{
    public struct ShortLink
    {
        public short Major;

        public short Minor;

        public LinkTarget Target;
    }
}
