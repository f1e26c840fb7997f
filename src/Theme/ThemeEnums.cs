namespace Theme
{
    /// <summary>
    /// Colour scheme of a themed control.
    /// </summary>
    public enum ThemeKind
    {
        Default,
        Primary,
        Secondary,
        Success,
        Danger,
        Warning,
        Info,
        Light,
        Red,
        Orange,
        Yellow,
        Violet
    }

    /// <summary>
    /// Visual state of a themed button. The buttons pass Hover, Active and Checked; the style
    /// providers test Hot and Selected, which are the same states.
    /// </summary>
    public enum ButtonState2
    {
        Normal,
        Hot,
        Pressed,
        Disabled,
        Selected,
        Hover = Hot,
        Active = Selected,
        Checked = Selected
    }

    /// <summary>
    /// Which corners of a shape are rounded.
    /// </summary>
    public enum CornerStyle
    {
        All,
        Top,
        Bottom,
        Left,
        Right
    }

    /// <summary>
    /// How BorderPainter draws a border: not at all, in two colours, or in three.
    /// </summary>
    public enum BorderStyle2
    {
        None,
        Default,
        WithHighlight,
        ThreeColors,
        ThreeColorsWithHighlight
    }

    /// <summary>
    /// Text case of a TextStyle. Upper and UpperCase both draw the text upper-cased.
    /// </summary>
    public enum ContentKind
    {
        Normal,
        Upper,
        Pie,
        UpperCase = Upper
    }

    /// <summary>
    /// Edge or corner of a ResizableBorderForm or CalloutForm (as ResizeZone) under the pointer.
    /// </summary>
    public enum ResizeEdge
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
