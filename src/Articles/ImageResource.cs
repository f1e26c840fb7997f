/*
 * Wraps encoded image bytes together with the GDI+ Image decoded from them. Every factory ends in
 * the protected constructor. That constructor opens a MemoryStream over a slice of a byte array
 * and decodes it, keeping the stream alive as long as the image because GDI+ may read from it
 * later. Copy builds a second resource over the same bytes, and Dispose releases the image and
 * then its stream.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading.Tasks;

namespace Articles
{
    public class ImageResource : ICloneable, IDisposable
    {
        /// <summary>
        /// The byte array is shared, not copied, so copies and the caller's own array see the same
        /// data.
        /// </summary>
        private readonly byte[]            buffer;
        private readonly int               offset;
        private readonly int               count;
        private readonly MemoryStream      stream;

        // To detect redundant calls to dispose
        private bool disposed;

        protected ImageResource(byte[] c, int m, int p)
        {
            try
            {
                this.buffer = c;
                this.offset = m;
                this.count = p;
                this.stream = new MemoryStream(c, m, p);
                this.image = this.LoadImage(this.Stream);
            }
            catch
            {
                // Stream is null if the MemoryStream constructor itself threw.
                this.Stream?.Dispose();
                throw;
            }
        }

        private Image LoadImage(Stream c)
        {
            // GDI+ reports bad data as ArgumentException and unsupported or damaged formats as
            // OutOfMemoryException or ExternalException; all three become ImageException.
            try
            {
                return Image.FromStream(c);
            }
            catch (ArgumentException p)
            {
                throw new ImageException(App2.ResourceStrings.InvalidImageData(), p);
            }
            catch (OutOfMemoryException t)
            {
                throw new ImageException(App2.ResourceStrings.ImageLoadFailed(), t);
            }
            catch (ExternalException v)
            {
                throw new ImageException(App2.ResourceStrings.ImageLoadFailed(), v);
            }
        }

        public Image Image
        {
            get
            {
                if (this.IsDisposed)
                {
                    throw new ObjectDisposedException(App2.ResourceStrings.ImageDisposed());
                }

                return this.image;
            }
        }

        public MemoryStream Stream
        {
            get
            {
                return this.stream;
            }
        }

        public bool IsDisposed
        {
            get
            {
                return this.disposed;
            }
            private set
            {
                this.disposed = value;
            }
        }

        public ImageFormat Format
        {
            get
            {
                // Goes through Image, so it throws ObjectDisposedException after disposal.
                return this.Image.RawFormat;
            }
        }

        public ImageResource Copy()
        {
            return new ImageResource(
                this.buffer,
                this.offset,
                this.count
            );
        }

        object ICloneable.Clone()
        {
            return this.Copy();
        }

        protected virtual void Release(bool c)
        {
            if (this.IsDisposed)
            {
                return;
            }

            if (c)
            {
                // The image is released before the stream it was decoded from.
                this.Image.Dispose();
                this.Stream.Dispose();
            }

            this.IsDisposed = true;
        }

        public void Dispose()
        {
            this.Release(true);
            GC.SuppressFinalize(this);
        }

        ~ImageResource()
        {
            // The finalizer path only sets the flag and touches no other object.
            this.Release(false);
        }

        private readonly Image image;

        public static ImageResource ReadFrom(Stream c)
        {
            var m = new MemoryStream();

            c.CopyTo(m);

            // GetBuffer returns the stream's whole internal array, which can be longer than the
            // data, so Length is passed as the count; copying starts at the source's current
            // position.
            return new ImageResource(m.GetBuffer(), 0, (int)m.Length);
        }

        /// <summary>
        /// m sets the initial capacity of the memory stream; the source stream is disposed once
        /// copied.
        /// </summary>
        public static async Task<ImageResource> FromStreamAsync(Stream c, int m = 0)
        {
            using (var p = c)
            {
                var t = new MemoryStream(m);

                await c.CopyToAsync(t).ConfigureAwait(false);

                return new ImageResource(t.GetBuffer(), 0, (int)t.Length);
            }
        }

        public static async void SaveToFileAsync(Stream c, string m)
        {
            // FileMode.Create overwrites an existing file; the copy starts at c's current
            // position.
            using (var t = new FileStream(m, FileMode.Create))
            {
                await c.CopyToAsync(t).ConfigureAwait(false);
                await t.FlushAsync().ConfigureAwait(false);
            }
        }

        public static ImageResource FromBytes(byte[] c)
        {
            // The array is used as is, so later changes to it reach the stream.
            return new ImageResource(c, 0, c.Length);
        }

        public static ImageResource FromImage(Image c)
        {
            var m = new MemoryStream();

            // The image is re-encoded as PNG whatever its original format.
            c.Save(m, ImageFormat.Png);

            return new ImageResource(m.GetBuffer(), 0, (int)m.Length);
        }
    }
}
