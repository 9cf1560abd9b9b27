/// <summary>
/// The view a ScrollerBase scrolls. Nothing implements ScrollerBase, so the view has no members.
/// </summary>
internal sealed class ScrollableView
{
}
