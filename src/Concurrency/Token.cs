/*
 * Wraps a single int Value, 4 bytes.
 */
namespace Concurrency
{
    public struct Token
    {
        public int Value;
    }
}
