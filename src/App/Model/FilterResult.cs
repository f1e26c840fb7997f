namespace App.Model
{
    /// <summary>
    /// A filter's answer for an event. Deny and Denied, Accept and Allowed are the same answers
    /// under the two names their callers use.
    /// </summary>
    public enum FilterResult
    {
        Deny = -1,
        Neutral = 0,
        Accept = 1,
        Denied = Deny,
        Allowed = Accept
    }
}
