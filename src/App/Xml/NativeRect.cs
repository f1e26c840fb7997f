/*
 * Four int edges in 16 bytes; nothing here keeps Right at least Left.
 */
namespace App.Xml
{
    public struct NativeRect
    {
        public int Left;

        public int Top;

        public int Right;

        public int Bottom;
    }
}
