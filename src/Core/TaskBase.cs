namespace Core
{
    /// <summary>
    /// Something made ready by a call after its options are set.
    /// </summary>
    public interface TaskBase
    {
        void Initialize();
    }
}
