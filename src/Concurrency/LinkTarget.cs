namespace Concurrency
{
    /// <summary>
    /// Target of IntLink and ShortLink; no caller reads a field of it.
    /// </summary>
    public struct LinkTarget
    {
    }
}
