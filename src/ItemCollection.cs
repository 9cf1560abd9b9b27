using System;
using System.Collections.Generic;

/// <summary>
/// The picker columns (PageScroller) of a CalendarPanel. Each column added gets the collection's
/// Owner, and a change of any column is raised as the collection's Changed, a page change of any
/// column as its PageChanged.
/// </summary>
internal sealed class ItemCollection
{
	internal ICalendarHost Owner;
	private readonly List<PageScroller> items = new List<PageScroller>();
	private ChangedHandler changed;
	private PageScroller.PageChangedHandler pageChanged;

	internal void AddChanged(ChangedHandler value)
	{
		changed = (ChangedHandler)Delegate.Combine(changed, value);
	}

	internal void AddPageChanged(PageScroller.PageChangedHandler value)
	{
		pageChanged = (PageScroller.PageChangedHandler)Delegate.Combine(pageChanged, value);
	}

	internal int Count
	{
		get { return items.Count; }
	}

	internal PageScroller GetItem(int index)
	{
		return items[index];
	}

	internal void Add(PageScroller item)
	{
		item.Owner = Owner;
		item.AddChanged(new ChangedHandler(OnItemChanged));
		item.AddPageChanged(new PageScroller.PageChangedHandler(OnItemPageChanged));
		items.Add(item);
		OnItemChanged(item, new PageEventArgs(item));
	}

	internal void Clear()
	{
		foreach (PageScroller item in items)
		{
			item.RemoveChanged(new ChangedHandler(OnItemChanged));
			item.RemovePageChanged(new PageScroller.PageChangedHandler(OnItemPageChanged));
		}
		items.Clear();
	}

	private void OnItemChanged(object sender, PageEventArgs e)
	{
		if (changed != null)
		{
			changed(sender, e);
		}
	}

	private void OnItemPageChanged(object sender, PageEventArgs e)
	{
		if (pageChanged != null)
		{
			pageChanged(sender, e);
		}
	}
}
