namespace Concurrency
{
    /// <summary>
    /// Minimum/maximum of LayoutInfo; no caller reads a field of it.
    /// </summary>
    public struct RangeValue
    {
    }
}
