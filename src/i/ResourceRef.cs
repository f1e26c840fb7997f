namespace i
{
    /// <summary>
    /// Resource reference held by Concurrency.Descriptor; no caller reads a field of it.
    /// </summary>
    public struct ResourceRef
    {
    }
}
