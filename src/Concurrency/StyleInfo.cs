/*
 * Two style bytes precede Size, so two padding bytes place Size at offset 4.
 */
namespace Concurrency
{
    public struct StyleInfo
    {
        public byte Style;

        public byte Decoration;

        public int Size;

        public int Spacing;

        public int Indent;

        public App.Designers.ColorValue Foreground;

        public App.Designers.ColorValue Background;
    }
}
