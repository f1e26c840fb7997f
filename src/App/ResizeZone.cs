namespace App.Components
{
    /// <summary>
    /// Edge or corner of a CalloutForm under the pointer while it is resized.
    /// </summary>
    public enum ResizeZone
    {
        None,
        Left,
        Right,
        Top,
        Bottom,
        TopLeft,
        TopRight,
        BottomLeft,
        BottomRight
    }
}
