/*
 * Exception raised when image data cannot be decoded, carrying the underlying GDI+ error as its
 * inner exception.
 */
using System;
using System.Runtime.Serialization;

namespace Articles
{
    [Serializable]
    public class ImageException : Exception
    {
        public ImageException() : base()
        {
        }

        public ImageException(string c) : base(c)
        {
        }

        public ImageException(string c, Exception m) : base(c, m)
        {
        }

        protected ImageException(SerializationInfo c, StreamingContext m) : base(c, m)
        {
        }
    }
}
