namespace App.Core
{
    /// <summary>
    /// The kind of problem a NodeInfo notes about a stretch of parsed markup.
    /// </summary>
    public enum NodeOwner
    {
    }
}
