/*
 * Event data carrying one DataItem, fixed at construction and read through GetItem.
 */
using System;

internal sealed class ItemEventArgs4 : EventArgs
{
	DataItem item;
	public ItemEventArgs4( DataItem item )
	{
		this.item = item;
	}

	public DataItem GetItem()
	{
		return item;
	}
}
