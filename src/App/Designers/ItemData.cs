namespace App.Designers
{
    /// <summary>
    /// Item held by Concurrency.ItemWrapper; no caller reads a field of it.
    /// </summary>
    public struct ItemData
    {
    }
}
