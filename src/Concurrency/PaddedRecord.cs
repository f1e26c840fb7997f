/*
 * An int Id followed by an inline Padding2, 20 bytes total.
 */
namespace Concurrency
{
    public struct PaddedRecord
    {
        public int Id;

        public Padding2 Padding;
    }
}
