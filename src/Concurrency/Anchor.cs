/*
 * Pairs a Locator kind with an Offset and Length range, both stored as ints.
 */
namespace Concurrency
{
    public struct Anchor
    {
        public App.Designers.Locator Kind;

        public int Offset;

        public int Length;
    }
}
