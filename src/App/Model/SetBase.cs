namespace App.Model
{
    /// <summary>
    /// A set of addresses: Add tells whether the address was new.
    /// </summary>
    public interface SetBase
    {
        bool Add(string uri);

        long Count { get; }
    }
}
