namespace App.Designers
{
    /// <summary>
    /// Kind of position an Anchor or Bookmark (Concurrency) refers to; no caller names a value.
    /// </summary>
    public enum Locator
    {
    }
}
