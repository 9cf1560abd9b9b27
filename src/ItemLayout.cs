/// <summary>
/// GroupedListControl's tab-strip look: Default pages, Compact draws dots, Large scrolls. Large takes
/// the FooterHeight band, which the scrolling strip's stacked arrows (two ArrowSize heights) fill.
/// </summary>
public enum ItemLayout
{
    Default = 0,
    Compact = 1,
    Large = 2
}

/// <summary>
/// How the tab strip's arrows stand: side by side (Horizontal) or stacked (Vertical).
/// </summary>
public enum HighlightMode
{
    None,
    Horizontal,
    Vertical
}

/// <summary>
/// Where GroupedListControl's tab strip band sits.
/// </summary>
public enum Orientation
{
    Top = 0,
    Bottom = 1
}

/// <summary>
/// Scroll and swipe direction of GroupedListControl; any other value reverses it.
/// </summary>
public enum ScrollDirection2
{
    Default,
    Reversed
}

/// <summary>
/// The position text of TabStrip2's paged layout: none, "n", or "n/count".
/// </summary>
public enum TabLayout
{
    None,
    Number,
    NumberOfCount
}
