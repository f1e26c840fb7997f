namespace i
{
    /// <summary>
    /// One inline item of Concurrency.Slots; no caller reads a field of it.
    /// </summary>
    public struct SlotItem
    {
    }
}
