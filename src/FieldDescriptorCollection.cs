using System.Collections;
using System.Reflection;

/// <summary>
/// The row templates of a CallList. A row's template index picks one of them; each template added
/// is drawn by the list and its changes repaint the list.
/// </summary>
[DefaultMember("Item")]
internal sealed class FieldDescriptorCollection : CollectionBase
{
	private CallList owner;

	public FieldDescriptorCollection(CallList owner)
	{
		this.owner = owner;
	}

	public int Add(ItemListView template)
	{
		return List.Add(template);
	}

	public ItemListView GetAt(int index)
	{
		return (ItemListView)List[index];
	}

	protected override void OnInsertComplete(int index, object value)
	{
		ItemListView template = (ItemListView)value;
		template.itemRenderer = owner;
		template.AddChangeHandler(new ChangeHandler(owner.HandleTemplateChanged));
		owner.HandleTemplateChanged(template, ChangeKind.Refresh, null);
	}

	protected override void OnRemoveComplete(int index, object value)
	{
		ItemListView template = (ItemListView)value;
		template.itemRenderer = null;
		template.RemoveChangeHandler(new ChangeHandler(owner.HandleTemplateChanged));
		owner.HandleTemplateChanged(template, ChangeKind.Refresh, null);
	}
}
