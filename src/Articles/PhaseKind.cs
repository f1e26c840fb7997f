namespace Articles
{
    /// <summary>
    /// The state of the licence that TransferState tracks.
    /// </summary>
    public enum PhaseKind
    {
        None,
        Restricted,
        Licensed
    }
}
