using System.Drawing;
using System.Globalization;
using System.Resources;

namespace Theme
{
    /// <summary>
    /// The images are hidden: the manifest the designer part names is not in the assembly and the
    /// names it reads are hidden strings. Every image is a blank, transparent placeholder; the
    /// controls that show them scale them to their own size.
    /// </summary>
    public partial class ImageResources
    {
        static ImageResources()
        {
            resourceManager = new PlaceholderResourceManager();
        }

        private static Bitmap Blank(int size)
        {
            return new Bitmap(size, size);
        }

        /// <summary>
        /// Gives a 16x16 placeholder for every image name (Bitmap01-22).
        /// </summary>
        private class PlaceholderResourceManager : ResourceManager
        {
            public override object GetObject(string name, CultureInfo culture)
            {
                return Blank(16);
            }

            public override object GetObject(string name)
            {
                return Blank(16);
            }
        }

        // Menu icons, 32x32.
        public static Bitmap LoadBitmap20() { return Blank(32); }
        public static Bitmap LoadBitmap43() { return Blank(32); }
        public static Bitmap LoadBitmap105() { return Blank(32); }
        public static Bitmap LoadBitmap110() { return Blank(32); }
        public static Bitmap LoadBitmap152() { return Blank(32); }
        public static Bitmap LoadBitmap179() { return Blank(32); }
        public static Bitmap LoadBitmap180() { return Blank(32); }

        // Button icons, 20x20.
        public static Bitmap LoadBitmap26() { return Blank(20); }
        public static Bitmap LoadBitmap28() { return Blank(20); }
        public static Bitmap LoadBitmap113() { return Blank(20); }
        public static Bitmap LoadBitmap118() { return Blank(20); }
        public static Bitmap LoadBitmap153() { return Blank(20); }
        public static Bitmap LoadBitmap159() { return Blank(20); }

        // Small icons, 16x16.
        public static Bitmap LoadBitmap46() { return Blank(16); }
        public static Bitmap LoadBitmap78() { return Blank(16); }
        public static Bitmap LoadBitmap106() { return Blank(16); }
        public static Bitmap LoadBitmap108() { return Blank(16); }
        public static Bitmap LoadBitmap112() { return Blank(16); }

        // Grid avatar, splash logo and loading picture.
        public static Bitmap LoadBitmap99() { return Blank(64); }
        public static Bitmap LoadBitmap100() { return Blank(32); }
        public static Bitmap LoadBitmap164() { return Blank(32); }
    }
}
