/*
 * Four 16-bit edges in 8 bytes, the short-sized counterpart of NativeRect.
 */
namespace Concurrency
{
    public struct ShortRect
    {
        public short Left;

        public short Top;

        public short Right;

        public short Bottom;
    }
}
