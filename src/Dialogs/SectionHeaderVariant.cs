namespace Dialogs
{
    /// <summary>
    /// Colour set of a SectionHeader title: the default one, the primary or alternate preset, or
    /// the colours set on the header itself.
    /// </summary>
    public enum SectionHeaderVariant
    {
        Default,
        Primary,
        Alternate,
        Custom
    }
}
