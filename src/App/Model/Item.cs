namespace App.Model
{
    /// <summary>
    /// A logger held by a repository.
    /// </summary>
    public interface Item
    {
    }
}
