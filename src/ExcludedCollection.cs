using System.Collections;
using System.Reflection;

/// <summary>
/// The rows of a CallList. Each row added reports its changes here, and the list repaints.
/// </summary>
[DefaultMember("Item")]
public sealed class ExcludedCollection : CollectionBase
{
	private CallList owner;

	internal ExcludedCollection(CallList owner)
	{
		this.owner = owner;
	}

	public CallList GetOwner()
	{
		return owner;
	}

	public void Insert(int index, DrawContext row)
	{
		List.Insert(index, row);
	}

	public void Remove(DrawContext row)
	{
		List.Remove(row);
	}

	public int IndexOf(DrawContext row)
	{
		return List.IndexOf(row);
	}

	public DrawContext GetItem(int index)
	{
		return (DrawContext)List[index];
	}

	protected override void OnInsertComplete(int index, object value)
	{
		((DrawContext)value).Source(this);
		owner.HandleRowsChanged();
	}

	protected override void OnRemoveComplete(int index, object value)
	{
		((DrawContext)value).Source(null);
		owner.HandleRowRemoved((DrawContext)value);
	}

	protected override void OnClear()
	{
		foreach (DrawContext row in List)
			row.Source(null);
	}

	protected override void OnClearComplete()
	{
		owner.HandleRowRemoved(null);
	}

	internal void OnContextChanged(DrawContext row)
	{
		owner.HandleRowsChanged();
	}

	internal void HandleContextChanged(object sender, ChangeKind2 kind, object oldValue)
	{
		owner.HandleRowsChanged();
	}
}
