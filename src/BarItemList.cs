/*
 * Presents one section of the owner's item list as a read-only IList, holding only a start offset
 * and a count fixed at construction. Each access looks items up in owner.GetItems(), so the view
 * shows whatever the owner holds at those positions at that moment. A section built with an end
 * index also keeps the item at that index as a TabStrip2, and its caption and description back the
 * text accessors. Section position, first, last and root status are asked of the owner on each
 * call.
 */
using System;
using System.Collections;

public sealed class BarItemList : ICollection, IEnumerable, IList
{
	/// <summary>
	/// Display text used only while there is no single item; starts as an empty string.
	/// </summary>
	private string fallbackText;
	private TabStrip2 singleItem;
	private int itemCount;
	private int startIndex;
	private GroupedListControl owner;

	/// <summary>
	/// With end &gt;= 0 the section covers items start through end-1. The item at end becomes the
	/// single item, and the cast throws if it is not a TabStrip2. For example, start 2 and end 5
	/// give a count of 3 and make item 5 the single item. With a negative end the section runs from
	/// start to the owner's last item.
	/// </summary>
	internal BarItemList(GroupedListControl owner, int start, int end)
	{
		fallbackText = string.Empty;
		this.owner = owner;
		startIndex = start;
		if (end >= 0)
		{
			singleItem = (TabStrip2)this.owner.GetItems().GetAt(end);
			itemCount = end - start;
			return;
		}
		itemCount = this.owner.GetItems().Count - start;
		singleItem = null;
	}

	public TabStrip2 GetSingle()
	{
		return singleItem;
	}

	/// <summary>
	/// Reads from the owner's list on every call. An index outside 0..Count-1 returns null instead
	/// of throwing.
	/// </summary>
	public BarItem GetItem(int index)
	{
		if (index >= 0 && index < itemCount)
		{
			return owner.GetItems().GetAt(startIndex + index);
		}
		return null;
	}

	public int GetStartIndex()
	{
		return startIndex;
	}

	public int Count
	{
		get{return itemCount;}
	}

	public int GetIndex()
	{
		return owner.GetSections().IndexOf(this);
	}

	public bool IsFirst()
	{
		return GetIndex() == 0;
	}

	public bool IsLast()
	{
		return GetIndex() == owner.GetSections().Count - 1;
	}

	public bool IsRoot()
	{
		return ReferenceEquals(this, owner.GetCurrentSection());
	}

	public string GetText()
	{
		if (singleItem != null)
		{
			return singleItem.GetCaption();
		}
		return null;
	}

	public void SetText(string text)
	{
		if (singleItem != null)
		{
			singleItem.SetCaption(text);
		}
	}

	public string GetDisplayText()
	{
		if (singleItem != null)
		{
			return singleItem.Description;
		}
		return fallbackText;
	}

	public void SetDisplayText(string text)
	{
		if (singleItem != null)
		{
			singleItem.Description = text;
			return;
		}
		fallbackText = text;
	}

	public void Activate()
	{
		owner.SelectSection(GetIndex());
	}

	public bool Contains(object value)
	{
		if (value is BarItem)
		{
			int index = owner.GetItems().IndexOf((BarItem)value);
			if (index >= startIndex && index < startIndex + itemCount)
			{
				return true;
			}
		}
		// Also returns true for the single item itself, even though IndexOf returns -1 for it.
		// While there is no single item, a null value returns true here as well.
		return value == (object)singleItem;
	}

	public int IndexOf(object value)
	{
		if (value is BarItem)
		{
			int index = owner.GetItems().IndexOf((BarItem)value);
			if (index >= startIndex && index < startIndex + itemCount)
			{
				return index - startIndex;
			}
		}
		return -1;
	}

	bool IList.IsReadOnly
	{
		get{return true;}
	}

	object IList.this[int index]
	{
		get{return GetItem(index);}
		set{throw new NotSupportedException(ResourceStrings.GetString(410355436));}
	}

	void IList.RemoveAt(int index)
	{
		throw new NotSupportedException(ResourceStrings.GetString(410355436));
	}

	void IList.Insert(int index, object value)
	{
		throw new NotSupportedException(ResourceStrings.GetString(410355436));
	}

	void IList.Remove(object value)
	{
		throw new NotSupportedException(ResourceStrings.GetString(410355436));
	}

	void IList.Clear()
	{
		throw new NotSupportedException(ResourceStrings.GetString(410355436));
	}

	int IList.Add(object value)
	{
		throw new NotSupportedException(ResourceStrings.GetString(410355436));
	}

	bool IList.IsFixedSize
	{
		get{return true;}
	}

	bool ICollection.IsSynchronized
	{
		get{return false;}
	}

	/// <summary>
	/// Copies Count items into the array starting at position index. Size and type checks are left
	/// to Array.SetValue.
	/// </summary>
	public void CopyTo(Array array, int index)
	{
		for (int i = 0; i < itemCount; i++)
		{
			array.SetValue(owner.GetItems().GetAt(startIndex + i), index + i);
		}
	}

	object ICollection.SyncRoot
	{
		get{return owner.GetItems();}
	}

	public IEnumerator GetEnumerator()
	{
		return new Enumerator(this);
	}

	/// <summary>
	/// Walks the section's items through GetItem, so it reads them from the owner as they are.
	/// </summary>
	private sealed class Enumerator : IEnumerator
	{
		private BarItemList list;
		private int index = -1;

		public Enumerator(BarItemList list)
		{
			this.list = list;
		}

		public object Current
		{
			get{return list.GetItem(index);}
		}

		public bool MoveNext()
		{
			return ++index < list.Count;
		}

		public void Reset()
		{
			index = -1;
		}
	}
}
