using System;

/// <summary>
/// Selection change of a CallList: the row now selected (null when none) and its index.
/// </summary>
public sealed class ItemEventArgs2 : EventArgs
{
	private DrawContext row;
	private int index;

	public ItemEventArgs2(DrawContext row, int index)
	{
		this.row = row;
		this.index = index;
	}

	public DrawContext GetRow()
	{
		return row;
	}

	public int GetIndex()
	{
		return index;
	}
}
