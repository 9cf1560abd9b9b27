/// <summary>
/// Where a LayoutItem or a cell places its text and image, and where ScrollingImageView aligns its row or
/// column of items. Center is the view's default and lays out like MiddleCenter.
/// </summary>
public enum Alignment2
{
	TopLeft,
	TopCenter,
	TopRight,
	MiddleLeft,
	MiddleCenter,
	MiddleRight,
	BottomLeft,
	BottomCenter,
	BottomRight,
	Center = MiddleCenter
}

/// <summary>
/// Direction in which ScrollingImageView lays out and scrolls its items.
/// </summary>
internal enum Orientation2
{
	Horizontal,
	Vertical
}

/// <summary>
/// How a LayoutItem of ScrollingImageView reacts to a tap: a Button is activated and released at
/// once, a Label takes no hover, and None cannot be selected.
/// </summary>
internal enum ItemKind
{
	None,
	Button,
	Label
}

/// <summary>
/// Event data naming the LayoutItem that changed.
/// </summary>
internal sealed class ItemsChangedEventArgs : System.EventArgs
{
	private LayoutItem item;

	public ItemsChangedEventArgs(LayoutItem item)
	{
		this.item = item;
	}

	public LayoutItem GetItem()
	{
		return item;
	}
}
