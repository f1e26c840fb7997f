namespace App.Model
{
    /// <summary>
    /// What a finished or suspended job tells its handlers: the id its scheduler gave it.
    /// </summary>
    public interface ITaskInfo
    {
        int TaskId { get; }
    }
}
