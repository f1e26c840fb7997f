/*
 * Stores edges and sizes separately; nothing ties Width to Right − Left or Height to Bottom − Top.
 */
namespace Concurrency
{
    public struct Bounds
    {
        public int Left;

        public int Top;

        public int Right;

        public int Bottom;

        public int Width;

        public int Height;

        public int Depth;
    }
}
