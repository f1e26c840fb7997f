/*
 * Two shorts, then ints at offsets 4 and 8 and Status at 12; padding brings the record to 16
 * bytes.
 */
namespace Concurrency
{
    public struct Record
    {
        public short Kind;

        public short Group;

        public int Start;

        public int Length;

        public short Status;
    }
}
