/// <summary>
/// One name for three button settings, as the designer code uses it: how a button stretches its
/// image (None, Horizontal, Vertical, Both; GeckoButtonBase.Mode and ImageTextButton.Stretch,
/// Default stretches nothing) and where IconTextButton puts its icon (Left, Right, Top;
/// ImageAboveText is Top).
/// </summary>
public enum ButtonStyle
{
    None,
    Horizontal,
    Vertical,
    Both,
    Default,
    Left,
    Right,
    Top,
    ImageAboveText = Top
}

/// <summary>
/// Where a button draws its image relative to its text.
/// </summary>
public enum ImageAlignment
{
    Left
}
