/*
 * Key and Value strings with an int Start and Length range.
 */
namespace Concurrency
{
    public struct TextRange
    {
        public string Key;

        public string Value;

        public int Start;

        public int Length;
    }
}
