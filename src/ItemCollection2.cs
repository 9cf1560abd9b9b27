/// <summary>
/// Keeps an ordered list of ListItem objects for an owning Windows Forms control, together with the
/// shared look of those items (font, colors, image list, layout, grid lines), and paints them and
/// maps mouse points onto them. Every insert, removal, replacement and clear passes through the
/// CollectionBase hooks, which check the type, raise the matching before/after delegates, and
/// subscribe or unsubscribe the item's selection, appearance and hover events so that these come
/// back out through this collection's own delegates. Appearance setters raise Changed so the owner
/// can repaint. DrawItems either stacks the items vertically, leaving the space under the selected
/// row for that item's own content, or flows them into rows along the bottom. The ForwardMouse
/// methods repeat that geometry to find the row or box under a point, move the selection, and pass
/// remaining points to the selected item, using hoverIndex as short-lived state that
/// GetSelectedIndex reports while it is set.
/// </summary>
internal sealed class ItemCollection2 : System.Collections.CollectionBase
{
	/// <summary>
	/// Static, so every instance shares it. It multiplies the fixed 5 and 2 pixel paddings used in
	/// measuring, drawing and hit-testing; at (1, 1) the paddings stay 5 and 2 pixels.
	/// </summary>
	internal static System.Drawing.SizeF paddingScale = new System.Drawing.SizeF(1f, 1f);
	/// <summary>
	/// Static scale for drawn image sizes; in Text layout it also decides which band of the source
	/// image is cropped so that the band fills one row.
	/// </summary>
	internal static System.Drawing.SizeF imageScale   = new System.Drawing.SizeF(1f, 1f);

	#region Events

	/// <summary>
	/// These before-delegates run inside OnInsert, OnRemove and OnSet before the list changes, and
	/// the matching after-delegates run in the *Complete hooks, so a handler that throws in the
	/// before step stops the change.
	/// </summary>
	private ItemInsertingHandler itemInserting;

	private ItemInsertedHandler itemInserted;

	private ItemRemovingHandler itemRemoving;

	private ItemRemovedHandler itemRemoved;

	private ItemSettingHandler itemSetting;

	private ItemSetHandler itemSet;

	/// <summary>
	/// Raised by RaiseChanged with this collection as sender, and also forwarded from each item's
	/// appearance change with the item as sender.
	/// </summary>
	private System.EventHandler changed;

	/// <summary>
	/// Fed by each item's selection-changed event; OnItemChanged puts this collection's
	/// selectedIndex in place of the item's own index.
	/// </summary>
	private IndexChangedHandler itemChanged;

	private IndexChangedHandler selectedIndexChanged;

	/// <summary>
	/// Fed by each item's hover-changed event through OnItemStateChanged.
	/// </summary>
	private IndexChangedHandler itemStateChanged;

	/// <summary>
	/// Its Width limits the rows in Optimized layout, and its CreateGraphics supplies text
	/// measurement outside painting; ReleaseResources sets it to null.
	/// </summary>
	private System.Windows.Forms.Control owner;

	/// <summary>
	/// UpdateBrushes rebuilds each of these brushes only when its color no longer matches the
	/// current setting; selectionBrush follows the border color.
	/// </summary>
	private System.Drawing.SolidBrush textBrush;

	private System.Drawing.SolidBrush selectedTextBrush;

	private System.Drawing.SolidBrush selectionBrush;

	#endregion

	#region Member Variables

	/// <summary>
	/// When true, items show only their image: in Text layout each image is stretched across the
	/// row, in Optimized layout images flow at image-list width, and no text is measured.
	/// </summary>
	private bool imagesOnly;

	/// <summary>
	/// When true, Text layout paints every row with a two-tone rectangle (border color for the
	/// selected row, back color for the others) instead of a flat fill on the selected row only.
	/// </summary>
	private bool selectionFill;

	/// <summary>
	/// Text stacks rows and Optimized flows them; any other value measures as one itemHeight, and
	/// DrawItems has no case for it, so it draws no items.
	/// </summary>
	private LayoutStyle layout;

	private System.Windows.Forms.ImageList imageList;

	/// <summary>
	/// Only read through GetKey and replaced through SetKey; item lookup by key uses the items' own
	/// keys.
	/// </summary>
	private string key = ResourceStrings.GetString(410356168);

	/// <summary>
	/// ReleaseResources disposes whatever font is current at that point, including one passed in
	/// through SetFont.
	/// </summary>
	private System.Drawing.Font font = new System.Drawing.Font(ResourceStrings.GetString(410322382), 8f, System.Drawing.FontStyle.Regular);

	private System.Drawing.Color textColor = System.Drawing.SystemColors.WindowText;

	private System.Drawing.Color backColor = System.Drawing.SystemColors.Control;

	private System.Drawing.Color selectedTextColor = System.Drawing.SystemColors.HighlightText;

	/// <summary>
	/// Starts as Color.Empty; after any SetBorderColor call it is not Empty, because that setter
	/// maps Empty to ControlDark. It also colors the selected row.
	/// </summary>
	private System.Drawing.Color borderColor = System.Drawing.Color.Empty;

	private bool showGridLines = true;

	/// <summary>
	/// In Text layout this switches on the stacked-row height in MeasureContentExtent and the row
	/// hit-testing in the mouse handlers; when false the extent is 0 and points go straight to the
	/// selected item.
	/// </summary>
	private bool fitItems = true;

	/// <summary>
	/// One-shot switch: when false, the next SetSelectedIndex skips RaiseChanged and then sets it
	/// back to true. The mouse handlers clear it so that selection by the pointer does not raise
	/// Changed, while selectedIndexChanged still fires.
	/// </summary>
	internal bool updateSelectionIndex = true;

	/// <summary>
	/// Pixel height of one row; the mouse handlers divide the pointer Y by it, so it must stay
	/// above zero.
	/// </summary>
	private int itemHeight = 16;

	/// <summary>
	/// List index of the selected item, or -1 for none; internal, so other code can write it
	/// without going through SetSelectedIndex and its events.
	/// </summary>
	internal int selectedIndex = -1;

	/// <summary>
	/// Set only inside the mouse handlers and HitTestFlow to the row under the pointer; each of
	/// them sets it back to -1 before returning normally.
	/// </summary>
	private int hoverIndex = -1;

	#endregion

	#region Contructor

	/// <summary>
	/// The control is kept for measuring and row wrapping in Optimized layout, so it needs to be
	/// non-null before those run.
	/// </summary>
	internal ItemCollection2(System.Windows.Forms.Control control)
	{
		owner = control;
	}

	#endregion

	#region Events Setter

	/// <summary>
	/// Each Add/Remove pair combines or removes one delegate; MethodImplOptions.Synchronized on an
	/// instance method locks on this instance for the duration of the call.
	/// </summary>
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
	public void AddInserting(ItemInsertingHandler handler)
	{
		itemInserting += handler;
	}

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
	public void RemoveInserting(ItemInsertingHandler handler)
	{
		itemInserting -= handler;
	}

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
	public void AddInserted(ItemInsertedHandler handler)
	{
		itemInserted += handler;
	}

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
	public void RemoveInserted(ItemInsertedHandler handler)
	{
		itemInserted -= handler;
	}

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
	public void AddRemoving(ItemRemovingHandler handler)
	{
		itemRemoving += handler;
	}

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
	public void RemoveRemoving(ItemRemovingHandler handler)
	{
		itemRemoving -= handler;
	}

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
	public void AddRemoved(ItemRemovedHandler handler)
	{
		itemRemoved += handler;
	}

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
	public void RemoveRemoved(ItemRemovedHandler handler)
	{
		itemRemoved -= handler;
	}

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
	public void AddSetting(ItemSettingHandler handler)
	{
		itemSetting += handler;
	}

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
	public void RemoveSetting(ItemSettingHandler handler)
	{
		itemSetting -= handler;
	}

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
	public void AddSet(ItemSetHandler handler)
	{
		itemSet += handler;
	}

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
	public void RemoveSet(ItemSetHandler handler)
	{
		itemSet -= handler;
	}

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
	public void AddChanged(System.EventHandler handler)
	{
		changed += handler;
	}

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
	public void RemoveChanged(System.EventHandler handler)
	{
		changed -= handler;
	}

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
	public void AddItemChanged(IndexChangedHandler handler)
	{
		itemChanged += handler;
	}

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
	public void RemoveItemChanged(IndexChangedHandler handler)
	{
		itemChanged -= handler;
	}

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
	public void AddSelectedIndexChanged(IndexChangedHandler handler)
	{
		selectedIndexChanged += handler;
	}

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
	public void RemoveSelectedIndexChanged(IndexChangedHandler handler)
	{
		selectedIndexChanged -= handler;
	}

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
	public void AddItemStateChanged(IndexChangedHandler handler)
	{
		itemStateChanged += handler;
	}

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
	public void RemoveItemStateChanged(IndexChangedHandler handler)
	{
		itemStateChanged -= handler;
	}

	#endregion

	#region Grid Lines And Selection Fill

	public bool GetShowGridLines()
	{
		return showGridLines;
	}

	public void SetShowGridLines(bool value)
	{
		// Changed is raised only when the value really changes.
		if (showGridLines != value)
		{
			showGridLines = value;

			RaiseChanged();
		}
	}

	public bool GetSelectionFill()
	{
		return selectionFill;
	}

	public void SetSelectionFill(bool value)
	{
		// Unlike the other setters, this raises Changed even when the value is the same.
		selectionFill = value;

		RaiseChanged();
	}

	#endregion

	#region Font

	public System.Drawing.Font GetFont()
	{
		return font;
	}

	public void SetFont(System.Drawing.Font value)
	{
		// Compares references, so a distinct Font object with equal properties still counts as a
		// change and raises Changed.
		if (!object.ReferenceEquals(value, font))
		{
			font = value;

			RaiseChanged();
		}
	}

	#endregion

	#region Color

	public System.Drawing.Color GetTextColor()
	{
		return textColor;
	}

	public void SetTextColor(System.Drawing.Color value)
	{
		// The comparison happens before Empty is mapped to WindowText, so passing Empty while the
		// color is already WindowText still stores it again and raises Changed.
		if (value != textColor)
		{
			if (value.IsEmpty)
			{
				value = System.Drawing.SystemColors.WindowText;
			}

			textColor = value;

			RaiseChanged();
		}
	}

	public System.Drawing.Color GetBackColor()
	{
		return backColor;
	}

	public void SetBackColor(System.Drawing.Color value)
	{
		// Same order as SetTextColor: compare first, then map Empty to SystemColors.Control.
		if (value != backColor)
		{
			if (value.IsEmpty)
			{
				value = System.Drawing.SystemColors.Control;
			}

			backColor = value;

			RaiseChanged();
		}
	}

	public System.Drawing.Color GetSelectedTextColor()
	{
		return selectedTextColor;
	}

	public void SetSelectedTextColor(System.Drawing.Color value)
	{
		// Same order as SetTextColor, with HighlightText as the value for Empty.
		if (value != selectedTextColor)
		{
			if (value.IsEmpty)
			{
				value = System.Drawing.SystemColors.HighlightText;
			}

			selectedTextColor = value;

			RaiseChanged();
		}
	}

	public System.Drawing.Color GetBorderColor()
	{
		return borderColor;
	}

	public void SetBorderColor(System.Drawing.Color value)
	{
		// Here Empty is mapped to ControlDark before the comparison, so passing Empty while the
		// color is already ControlDark raises nothing.
		if (value.IsEmpty)
		{
			value = System.Drawing.SystemColors.ControlDark;
		}
		if (value != borderColor)
		{
			borderColor = value;

			RaiseChanged();
		}
	}

	#endregion

	#region Fit Items

	public bool GetFitItems()
	{
		return fitItems;
	}

	public void SetFitItems(bool value)
	{
		// A change alters MeasureContentExtent in Text layout and how the mouse handlers treat
		// points, hence the repaint.
		if (fitItems != value)
		{
			fitItems = value;

			RaiseChanged();
		}
	}

	#endregion

	#region Item Alignment

	/// <summary>
	/// horizontal position of first tool bar item in in control.
	/// </summary>
	internal int GetFirstItemLeft()
	{
		// Returns 0 for an empty collection or a first entry that is not a ListItem; otherwise the
		// first item's left, which stands for all items after SetAllItemsLeft.
		if (base.List == null || base.List.Count == 0)
		{
			return 0;
		}

		ListItem item = base.List[0] as ListItem;

		if (item == null)
		{
			return 0;
		}

		return item.GetLeft();
	}

	internal void SetAllItemsLeft(int value)
	{
		// Gives every item the same left edge, which is why GetFirstItemLeft can read just item 0.
		foreach (ListItem item in base.List)
		{
			item.SetLeft(value);
		}
	}

	/// <summary>
	/// vertical position of first tool bar item in in control.
	/// </summary>
	internal int GetFirstItemTop()
	{
		// Same rules as GetFirstItemLeft, for the top edge.
		if (base.List == null || base.List.Count == 0)
		{
			return 0;
		}

		ListItem item = base.List[0] as ListItem;

		if (item == null)
		{
			return 0;
		}

		return item.GetTop();
	}

	internal void SetAllItemsTop(int value)
	{
		// Gives every item the same top, matching GetFirstItemTop.
		foreach (ListItem item in base.List)
		{
			item.SetTop(value);
		}
	}

	#endregion

	#region Item Size

	public int GetItemHeight()
	{
		return itemHeight;
	}

	public void SetItemHeight(int value)
	{
		// No range check here; the value feeds every row height and the mouse division.
		if (value != itemHeight)
		{
			itemHeight = value;

			RaiseChanged();
		}
	}

	#endregion

	#region Image List

	public System.Windows.Forms.ImageList GetImageList()
	{
		return imageList;
	}

	public void SetImageList(System.Windows.Forms.ImageList value)
	{
		// Raises Changed on every call; ReleaseResources disposes the list held at that time.
		imageList = value;

		RaiseChanged();
	}

	#endregion

	#region Images Only

	public bool GetImagesOnly()
	{
		return imagesOnly;
	}

	public void SetImagesOnly(bool value)
	{
		// A change alters both measurement and drawing, hence Changed.
		if (value != imagesOnly)
		{
			imagesOnly = value;

			RaiseChanged();
		}
	}

	#endregion

	#region Layout

	public LayoutStyle GetLayout()
	{
		return layout;
	}

	public void SetLayout(LayoutStyle value)
	{
		// Switching layout changes extent, drawing and hit-testing, so a repaint is requested.
		if (layout != value)
		{
			layout = value;

			RaiseChanged();
		}
	}

	#endregion

	#region Selected Index

	public int GetSelectedIndex()
	{
		// While a mouse handler has set hoverIndex, the item under the pointer is reported instead
		// of the real selection; otherwise the real selection is returned.
		if (hoverIndex != -1)
		{
			return hoverIndex;
		}

		return selectedIndex;
	}

	public void SetSelectedIndex(int value)
	{
		if (selectedIndex != value)
		{
			// Only the upper bound is checked: with Count 3, value 3 throws, while any negative
			// value is stored and treated as no selection.
			if (value >= base.Count)
			{
				throw new System.ArgumentOutOfRangeException(ResourceStrings.GetString(410356219));
			}

			selectedIndex = value;

			// Skipped once when a mouse handler cleared updateSelectionIndex just before this
			// call.
			if (updateSelectionIndex)
			{
				RaiseChanged();
			}

			if (selectedIndexChanged != null)
			{
				// The second argument is the newly selected item's own GetSelectedIndex, or -1
				// when the selection is negative; for value 1 the handler gets (1, item 1's
				// GetSelectedIndex()).
				int itemMode = selectedIndex < 0 ? -1 : GetItemAt(selectedIndex).GetSelectedIndex();

				selectedIndexChanged.Invoke(this, new SelectionEventArgs(selectedIndex, itemMode));
			}
		}

		// Runs whether or not the index changed, so a cleared flag suppresses only one call; a
		// throw above skips this line and leaves the flag cleared.
		updateSelectionIndex = true;
	}

	#endregion

	#region List Methods

	/// <summary>
	/// These wrappers go through base.List, so each change runs OnValidate and the insert, remove
	/// and set hooks below.
	/// </summary>
	public int AddItem(ListItem item)
	{
		return base.List.Add(item);
	}

	public int IndexOfItem(ListItem item)
	{
		return base.List.IndexOf(item);
	}

	public void InsertItem(int index, ListItem item)
	{
		base.List.Insert(index, item);
	}

	public void RemoveItem(ListItem item)
	{
		base.List.Remove(item);
	}

	public bool ContainsItem(ListItem item)
	{
		return base.List.Contains(item);
	}

	protected override void OnInsert(int index, object value)
	{
		// CollectionBase has already run OnValidate with the same check, so a wrong type fails
		// before any delegate runs and the list stays unchanged.
		if (!typeof(ListItem).IsInstanceOfType(value))
		{
			throw new System.ArgumentException(ResourceStrings.GetString(410348628));
		}

		// Runs before the item is stored; a throwing handler leaves the list unchanged.
		if (itemInserting != null)
		{
			itemInserting.Invoke(this, new ItemInsertEventArgs(index, value));
		}

		base.OnInsert(index, value);
	}

	/// <summary>
	/// After the item is stored: inserted handlers run first, then the three item events are wired
	/// to this collection and the item gets this collection as owner.
	/// </summary>
	protected override void OnInsertComplete(int index, object value)
	{
		if (itemInserted != null)
		{
			itemInserted.Invoke(this, new ItemInsertEventArgs(index, value));
		}

		((ListItem)value).AddSelectionChangedHandler(new IndexChangedHandler(OnItemChanged));

		((ListItem)value).AddChangedHandler(new System.EventHandler(OnItemAppearanceChanged));

		((ListItem)value).AddHoverChangedHandler(new IndexChangedHandler(OnItemStateChanged));

		((ListItem)value).SetOwner(this);

		base.OnInsertComplete(index, value);
	}

	protected override void OnRemove(int index, object value)
	{
		// Type check before the removing delegate, as in OnInsert.
		if (!typeof(ListItem).IsInstanceOfType(value))
		{
			throw new System.ArgumentException(ResourceStrings.GetString(410348628));
		}

		if (itemRemoving != null)
		{
			itemRemoving.Invoke(this, new ValueEventArgs(index, value));
		}

		base.OnRemove(index, value);
	}

	/// <summary>
	/// Delegate removal matches by target and method, so the new delegates built here unsubscribe
	/// the ones added in OnInsertComplete. Example for the selection step: with 3 items and
	/// selection 1, removing item 0 leaves selectedIndex 1, which now points at what was item 2.
	/// </summary>
	protected override void OnRemoveComplete(int index, object value)
	{
		if (itemRemoved != null)
		{
			itemRemoved.Invoke(this, new ValueEventArgs(index, value));
		}

		// A selection past the end moves to the new last item, so removing the last item clears
		// it. Other removals leave selectedIndex as it is.
		if (selectedIndex >= base.Count)  selectedIndex = base.Count - 1;

		((ListItem)value).RemoveSelectionChangedHandler(new IndexChangedHandler(OnItemChanged));

		((ListItem)value).RemoveChangedHandler(new System.EventHandler(OnItemAppearanceChanged));

		((ListItem)value).RemoveHoverChangedHandler(new IndexChangedHandler(OnItemStateChanged));

		base.OnRemoveComplete(index, value);
	}

	protected override void OnSet(int index, object oldValue, object newValue)
	{
		// Only the incoming value is checked; the outgoing one was checked when it went in.
		if (!typeof(ListItem).IsInstanceOfType(newValue))
		{
			throw new System.ArgumentException(ResourceStrings.GetString(410348628));
		}

		if (itemSetting != null)
		{
			// Runs before the slot is replaced, so a throwing handler keeps the old item.
			itemSetting.Invoke(this, new ValuePairEventArgs(index, oldValue, newValue));
		}

		base.OnSet(index, oldValue, newValue);
	}

	/// <summary>
	/// Moves the three event subscriptions from the old item to the new one and gives the new item
	/// this collection as owner, after the set handlers have run.
	/// </summary>
	protected override void OnSetComplete(int index, object oldValue, object newValue)
	{
		if (itemSet != null)
		{
			itemSet.Invoke(this, new ValuePairEventArgs(index, oldValue, newValue));
		}

		((ListItem)oldValue).RemoveSelectionChangedHandler(new IndexChangedHandler(OnItemChanged));
		((ListItem)oldValue).RemoveChangedHandler(new System.EventHandler(OnItemAppearanceChanged));
		((ListItem)oldValue).RemoveHoverChangedHandler(new IndexChangedHandler(OnItemStateChanged));
		((ListItem)newValue).AddSelectionChangedHandler(new IndexChangedHandler(OnItemChanged));
		((ListItem)newValue).AddChangedHandler(new System.EventHandler(OnItemAppearanceChanged));
		((ListItem)newValue).AddHoverChangedHandler(new IndexChangedHandler(OnItemStateChanged));
		((ListItem)newValue).SetOwner(this);

		base.OnSetComplete(index, oldValue, newValue);
	}

	protected override void OnClear()
	{
		// Clearing bypasses OnRemove, so the items are unsubscribed here and only a single Changed
		// is raised.
		foreach (ListItem item in base.List)
		{
			// Same delegate matching as in OnRemoveComplete.
			item.RemoveSelectionChangedHandler(new IndexChangedHandler(OnItemChanged));
			item.RemoveChangedHandler(new System.EventHandler(OnItemAppearanceChanged));
			item.RemoveHoverChangedHandler(new IndexChangedHandler(OnItemStateChanged));
		}

		// Reset before base.OnClear, so handlers of the Changed raised below already see no
		// selection.
		selectedIndex = -1;

		base.OnClear();

		// CollectionBase.Clear calls OnClear before it empties its inner list, so this Changed is
		// raised while Count still has its old value.
		OnItemAppearanceChanged(this, new System.EventArgs());
	}

	protected override void OnValidate(object value)
	{
		// Runs before every insert, set and remove, so only ListItem objects ever enter the list.
		if (!typeof(ListItem).IsInstanceOfType(value))
		{
			throw new System.ArgumentException(ResourceStrings.GetString(410348628));
		}

		base.OnValidate(value);
	}

	#endregion

	#region Collection Methods

	public ListItem[] ToArray()
	{
		// A new array of the item references; changing the array does not change the collection.
		ListItem[] array = new ListItem[base.List.Count];

		base.List.CopyTo(array, 0);

		return array;
	}

	public void AddRange(ListItem[] value)
	{
		// Replaces rather than appends: Clear runs OnClear, which resets the selection and raises
		// Changed, then each item goes through the full insert hooks; an empty array leaves the
		// collection empty.
		base.List.Clear();

		foreach (ListItem item in value)
		{
			AddItem(item);
		}
	}

	public ListItem GetItemAt(int index)
	{
		// Any index outside 0..Count-1, including -1 for no selection, throws
		// ArgumentOutOfRangeException.
		if (index >= 0 && index < base.List.Count)
		{
			return (ListItem)base.List[index];
		}

		throw new System.ArgumentOutOfRangeException();
	}

	public void SetItemAt(int index, ListItem value)
	{
		if (index >= 0 && index < base.List.Count)
		{
			base.List[index] = value;

			return;
		}

		throw new System.ArgumentOutOfRangeException();
	}

	public ListItem GetItemByKey(string name)
	{
		// Returns the first item whose key matches by ordinal string equality; with no match it
		// throws ArgumentOutOfRangeException instead of returning null.
		foreach (ListItem item in base.List)
		{
			if (item.GetKey() == name)
			{
				return item;
			}
		}

		throw new System.ArgumentOutOfRangeException();
	}

	public void SetItemByKey(string name, ListItem value)
	{
		// The index is counted by hand because foreach gives no position; the slot is written
		// through base.List so OnSet and OnSetComplete run.
		int index = 0;

		foreach (ListItem item in base.List)
		{
			if (item.GetKey() == name)
			{
				base.List[index] = value;
				
				// Returning at once matters: continuing to enumerate after the list was modified
				// would throw InvalidOperationException.
				return;
			}

			index++;
		}

		throw new System.ArgumentOutOfRangeException();
	}

	#endregion

	#region Others

	public string GetKey()
	{
		return key;
	}

	public void SetKey(string value)
	{
		key = value;
	}

	private int CountVisibleItems()
	{
		// count visible item
		int ret = 0;

		// Counts items whose GetIsVisible is true; drawing and the mouse handlers use it to learn
		// how many rows follow the selected one.
		for (int i = 0; i < base.Count; i++)
		{
			if (GetItemAt(i).GetIsVisible())
			{
				ret++;
			}
		}

		return ret;
	}

	public int MeasureContentExtent()
	{
		// Text: visible items × itemHeight, e.g. 4 visible rows of 16 give 64, or 0 when fitItems
		// is false. Optimized: the number of flow rows × itemHeight. Any other layout: one
		// itemHeight.
		switch (layout)
		{
			case LayoutStyle.Text :
				if (!fitItems)
				{
					return 0;
				}

				int height = 0 ;

				for (int i = 0; i < base.Count; i++)
				{
					if (GetItemAt(i).GetIsVisible())
					{
						height = height +  itemHeight;
					}
				}

				return height ;

			case LayoutStyle.Optimized:

				// Starts at one row, so even with no visible items the result is itemHeight.
				int itemSize = GetItemHeight();
				int totalWidth = 0;

				foreach (ListItem item in base.List)
				{
					if (!item.GetIsVisible()) continue;

					if (imagesOnly)
					{
						// With no image list nothing is added, so everything stays on one row.
						if (imageList != null)
						{
							totalWidth = totalWidth + imageList.ImageSize.Width;
				
							// When the running width passes the owner width, a new row is started
							// and one itemHeight is added. The overflowing item counts toward the
							// next row.
							if (totalWidth > owner.Width)
							{
								// Example with owner width 100 and images 40 wide: the running
								// totals are 40, 80, then 120, which passes 100, so a second row
								// is added and the total restarts at 40.
								itemSize = itemSize +  GetItemHeight();
								
								totalWidth = imageList.ImageSize.Width;
							}
						}
					}
					else
					{
						// The separator string is appended to every item except the one in the
						// last list slot, judged by list position, not by visibility.
						string itemString = item.GetText() + (base.List.IndexOf(item) ==  base.List.Count - 1 ? string.Empty : ResourceStrings.GetString(410326544));
					
						// A Graphics is created and disposed for each visible item because this
						// runs outside painting.
						System.Drawing.Graphics gfx  = owner.CreateGraphics();
						System.Drawing.SizeF    size = gfx.MeasureString(itemString, GetFont());
						gfx.Dispose();

						// Text width plus padding of 5+2 pixels plus the image width, measured as
						// the drawing code does.
						int itemWidth = (int)(5f * paddingScale.Width + 2f * paddingScale.Width + size.ToSize().Width +
									 (imageList !=  null && item.GetImageIndex() >= 0 && item.GetImageIndex() < imageList.Images.Count ? imageList.ImageSize.Width * imageScale.Width : 0f));
						totalWidth = totalWidth + itemWidth;

						// Example with owner width 100 and item widths 40, 40, 30: totals 40, 80,
						// 110, so the third item opens row two and the total restarts at 30.
						if (totalWidth > owner.Width)
						{
							itemSize = itemSize +  GetItemHeight();

							totalWidth = itemWidth;
						}
					}
				}

				return itemSize;

			default:

				// Any other layout counts as a single row.
				return itemHeight;
		}
	}

	// Draw the tool bar
	internal System.Drawing.Rectangle DrawItems(System.Drawing.Graphics graphics, System.Drawing.Rectangle rect, System.Drawing.Pen borderPen)
	{
		// Brushes are brought up to date first so color changes since the last paint take effect.
		UpdateBrushes();

		// Running pen position; items start at the rectangle's top-left corner.
		int requiredWidth  = rect.X;
		int requiredHeight = rect.Y;

		System.Drawing.Rectangle revisedRect = rect;

		if (layout == LayoutStyle.Optimized) 
		{
			// place the shadow line (horizontal)
			requiredHeight = requiredHeight + rect.Height - (MeasureContentExtent() + 1);
			
			// Optimized layout keeps the flow rows at the bottom; the area above them is returned.
			// Example: rect Y 0, height 200 and extent 32 put the line at y 167, give a returned
			// height of 167, and start the rows at 168.
			revisedRect.Height = requiredHeight - rect.Y;

			if (showGridLines)
			{
				graphics.DrawLine(borderPen, rect.X, requiredHeight, rect.X + rect.Width, requiredHeight);
			}

			// Moves past the one-pixel line so the first row does not cover it.
			requiredHeight++;
		}

		// Position among visible items only; used to count the rows that still have to fit under
		// the selected one.
		int index = 0;

		foreach (ListItem item in base.List)
		{
			if (item.GetIsVisible())
			{
				switch (layout)
				{
					case LayoutStyle.Text :
						// Each stacked row starts again at the left edge.
						requiredWidth = rect.X;

						// draw all icons only
						if (imagesOnly)
						{
							if (imageList !=  null && item.GetImageIndex() >= 0 && item.GetImageIndex() < imageList.Images.Count)
							{
								// The image taken from the list is disposed once drawn.
								using (System.Drawing.Image imageSource = imageList.Images[item.GetImageIndex()])
								{
									// In image-only mode the whole image is stretched across the
									// full row width and one row of height.
									System.Drawing.Rectangle targetBounds = new System.Drawing.Rectangle(requiredWidth,
																										 requiredHeight,
																										 rect.Width,
																										 GetItemHeight());
								
									System.Drawing.Rectangle sourceBounds = new System.Drawing.Rectangle(0,
																										 0,
																										 imageSource.Width,
																										 imageSource.Height);

									DrawItemImage(graphics, imageSource, targetBounds, sourceBounds, item.imageAttributes, item.GetIsTransparent());
								}

								requiredWidth = requiredWidth + rect.Width;
							}
						}
						else
						{
							// first fill with activate color (when needed)
							if (IndexOfItem(item) == selectedIndex)
							{
								System.Drawing.Rectangle activaterRect = new System.Drawing.Rectangle(requiredWidth, requiredHeight, rect.Width, GetItemHeight());

								// The selected row gets a flat fill with the border-color brush,
								// or a two-tone rectangle in the border color when selectionFill
								// is on.
								if (!selectionFill) graphics.FillRectangle(selectionBrush, activaterRect); else GradientRenderer2.DrawTwoToneRect(graphics, GetBorderColor(), activaterRect);
							}
							else if (selectionFill)
							{
								System.Drawing.Rectangle activaterRect = new System.Drawing.Rectangle(requiredWidth, requiredHeight, rect.Width, GetItemHeight());

								GradientRenderer2.DrawTwoToneRect(graphics, GetBackColor(), activaterRect);
							}

							// draw icon and text
							if (imageList !=  null && item.GetImageIndex() >= 0 && item.GetImageIndex() < imageList.Images.Count)
							{
								using (System.Drawing.Image imageSource = imageList.Images[item.GetImageIndex()])
								{
									System.Drawing.Rectangle targetBounds = new System.Drawing.Rectangle((int)(requiredWidth + 5f * paddingScale.Width),
																										 requiredHeight,
																										 (int)(imageSource.Width * imageScale.Width),
																										 GetItemHeight());
								
									// Crops a vertically centered band that fills one row once
									// scaled: a 32-pixel-high image at scale 1 with rows of 16
									// gives source Y 8 and height 16.
									System.Drawing.Rectangle sourceBounds = new System.Drawing.Rectangle(0,
																										 (int)((imageSource.Height * imageScale.Height - GetItemHeight()) / 2f / imageScale.Height),
																										 imageSource.Width ,
																										 (int)(GetItemHeight() / imageScale.Height));

									DrawItemImage(graphics, imageSource, targetBounds, sourceBounds, item.imageAttributes, item.GetIsTransparent());

									// The text starts 2 pixels after the image's scaled width.
									requiredWidth = requiredWidth + (int)(2f + imageSource.Width * imageScale.Width);
								}
							}

							System.Drawing.SizeF  requiredSize = graphics.MeasureString(item.GetText(), GetFont());
							System.Drawing.Size requiredSized = requiredSize.ToSize();

							// draw text in one line
							if (IndexOfItem(item) == selectedIndex)
							{
								// The text sits 7 padding units after the image and is centered
								// vertically: rows of 16 and text 13 high give an offset of 1 with
								// integer division.
								System.Drawing.Rectangle targetBounds = new System.Drawing.Rectangle((int)(requiredWidth + 7f * paddingScale.Width),
																									 requiredHeight + (GetItemHeight() - requiredSized.Height) / 2,
																									 rect.Width,
																									 GetItemHeight());

								graphics.DrawString(item.GetText(), GetFont(), selectedTextBrush, targetBounds);
							}
							else
							{
								System.Drawing.Rectangle targetBounds = new System.Drawing.Rectangle((int)(requiredWidth + 7f * paddingScale.Width),
																									 requiredHeight + (GetItemHeight() - requiredSized.Height) / 2,
																									 rect.Width,
																									 GetItemHeight());

								graphics.DrawString(item.GetText(), GetFont(), textBrush, targetBounds);
							}
						}

						// place the shadow line (vertical)
						if (showGridLines)
						{
							// With grid lines on, each row is outlined across the full width.
							graphics.DrawRectangle(borderPen, rect.X, requiredHeight, rect.Width - 1, GetItemHeight());
						}

						// The next row starts one itemHeight lower.
						requiredHeight = requiredHeight + GetItemHeight();

						// leave space behind the activated item to place the menu
						if (IndexOfItem(item) == selectedIndex)
						{
							// Free height left after reserving one row for every visible item
							// below this one. Example: top 0, height 200, rows of 16, 5 visible,
							// selected at visible position 1: requiredHeight is 32, so 200 − 32 −
							// 3×16 = 120.
							int heightBound = rect.Height - requiredHeight + rect.Top - (CountVisibleItems() - index - 1) * GetItemHeight();

							revisedRect.Y = requiredHeight;

							// The space is clamped to 0 when the rows below would not fit; the
							// returned rectangle starts just under the selected row.
							revisedRect.Height = heightBound < 0 ? 0 : heightBound;

							// The rows below are pushed past the reserved space, so in the example
							// they start at 152 and end exactly at 200.
							requiredHeight = requiredHeight + (heightBound < 0 ? 0 : heightBound);
						}

						break;

					case LayoutStyle.Optimized :

						// draw images only
						if (imagesOnly)
						{
							// With no image list no positions move, so nothing is drawn for
							// image-only items.
							if (imageList !=  null)
							{
								if (item.GetImageIndex() >= 0 && item.GetImageIndex() < imageList.Images.Count)
								{
									using (System.Drawing.Image imageSource = imageList.Images[item.GetImageIndex()])
									{
										System.Drawing.Rectangle targetBounds = new System.Drawing.Rectangle(requiredWidth, requiredHeight, (int)(imageSource.Width * imageScale.Width), GetItemHeight());
								
										System.Drawing.Rectangle sourceBounds = new System.Drawing.Rectangle(0, 0, imageSource.Width, imageSource.Height);

										DrawItemImage(graphics, imageSource, targetBounds, sourceBounds, item.imageAttributes, item.GetIsTransparent());
									}
								}
								
								// The position moves on even for items whose image index is out of
								// range, leaving an empty slot.
								requiredWidth = requiredWidth + (int)(imageList.ImageSize.Width * imageScale.Width);

								// Wraps when the next image would not fit: with width 100 and
								// images 32 wide, positions 32, 64 and 96 are reached, and at 96
								// the next would end at 128, so three images fit per row.
								if ((int)(requiredWidth + imageList.ImageSize.Width * imageScale.Width) > rect.Width)
								{
									requiredHeight = requiredHeight + GetItemHeight();

									requiredWidth = rect.X;
								}
							}
						}
						else
						{
							// Same separator rule as MeasureContentExtent, so drawn and measured
							// widths agree.
							string itemString = item.GetText() + (base.List.IndexOf(item) == base.List.Count - 1 ? string.Empty : ResourceStrings.GetString(410326544));

							System.Drawing.Size itemSized = graphics.MeasureString(itemString, GetFont()).ToSize();

							// Width of the whole item: 5 + 2 padding, text and image; text 50 wide
							// with an image 16 wide gives 73.
							int recordLength = (int)(5f * paddingScale.Width + 2f * paddingScale.Width + itemSized.Width + (imageList !=  null && item.GetImageIndex() >= 0 && item.GetImageIndex() < imageList.Images.Count ? imageList.ImageSize.Width * imageScale.Width : 0f));

							// Wraps before drawing when the item would pass the right edge.
							if (requiredWidth + recordLength > rect.Width)
							{
								requiredHeight = requiredHeight + GetItemHeight();

								requiredWidth = rect.X;
							}

							// draw icon and text
							if (imageList !=  null && item.GetImageIndex() >= 0 && item.GetImageIndex() < imageList.Images.Count)
							{
								using (System.Drawing.Image imageSource = imageList.Images[item.GetImageIndex()])
								{
									// Here the image keeps its own scaled height instead of being
									// cropped to the row.
									System.Drawing.Rectangle targetBounds = new System.Drawing.Rectangle((int)(requiredWidth + 5f * paddingScale.Width), requiredHeight, (int)(imageSource.Width * imageScale.Width), (int)(imageSource.Height * imageScale.Height));
								
									System.Drawing.Rectangle sourceBounds = new System.Drawing.Rectangle(0, 0, imageSource.Width, imageSource.Height);

									DrawItemImage(graphics, imageSource, targetBounds, sourceBounds, item.imageAttributes, item.GetIsTransparent());

									requiredWidth = requiredWidth + (int)(imageSource.Width * imageScale.Width);
								}
							}

							// draw text in one line
							if (IndexOfItem(item) == selectedIndex)
							{
								// The text starts 7 padding units after the image.
								System.Drawing.Rectangle targetBounds = new System.Drawing.Rectangle((int)(requiredWidth + 2f * paddingScale.Width + 5f * paddingScale.Width), requiredHeight, rect.Width, GetItemHeight());

								graphics.DrawString(itemString , GetFont(), selectedTextBrush, targetBounds);
							}
							else
							{
								System.Drawing.Rectangle targetBounds = new System.Drawing.Rectangle((int)(requiredWidth + 2f * paddingScale.Width + 5f * paddingScale.Width), requiredHeight, rect.Width, GetItemHeight());

								graphics.DrawString(itemString, GetFont(), textBrush, targetBounds);

							}

							// Together with the image advance this moves by 7 + text + image
							// width, the same as recordLength.
							requiredWidth = requiredWidth + (int)(itemSized.Width + 2f * paddingScale.Width + 5f * paddingScale.Width);
						}

						break;
				}

				// Counts only items that were drawn.
				index++;
			}
		}

		// Text layout: the space under the selected row, or rect unchanged when nothing is
		// selected. Optimized: the area above the rows.
		return revisedRect;
	}

	internal void DrawItemImage(System.Drawing.Graphics graphics, System.Drawing.Image imageSource, System.Drawing.Rectangle targetBounds, System.Drawing.Rectangle sourceBounds, System.Drawing.Imaging.ImageAttributes imageAttributes, bool transparent)
	{
		// The pixel at the top-left corner is taken as the transparent color and set on the item's
		// ImageAttributes, which then keeps that color key for later draws.
		if (transparent)
		{
			// The image is copied into a Bitmap because GetPixel exists only on Bitmap; the copy
			// is disposed once it has been read.
			using (System.Drawing.Bitmap tempBitmap = new System.Drawing.Bitmap(imageSource))
			{
				System.Drawing.Color colorKey = tempBitmap.GetPixel(0, 0);

				imageAttributes.SetColorKey(colorKey, colorKey);
			}
		}

		graphics.DrawImage(imageSource , targetBounds, sourceBounds.X, sourceBounds.Y, sourceBounds.Width, sourceBounds.Height, System.Drawing.GraphicsUnit.Pixel, imageAttributes);
	}

	// find the item at a point and select it
	internal void ForwardMouseDown(System.Drawing.Point currentPoint, System.Drawing.Rectangle drawingRect)
	{
		// Set when hoverIndex must end up -1 after the pointer work below.
		bool changedToInvalid = false;

		// Optimized layout leaves the hit test to HitTestFlow; when it returns false the point
		// lies above the rows and goes to the selected item, inside the drawing area minus the
		// rows.
		if (layout == LayoutStyle.Optimized)
		{
			int totalHeight = MeasureContentExtent();

			if (!HitTestFlow(currentPoint, drawingRect))
			{
				GetItemAt(GetSelectedIndex()).HandleMouseDown(currentPoint, new System.Drawing.Rectangle(drawingRect.X, drawingRect.Y, drawingRect.Width, drawingRect.Height - totalHeight));
			}

			return;
		}

		int requiredHeight = MeasureContentExtent();

		// Row under the pointer when rows are stacked from the top: Y 40 with rows of 16 gives 2.
		hoverIndex = currentPoint.Y / itemHeight;

		// Visible position of the selected item, or -1 when nothing is selected.
		int activationIndex = ToVisibleIndex(selectedIndex);

		if (fitItems)
		{
			// With no selection, or with the selection at the end, all rows are packed at the top,
			// so the plain division holds and a row past the end means no hit.
			if (activationIndex < 0 || activationIndex == base.Count - 1)
			{
				if (hoverIndex >= base.Count)  hoverIndex = -1;
			}
			else if (hoverIndex > activationIndex)
			{
				// sign of the belowBounds
				int beginingY = drawingRect.Height - (CountVisibleItems() - activationIndex - 1) * itemHeight;
				// Rows after the selected one sit at the bottom of the area. Example: height 200,
				// rows of 16, 5 visible, selection at 1: they start at 152, so Y 170 gives 18 / 16
				// + 2 = 3, while Y 100 gives a negative distance and no row hit.
				int distance  = currentPoint.Y - beginingY;

				// calculate the line
				requiredHeight = (activationIndex + 1) * itemHeight;

				// based on that line find which item hit the point
				hoverIndex = distance > -1 ? distance / GetItemHeight() + activationIndex + 1 : -1;
			}

			// no item hit, the point is under the last item
			if (hoverIndex > CountVisibleItems() - 1)
			{
				// A point below the last row counts as no hit.
				changedToInvalid = true;

				hoverIndex = -1;
			}

			// The selection change below does not raise Changed.
			updateSelectionIndex = false;

			// hoverIndex is a visible position so far; the list index is needed for
			// SetSelectedIndex.
			ToActualIndex(ref hoverIndex);

			// Selects the row that was hit, or keeps the current selection when no row was hit.
			SetSelectedIndex(hoverIndex != selectedIndex ? hoverIndex == -1 ? selectedIndex : hoverIndex : selectedIndex);

			// In this branch hoverIndex is reset at the end in every case.
			changedToInvalid = true;
		}
		else
		{
			requiredHeight = 0 ;

			hoverIndex = -1;
		}

		// Moves the point into the selected item's own area: in the example, Y 100 minus 32 (two
		// rows above) gives 68.
		currentPoint.Y = currentPoint.Y - requiredHeight;

		// Only points that hit no row and lie below the rows above go to a selected item;
		// hoverIndex is still the raw hit here, so a row click is not forwarded.
		if (hoverIndex == -1  &&  currentPoint.Y > -1  &&  selectedIndex > -1)
		{
			// The item gets the area under the rows, shortened by the total row height.
			GetItemAt(GetSelectedIndex()).HandleMouseDown(currentPoint, new System.Drawing.Rectangle(drawingRect.X, drawingRect.Y + requiredHeight, drawingRect.Width, drawingRect.Height - MeasureContentExtent()));
		}
		
		if (changedToInvalid)
		{
			hoverIndex = -1;
		}
	}

	/// <summary>
	/// Uses the same geometry as ForwardMouseDown but never changes the selection.
	/// </summary>
	internal void ForwardMouseMove(System.Drawing.Point currentPoint, System.Drawing.Rectangle drawingRect)
	{
		if (layout == LayoutStyle.Optimized)
		{
			int totalHeight = MeasureContentExtent();

			if (!HitTestFlow(currentPoint, drawingRect))
			{
				GetItemAt(GetSelectedIndex()).HandleMouseMove(currentPoint, new System.Drawing.Rectangle(drawingRect.X, drawingRect.Y, drawingRect.Width, drawingRect.Height - totalHeight));
			}

			return;
		}

		int requiredHeight = MeasureContentExtent();

		int activationIndex = ToVisibleIndex(selectedIndex);

		hoverIndex = currentPoint.Y / itemHeight;

		if (fitItems)
		{
			if (activationIndex < 0  ||  activationIndex == base.Count - 1)
			{
				if (hoverIndex >= base.Count)  hoverIndex = -1;
			}
			else if (hoverIndex > activationIndex)
			{
				// sign of the belowBounds
				int beginingY = drawingRect.Height - (CountVisibleItems() - activationIndex - 1) * itemHeight;
				int distance  = currentPoint.Y - beginingY;

				// calculate the line
				requiredHeight = (activationIndex + 1) * itemHeight;

				// based on that line find which item hit the point
				hoverIndex = distance > -1 ? distance / GetItemHeight() + activationIndex + 1 : -1;
			}
		}
		else
		{
			requiredHeight = 0 ;

			hoverIndex = -1;
		}

		// Unlike the other handlers, a row past the end is clamped to the last index rather than
		// cleared.
		if  (hoverIndex >= base.Count)  hoverIndex = base.Count - 1;

		currentPoint.Y -= requiredHeight;

		if (hoverIndex == -1  &&  currentPoint.Y > -1  &&  selectedIndex > -1)
		{
			GetItemAt(GetSelectedIndex()).HandleMouseMove(currentPoint, new System.Drawing.Rectangle(drawingRect.X, drawingRect.Y + requiredHeight, drawingRect.Width, drawingRect.Height - MeasureContentExtent()));
		}

		// The hover is reset after every move.
		hoverIndex = -1;
	}

	/// <summary>
	/// Uses the same geometry as ForwardMouseMove, without the clamp, and passes the release to the
	/// selected item.
	/// </summary>
	internal void ForwardMouseUp(System.Drawing.Point currentPoint, System.Drawing.Rectangle drawingRect)
	{
		if (layout == LayoutStyle.Optimized)
		{
			int totalHeight = MeasureContentExtent();

			if (!HitTestFlow(currentPoint, drawingRect))
			{
				GetItemAt(GetSelectedIndex()).HandleMouseUp(currentPoint, new System.Drawing.Rectangle(drawingRect.X, drawingRect.Y, drawingRect.Width, drawingRect.Height - totalHeight));
			}

			return;
		}

		int requiredHeight = MeasureContentExtent();

		int activationIndex = ToVisibleIndex(selectedIndex);

		hoverIndex = currentPoint.Y / itemHeight;

		if (fitItems)
		{
			if (activationIndex < 0  ||  activationIndex == base.Count - 1)
			{
				if (hoverIndex >= base.Count)  hoverIndex = -1;
			}
			else if (hoverIndex > activationIndex)
			{
				// sign of the belowBounds
				int beginingY = drawingRect.Height - (CountVisibleItems() - activationIndex - 1) * itemHeight;
				int distance  = currentPoint.Y - beginingY;

				// calculate the line
				requiredHeight = (activationIndex + 1) * itemHeight;

				// based on that line find which item hit the point
				hoverIndex = distance > -1 ? distance / GetItemHeight() + activationIndex + 1 : -1;
			}
		}
		else
		{
			requiredHeight = 0 ;

			hoverIndex = -1;
		}
		
		currentPoint.Y -= requiredHeight;

		if (hoverIndex == -1  &&  currentPoint.Y > -1  &&  selectedIndex > -1)
		{
			GetItemAt(GetSelectedIndex()).HandleMouseUp(currentPoint, new System.Drawing.Rectangle(drawingRect.X, drawingRect.Y + requiredHeight, drawingRect.Width, drawingRect.Height - MeasureContentExtent()));
		}

		// The hover is reset after every release.
		hoverIndex = -1;
	}

	// find the actual index of item which is visible
	private void ToActualIndex(ref int value)
	{
		// Turns a visible position into a list index by skipping items whose GetIsVisible() is false.
		// Example: flags T,F,T with value 1 gives index 2. Out-of-range values are left unchanged.
		if (value < 0 || value >= base.Count)
		{
			return;
		}

		// Counts down on each visible item; the item that brings the count to -1 is the match.
		// With flags T,T,F and value 2 no match is reached, so the value stays 2.
		int visibleIndex = value;

		for (int index = 0; index < base.Count; index++)
		{
			if (GetItemAt(index).GetIsVisible())
			{
				visibleIndex--;

				if (visibleIndex == -1)
				{
					value = index;

					return;
				}
			}
		}
	}

	// get the visible index of item based on the actual index of the item 
	private int ToVisibleIndex(int value)
	{
		// Out-of-range values give -1, so a missing selection reads as no visible position.
		if (value < 0 || value >= base.Count)
		{
			return -1;
		}

		int acturalIndex = value;

		// Subtracts the hidden items before value: flags T,F,T and value 2 give 1. A hidden item
		// still gets the position it would have.
		for (int index = 0; index < value; index++)
		{
			if (!GetItemAt(index).GetIsVisible())
			{
				acturalIndex--;
			}
		}

		return acturalIndex;
	}

	// find the actual index of item, so the item can respond
	private bool HitTestFlow(System.Drawing.Point currentPoint, System.Drawing.Rectangle drawingRect)
	{
		// Used for text measurement; it is disposed on both return paths.
		System.Drawing.Graphics gfx = owner.CreateGraphics();

		// The first box starts 5 padding units in and 1 unit down, matching the offsets used in
		// drawing; image-only mode starts at 0, 0.
		int leftRest = (int)(5f * paddingScale.Width);
		int topRest  = (int)(1f * paddingScale.Height);

		if (imagesOnly)
		{
			leftRest = 0;
			topRest  = 0;
		}

		int requiredHeight = MeasureContentExtent();

		// Y measured from the top of the rows: height 200 and extent 32 turn pointer Y 180 into
		// 12. With fitItems off it is measured from the bottom edge.
		int pointOnImage = currentPoint.Y - (drawingRect.Height - (fitItems ? requiredHeight : 0));
		
		// Only points at or below the top of the rows are tested against the item boxes.
		if (pointOnImage > -1)
		{
			int requiredWidth = 0;
			int itemLength    = 0;

			foreach (ListItem item in base.List)
			{
				if (item.GetIsVisible())
				{
					if (imagesOnly)
					{
						if (imageList !=  null)
						{
							// With no image list the width keeps its previous value, 0 at first.
							itemLength = (int)(imageList.ImageSize.Width * imageScale.Width);
						}
					}
					else
					{
						string itemString = item.GetText() + (base.List.IndexOf(item) ==  base.List.Count - 1 ? string.Empty : ResourceStrings.GetString(410326544));

						System.Drawing.Size textSize = gfx.MeasureString(itemString, GetFont()).ToSize();

						// Same item width as MeasureContentExtent and DrawItems, so the boxes line
						// up with what is painted.
						itemLength = (int)(5f * paddingScale.Width + 2f * paddingScale.Width + textSize.Width + (imageList != null && item.GetImageIndex() >= 0 && item.GetImageIndex() < imageList.Images.Count ? imageList.ImageSize.Width * imageScale.Width : 0f));
					}

					requiredWidth = leftRest + itemLength;

					// An item whose right end would pass the owner's width starts a new row at the
					// left edge.
					if (requiredWidth > owner.Width)
					{
						topRest = topRest + GetItemHeight();

						leftRest = 0;
					}

					System.Drawing.Rectangle itemBoarder = new System.Drawing.Rectangle(leftRest, topRest, itemLength, GetItemHeight());

					// The test is made in row coordinates: pointer X against the row-relative Y.
					if (itemBoarder.Contains(currentPoint.X , pointOnImage))
					{
						hoverIndex = base.List.IndexOf(item);
						// The same select-without-Changed steps as ForwardMouseDown; hoverIndex is
						// cleared again right away.
						updateSelectionIndex = false;
						SetSelectedIndex(hoverIndex != selectedIndex ? hoverIndex == -1 ? selectedIndex : hoverIndex : selectedIndex);
						hoverIndex = -1;
					}

					leftRest = leftRest + itemLength;
				}
			}
		}
		else if (GetSelectedIndex() > -1)
		{
			// False only when the point is above the rows and an item is selected, telling the
			// caller to pass the point to that item.
			gfx.Dispose();
			return false;
		}

		// A point above the rows with no selection also returns true, so callers do not call
		// GetItemAt with -1.
		gfx.Dispose();
		return true;
	}

	#endregion

	#region Appearance Methods

	private void OnItemChanged(object sender, SelectionEventArgs val)
	{
		// The item's own index is replaced by this collection's selectedIndex; length and mode
		// pass through, and the sender stays the item.
		if (itemChanged !=  null)
		{
			itemChanged.Invoke(sender, new SelectionEventArgs(selectedIndex, val.GetLength(), val.GetMode()));
		}
	}

	private void OnItemStateChanged(object sender, SelectionEventArgs val)
	{
		// Same rewrapping as OnItemChanged, for hover changes.
		if (itemStateChanged !=  null)
		{
			itemStateChanged.Invoke(sender, new SelectionEventArgs(selectedIndex, val.GetLength(), val.GetMode()));
		}
	}

	private void OnItemAppearanceChanged(object sender, System.EventArgs val)
	{
		// The item's sender and arguments pass through unchanged, so Changed handlers can tell an
		// item's change from a collection change.
		if (changed != null)
		{
			changed.Invoke(sender, val);
		}
	}

	// update the appearance be putting change to the bar
	public void RaiseChanged()
	{
		// The sender is this collection with empty arguments.
		if (changed != null)
		{
			changed.Invoke(this, new System.EventArgs());
		}
	}

	#endregion

	#region Brushes

	private void UpdateBrushes()
	{
		// A brush is fetched again only when it is missing or its color no longer matches, so
		// repeated paints reuse it.
		if (textBrush == null || textBrush.Color != GetTextColor())
		{
			textBrush = CallList.GetSolidBrush(GetTextColor());
		}

		if (selectionBrush == null || selectionBrush.Color != GetBorderColor())
		{
			selectionBrush = CallList.GetSolidBrush(GetBorderColor());
		}

		if (selectedTextBrush == null || selectedTextBrush.Color != GetSelectedTextColor())
		{
			selectedTextBrush = CallList.GetSolidBrush(GetSelectedTextColor());
		}
	}

	#endregion

	#region Dispose

	internal void ReleaseResources()
	{
		// Cleared first; measuring in Optimized layout reads owner, so no measuring follows.
		owner = null;

		if (font != null)
		{
			font.Dispose();

			font = null;
		}

		if (imageList != null)
		{
			imageList.Dispose();
			imageList = null;
		}

		// Each item is unsubscribed and its owner link cleared before the item releases its own
		// resources, so its events no longer reach this collection.
		for (int index = 0; index < base.Count; index++)
		{
			ListItem item =  GetItemAt(index);
			
			if (item != null)
			{
				item.RemoveSelectionChangedHandler(new IndexChangedHandler(OnItemChanged));

				item.RemoveChangedHandler(new System.EventHandler(OnItemAppearanceChanged));

				item.RemoveHoverChangedHandler(new IndexChangedHandler(OnItemStateChanged));

				// Clears the item's link back to this collection before ReleaseResources() is called on it.
				item.SetOwner((ItemCollection2)null);

				item.ReleaseResources();
			}
		}

		// base.Clear runs OnClear, which sets the selection to -1 and raises Changed to any
		// subscribers still attached before the list is emptied.
		base.Clear();
	}

	#endregion
}
