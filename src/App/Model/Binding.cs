namespace App.Model
{
    /// <summary>
    /// A named processor that events are handed to until it is closed.
    /// </summary>
    public interface Binding
    {
        string Name { get; set; }

        void Close();

        void Process(Request2 item);
    }
}
