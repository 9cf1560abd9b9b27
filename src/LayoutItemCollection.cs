/*
 * Keeps LayoutItems in a CollectionBase list and subscribes its OnItemChanged to each item that is
 * added, inserted or set. Change events from every member are then re-raised through the
 * collection's own handlers, with the collection as sender. RemoveAt, Remove and SetItemAt
 * unsubscribe the items they take out.
 */
using System;
using System.Collections;
using System.Reflection;
using System.Runtime.CompilerServices;

[DefaultMember("Item")]
internal sealed class LayoutItemCollection : CollectionBase
{
	private ItemsChangedHandler changedHandler;

	public LayoutItemCollection()
	{
	}

	[MethodImpl(MethodImplOptions.Synchronized)]
	internal void AddChangedHandler(ItemsChangedHandler handler)
	{
		changedHandler = (ItemsChangedHandler)Delegate.Combine(changedHandler, handler);
	}

	[MethodImpl(MethodImplOptions.Synchronized)]
	internal void RemoveChangedHandler(ItemsChangedHandler handler)
	{
		changedHandler = (ItemsChangedHandler)Delegate.Remove(changedHandler, handler);
	}

	protected void RaiseItemChanged(ItemsChangedEventArgs e)
	{
		if (changedHandler != null)
		{
			changedHandler(this, e);
		}
	}

	public void Add(LayoutItem item)
	{
		// Adding the same item twice subscribes twice, so each of its changes is then forwarded
		// twice.
		item.AddChangedHandler(new ItemsChangedHandler(OnItemChanged));
		base.List.Add(item);
	}

	public void Insert(int index, LayoutItem item)
	{
		item.AddChangedHandler(new ItemsChangedHandler(OnItemChanged));
		base.List.Insert(index, item);
	}

	private void OnItemChanged(object sender, ItemsChangedEventArgs e)
	{
		RaiseItemChanged(e);
	}

	public new void RemoveAt(int index)
	{
		// Bounds are checked first, so a bad index throws IndexOutOfRangeException before any
		// handler is detached.
		if (index > base.Count - 1 || index < 0)
		{
			throw new IndexOutOfRangeException();
		}
		if (base.List[index] != null && base.List[index] is LayoutItem)
		{
			LayoutItem item = base.List[index] as LayoutItem;
			if (item != null)
			{
				// A fresh delegate removes the earlier subscription because delegates compare
				// equal by target and method.
				item.RemoveChangedHandler(new ItemsChangedHandler(OnItemChanged));
			}
		}
		base.List.RemoveAt(index);
	}

	public void Remove(LayoutItem item)
	{
		int index = base.List.IndexOf(item);
		if (index >= 0)
		{
			RemoveAt(index);
		}
	}

	public LayoutItem GetItemAt(int index)
	{
		return (LayoutItem)base.List[index];
	}

	public void SetItemAt(int index, LayoutItem item)
	{
		// Detaches the replaced item and subscribes the new one.
		LayoutItem oldItem = base.List[index] as LayoutItem;
		base.List[index] = item;
		if (oldItem != null)
		{
			oldItem.RemoveChangedHandler(new ItemsChangedHandler(OnItemChanged));
		}
		if (item != null)
		{
			item.AddChangedHandler(new ItemsChangedHandler(OnItemChanged));
		}
	}
}
