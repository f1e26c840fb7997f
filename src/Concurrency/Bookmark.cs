/*
 * Pairs a Locator target with an Offset and Length range, both stored as ints.
 */
namespace Concurrency
{
    public struct Bookmark
    {
        public App.Designers.Locator Target;

        public int Offset;

        public int Length;
    }
}
