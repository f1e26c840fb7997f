/*
 * Eight 16-bit cells, 16 bytes; Table embeds this block twice.
 */
namespace Concurrency
{
    public struct ShortGrid
    {
        public short Cell1;

        public short Cell2;

        public short Cell3;

        public short Cell4;

        public short Cell5;

        public short Cell6;

        public short Cell7;

        public short Cell8;
    }
}
