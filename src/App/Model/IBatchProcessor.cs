namespace App.Model
{
    /// <summary>
    /// A processor that takes a batch of events at once.
    /// </summary>
    public interface IBatchProcessor
    {
        void Process(Request2[] items);
    }
}
