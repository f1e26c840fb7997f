namespace App.Designers
{
    /// <summary>
    /// Foreground/background colour of Concurrency.StyleInfo; no caller reads a field of it.
    /// </summary>
    public struct ColorValue
    {
    }
}
