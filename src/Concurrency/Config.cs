/*
 * Eleven int fields fill 44 bytes, and the ten byte fields that follow occupy bytes 44 to 53.
 * Four-byte alignment pads the total from 54 to 56 bytes, and each byte field holds 0 to 255.
 */
namespace Concurrency
{
    public struct Config
    {
        public int Width;

        public int Height;

        public int Depth;

        public int Rate;

        public int Left;

        public int Top;

        public int Right;

        public int Bottom;

        public int Gap;

        public int Margin;

        public int Limit;

        public byte Alpha;

        public byte Beta;

        public byte Gamma;

        public byte Delta;

        public byte Epsilon;

        public byte Zeta;

        public byte Eta;

        public byte Theta;

        public byte Iota;
    }
}
