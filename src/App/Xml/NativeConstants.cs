/*
 * Two int constants; const values are compiled into callers, so changing them requires callers to
 * be rebuilt.
 */
namespace App.Xml
{
    public static class NativeConstants
    {
        public const int ShowNormal = 1;

        public const int ShowMinimized = 2;
    }
}
