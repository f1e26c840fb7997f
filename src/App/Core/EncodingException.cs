/*
 * An exception that carries a System.Text.Encoding, which a handler can read back through
 * GetEncoding.
 */
using System;
using System.Text;

namespace App.Core
{
    class EncodingException : Exception
    {
        Encoding _encoding;
        internal EncodingException(Encoding encoding)
        {
            _encoding = encoding;
        }

        internal Encoding GetEncoding()
        {
            return _encoding;
        }
    }
}
