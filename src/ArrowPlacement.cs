/// <summary>
/// Where a BarItem's label stands against its value: left of it (the default), right of it, or
/// above it.
/// </summary>
public enum ArrowPlacement
{
    Left = 0,
    Right = 1,
    Top = 2
}

/// <summary>
/// Look of a BarItem's value box; also the style the pooled text editor takes.
/// </summary>
public enum ButtonAppearance
{
    Normal,
    Highlighted,
    Flat
}

/// <summary>
/// Side of EllipsisPropertyItem's button; Right is the default.
/// </summary>
public enum ButtonAlignment
{
    Right,
    Left
}

/// <summary>
/// How CheckBox outlines its highlighted box.
/// </summary>
public enum ColorMode
{
    Normal,
    Highlight
}

/// <summary>
/// Text alignment of BindableComboBox's editor.
/// </summary>
public enum Alignment
{
    Left,
    Right,
    Center
}

/// <summary>
/// Place of BalloonControl against the point it is shown at.
/// </summary>
public enum PopupPlacement
{
    AtPoint,
    LeftOfPoint,
    AbovePoint,
    AboveLeftOfPoint
}

/// <summary>
/// Direction of a GroupedListControl gesture (ViewOptions).
/// </summary>
public enum ViewKind
{
    Vertical,
    Horizontal
}
