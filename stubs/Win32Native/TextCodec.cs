// Stands in for the decoder of the hidden values that Win32Native.ApiClient puts in its query
// strings and headers (TextCodec.cbz, given a hidden string). Like App2.ResourceStrings it decodes
// nothing: cbz returns the value it is given.
namespace Win32Native
{
    public static class TextCodec
    {
        public static string cbz(string value)
        {
            return value;
        }
    }
}
