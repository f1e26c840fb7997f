namespace App.Model
{
    /// <summary>
    /// A logging repository; IsReady tells whether its configuration has been read.
    /// </summary>
    public interface Component2
    {
        bool IsReady { get; set; }
    }
}
