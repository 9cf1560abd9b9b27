using System;
using System.Drawing;
using System.Drawing.Imaging;

/// <summary>
/// One group of the group bar (ItemCollection2): a row with a caption and an image, and the
/// ItemListBox of entries shown under the row while the group is selected. Changes and
/// selections in the entries are reported to whoever subscribes through the group.
/// </summary>
internal sealed class ListItem
{
	/// <summary>
	/// Image attributes for drawing the group's image; a transparent draw sets its colour key.
	/// </summary>
	internal ImageAttributes imageAttributes = new ImageAttributes();

	private string key;
	private string text;
	private int imageIndex;
	private bool visible = true;
	private bool transparent;
	private int left;
	private int top;
	private ItemCollection2 owner;
	private ItemListBox items = new ItemListBox();

	public ListItem(string key, string text, int imageIndex)
	{
		this.key = key;
		this.text = text;
		this.imageIndex = imageIndex;
	}

	public string GetKey()
	{
		return key;
	}

	public string GetText()
	{
		return text;
	}

	/// <summary>
	/// Index of the group's image in the bar's image list; -1 for none.
	/// </summary>
	public int GetImageIndex()
	{
		return imageIndex;
	}

	public bool GetIsVisible()
	{
		return visible;
	}

	public bool GetIsTransparent()
	{
		return transparent;
	}

	public int GetLeft()
	{
		return left;
	}

	public void SetLeft(int value)
	{
		left = value;
	}

	public int GetTop()
	{
		return top;
	}

	public void SetTop(int value)
	{
		top = value;
	}

	/// <summary>
	/// The entries of the group.
	/// </summary>
	public ItemListBox GetItems()
	{
		return items;
	}

	/// <summary>
	/// The selected entry of the group, -1 for none.
	/// </summary>
	public int GetSelectedIndex()
	{
		return items.GetCurrentIndex();
	}

	internal void SetOwner(ItemCollection2 value)
	{
		owner = value;
	}

	public void AddChangedHandler(EventHandler handler)
	{
		items.AddChangedHandler(handler);
	}

	public void RemoveChangedHandler(EventHandler handler)
	{
		items.RemoveChangedHandler(handler);
	}

	public void AddSelectionChangedHandler(IndexChangedHandler handler)
	{
		items.AddSelectionChangedHandler(handler);
	}

	public void RemoveSelectionChangedHandler(IndexChangedHandler handler)
	{
		items.RemoveSelectionChangedHandler(handler);
	}

	public void AddHoverChangedHandler(IndexChangedHandler handler)
	{
		items.AddHoverChangedHandler(handler);
	}

	public void RemoveHoverChangedHandler(IndexChangedHandler handler)
	{
		items.RemoveHoverChangedHandler(handler);
	}

	internal void HandleMouseDown(Point p, Rectangle rect)
	{
		items.HandleMouseDown(p, rect);
	}

	internal void HandleMouseMove(Point p, Rectangle rect)
	{
		items.HandleMouseMove(p, rect);
	}

	internal void HandleMouseUp(Point p, Rectangle rect)
	{
		items.HandleMouseUp(p, rect);
	}

	internal void ReleaseResources()
	{
		items.ReleaseResources();
	}
}
