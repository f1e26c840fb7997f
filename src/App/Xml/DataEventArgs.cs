namespace App.Xml
{
    /// <summary>
    /// Payload of DataEventHandler; nothing raises the event, so it carries no members.
    /// </summary>
    public class DataEventArgs : System.EventArgs
    {
    }
}
