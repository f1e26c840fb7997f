namespace z
{
    /// <summary>
    /// Payload of ArgEventHandler; nothing raises the event, so it carries no members.
    /// </summary>
    public class ArgPayload : System.EventArgs
    {
    }
}
