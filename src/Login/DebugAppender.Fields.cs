namespace Login
{
    public partial class DebugAppender
    {
        /// <summary>
        /// Output is flushed after each event.
        /// </summary>
        private bool immediateFlush = true;
    }

    public partial class TraceAppender
    {
        private bool immediateFlush = true;
    }
}
