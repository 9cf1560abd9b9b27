/// <summary>
/// Layout of the groups of ItemCollection2: stacked rows, or rows that wrap across the width.
/// </summary>
internal enum LayoutStyle
{
	Text,
	Optimized
}

/// <summary>
/// Where ItemListBox draws an entry's image relative to its label.
/// </summary>
internal enum ItemLayout2
{
	ImageTop,
	ImageLeft,
	ImageRight
}

/// <summary>
/// How wide ItemListBox makes its cells: FixedWidth uses the fixed item width; any other value
/// uses the whole width.
/// </summary>
internal enum ItemSizeMode
{
	FixedWidth
}

/// <summary>
/// Event data of an insertion into ItemCollection2 or ItemListBox: the index and the value.
/// </summary>
internal sealed class ItemInsertEventArgs : System.EventArgs
{
	public int Index;
	public object Value;

	public ItemInsertEventArgs(int index, object value)
	{
		Index = index;
		Value = value;
	}
}

internal sealed partial class SelectionEventArgs
{
	/// <summary>
	/// What a selection event reports; ItemListBox reports a move of the finger over an entry.
	/// </summary>
	internal enum SelectionMode
	{
		LModifyPosition
	}
}
