namespace Utilities
{
    /// <summary>
    /// Event callback type that receives the raising object and a FlagHolder payload.
    /// </summary>
    public delegate void ValueEventHandler(object sender, FlagHolder e);
}
