/*
 * Keeps an ordered list of ContainerPanel objects in step with the host's child controls and with
 * a layout collection, so index i in both refers to the same panel. Every IList route passes
 * through InsertAt or RemoveControl. Values that are not ContainerPanel fail the cast.
 */
using System;
using System.Collections;
using System.Windows.Forms;

/// <summary>
/// Inserts and removals mirror each panel into host.Controls and layout; every mutation ends with
/// host.PerformLayout().
/// </summary>
internal sealed class DockedPanelCollection : ICollection, IEnumerable, IList
{
	private PanelHost host;
	private ArrayList items;
	private LayoutItemCollection layout;

	public DockedPanelCollection(PanelHost host, LayoutItemCollection layout)
	{
		this.host = host;
		items = new ArrayList();
		this.layout = layout;
	}

	public void Append(ContainerPanel panel)
	{
		InsertAt(Count, panel);
	}

	public void Clear()
	{
		while (Count > 0)
		{
			RemoveAt(0);
		}
	}

	public bool ContainsControl(ContainerPanel panel)
	{
		return items.Contains(panel);
	}

	public int IndexOfControl(ContainerPanel panel)
	{
		return items.IndexOf(panel);
	}

	/// <summary>
	/// Each new panel is docked to fill the host and hidden before it is added. Its options go into
	/// layout at the same index it has in items.
	/// </summary>
	public void InsertAt(int index, ContainerPanel panel)
	{
		items.Insert(index, panel);
		panel.Dock = DockStyle.Fill;
		panel.SetShown(false);
		host.Controls.Add(panel);
		layout.Insert(index, panel.GetOptions());
		host.PerformLayout();
	}

	/// <summary>
	/// Removes the panel from the host first, then from items, then removes its options object from
	/// layout. A panel that is not in the list leaves items unchanged.
	/// </summary>
	public void RemoveControl(ContainerPanel panel)
	{
		host.Controls.Remove(panel);
		items.Remove(panel);
		layout.Remove(panel.GetOptions());
		host.PerformLayout();
	}

	public void RemoveAt(int index)
	{
		RemoveControl((ContainerPanel)items[index]);
	}

	public IEnumerator GetEnumerator()
	{
		return items.GetEnumerator();
	}

	public bool IsReadOnly
	{
		get{return false;}
	}

	public ContainerPanel GetAt(int index)
	{
		return (ContainerPanel)items[index];
	}

	/// <summary>
	/// Replacing a panel removes it and then reinserts at the same index, so the host lays out
	/// twice.
	/// </summary>
	public void SetAt(int index, ContainerPanel panel)
	{
		RemoveAt(index);
		InsertAt(index, panel);
	}

	public int Count
	{
		get{return items.Count;}
	}

	/// <summary>
	/// Returns the first matching index, which is earlier than the new slot if the panel was
	/// already in the list.
	/// </summary>
	int IList.Add(object value)
	{
		Append((ContainerPanel)value);
		return IndexOfControl((ContainerPanel)value);
	}

	bool IList.Contains(object value)
	{
		return ContainsControl((ContainerPanel)value);
	}

	int IList.IndexOf(object value)
	{
		return IndexOfControl((ContainerPanel)value);
	}

	void IList.Insert(int index, object value)
	{
		InsertAt(index, (ContainerPanel)value);
	}

	bool IList.IsFixedSize
	{
		get{return false;}
	}

	void IList.Remove(object value)
	{
		RemoveControl((ContainerPanel)value);
	}

	object IList.this[int index]
	{
		get{return GetAt(index);}
		set{SetAt(index, (ContainerPanel)value);}
	}

	void ICollection.CopyTo(Array array, int index)
	{
		items.CopyTo(array, index);
	}

	bool ICollection.IsSynchronized
	{
		get{return false;}
	}

	object ICollection.SyncRoot
	{
		get{return this;}
	}
}
