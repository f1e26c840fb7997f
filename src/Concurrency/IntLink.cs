/*
 * Int Major and Minor fields, followed by a LinkTarget.
 */
namespace Concurrency
{
    public struct IntLink
    {
        public int Major;

        public int Minor;

        public LinkTarget Target;
    }
}
