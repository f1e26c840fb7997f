/*
 * Flat block of twenty-nine int registers with no other fields.
 */
namespace Concurrency
{
    /// <summary>
    /// Sequential int fields leave no padding, so the block is 116 bytes and RegisterN starts at
    /// byte offset 4 × (N − 1); for example Register10 starts at 36 and Register29 at 112.
    /// </summary>
    public struct ControlBlock
    {
        public int Register1;

        public int Register2;

        public int Register3;

        public int Register4;

        public int Register5;

        public int Register6;

        public int Register7;

        public int Register8;

        public int Register9;

        public int Register10;

        public int Register11;

        public int Register12;

        public int Register13;

        public int Register14;

        public int Register15;

        public int Register16;

        public int Register17;

        public int Register18;

        public int Register19;

        public int Register20;

        public int Register21;

        public int Register22;

        public int Register23;

        public int Register24;

        public int Register25;

        public int Register26;

        public int Register27;

        public int Register28;

        public int Register29;
    }
}
