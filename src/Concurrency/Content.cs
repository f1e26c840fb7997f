/*
 * Four ints followed by an inline Padding2 of four more ints, giving 32 bytes in sequence.
 */
namespace Concurrency
{
    public struct Content
    {
        public int Kind;

        public int Id;

        public int Revision;

        public int Size;

        public Padding2 Margins;
    }
}
