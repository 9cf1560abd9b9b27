using System;

/// <summary>
/// Raised by a CallList before a pinned cell of a row is measured and painted: the cell, the value
/// it is about to show and the row.
/// </summary>
public sealed class ItemDrawArgs : EventArgs
{
	private CellBase cell;
	private object data;
	private DrawContext row;

	public ItemDrawArgs(CellBase cell, object data, DrawContext row)
	{
		this.cell = cell;
		this.data = data;
		this.row = row;
	}

	public CellBase GetCell()
	{
		return cell;
	}

	public object GetData()
	{
		return data;
	}
}
