/*
 * Stores one row as an object array, exposes it as an ICollection, and tracks several indices plus
 * fixed-size and read-only flags that choose which field descriptor draws and measures the row.
 * Value changes pass through OnValuesChanged, which empties the two hashtable caches and raises a
 * Content notification. Index, flag and schema setters raise Position, State or Content
 * notifications through changedHandler. Assigning a Source rebuilds changedHandler around that
 * source's HandleContextChanged. EffectiveIndex merges the indices, flags and cursor, and GetField
 * and the height methods use it to pick a descriptor.
 */
using System;
using System.Collections;
using System.Data;
using System.Reflection;
using System.Runtime.CompilerServices;

[DefaultMember("Item")]
public class DrawContext : ICollection, IEnumerable
{
	/// <summary>
	/// Both caches are handed out by reference through GetCellHeights and GetBounds, so outside
	/// changes to them persist until ClearCaches empties them.
	/// </summary>
	private Hashtable valueCache;

	private Hashtable textCache;

	private ContextHandler changedHandler;

	private ExcludedCollection source;

	private RowSource schema;

	private bool fixedSize;

	private bool readOnly;

	internal ItemListView Template;

	/// <summary>
	/// Height of the row as its template last measured it.
	/// </summary>
	internal int Height;

	protected internal int Anchor = -1;

	private bool cacheValid = true;

	protected int CurrentIndex;

	protected int BaseIndex;

	protected int EditIndex;

	protected int DefaultIndex;

	/// <summary>
	/// EffectiveIndex reads only whether this is odd and positive, so the default of -1 never
	/// selects the fallback.
	/// </summary>
	protected internal int Cursor = -1;

	private object[] values;

	protected int SavedSlot = -1;

	/// <summary>
	/// Leaves schema and values null; every public constructor assigns both afterwards, and the
	/// value methods dereference the array.
	/// </summary>
	protected DrawContext(int index, int viewIndex, int pendingIndex, int fallbackIndex)
	{
		CurrentIndex = index;
		BaseIndex = viewIndex;
		EditIndex = pendingIndex;
		DefaultIndex = fallbackIndex;
		schema = null;
		values = null;
		valueCache = new Hashtable();
		textCache = new Hashtable();
	}

	protected DrawContext(int index, int viewIndex) : this(index, viewIndex, -1, -1)
	{
	}

	public DrawContext() : this(0, 0, RowSource.Default())
	{
	}

	public DrawContext(int index, int viewIndex, ICollection items, RowSource rowSource) : this(index, viewIndex, -1, -1)
	{
		// The array takes the larger of the schema's field count and the item count: 5 fields and
		// 3 items give 5 slots with the last two null, while 7 items give 7 slots.
		int length = Math.Max(rowSource.GetFieldCount(), items.Count);
		schema = rowSource;
		values = new object[length];
		items.CopyTo(values, 0);
	}

	public DrawContext(int index, int viewIndex, int pendingIndex, int fallbackIndex, ICollection items, RowSource rowSource) : this(index, viewIndex, pendingIndex, fallbackIndex)
	{
		int length = Math.Max(rowSource.GetFieldCount(), items.Count);
		schema = rowSource;
		values = new object[length];
		items.CopyTo(values, 0);
	}

	public DrawContext(int index, int viewIndex, ICollection items) : this(index, viewIndex, items, RowSource.Default())
	{
	}

	public DrawContext(int index, int viewIndex, int pendingIndex, int fallbackIndex, ICollection items) : this(index, viewIndex, pendingIndex, fallbackIndex, items, RowSource.Default())
	{
	}

	public DrawContext(int index, int viewIndex, RowSource rowSource) : this(index, viewIndex, -1, -1)
	{
		schema = rowSource;
		values = new object[rowSource.GetFieldCount()];
	}

	public DrawContext(int index, int viewIndex, int count) : this(index, viewIndex, -1, -1)
	{
		values = new object[count];
		schema = RowSource.Default();
	}

	public DrawContext(int count) : this(0, 0, count)
	{
	}

	public DrawContext(RowSource rowSource) : this(0, 0, rowSource)
	{
	}

	/// <summary>
	/// Copies the other row's values through its CopyTo, keeping its index, view index and schema.
	/// Pending and fallback indices start at -1, and flags, cursor and source are not copied.
	/// </summary>
	public DrawContext(DrawContext other) : this(other.Index(), other.ViewIndex(), (ICollection)other, other.Schema())
	{
	}

	public string[] ToStringArray()
	{
		if (values == null)
		{
			return null;
		}
		int length = values.Length;
		string[] result = new string[length];
		for (int i = 0; i < length; i++)
		{
			result[i] = Convert.ToString(values[i]);
		}
		return result;
	}

	public void SetStrings(string[] strings)
	{
		// Does nothing while values is null. Otherwise the strings replace the values, a null
		// array leaves values null, and the schema resets to the default.
		if (values != null)
		{
			values = (strings == null) ? null : new ArrayList(strings).ToArray();
			Schema(RowSource.Default());
			OnValuesChanged();
		}
	}

	public void Invalidate()
	{
		OnValuesChanged();
	}

	public virtual void LoadFromCollection(ICollection items)
	{
		if (items.Count != values.Length)
		{
			values = new object[items.Count];
		}
		items.CopyTo(values, 0);
		OnValuesChanged();
	}

	public virtual void CopyValuesTo(object[] target)
	{
		if (target.Length < GetValueCount())
		{
			throw new ArgumentException(ResourceStrings.GetString(410344498));
		}
		values.CopyTo(target, 0);
	}

	public virtual void LoadFromRecord(IDataRecord record)
	{
		if (record.FieldCount != GetValueCount())
		{
			values = new object[record.FieldCount];
		}
		record.GetValues(values);
		OnValuesChanged();
	}

	public override string ToString()
	{
		string[] parts = ToStringArray();
		if (parts != null && parts.Length >= 1)
		{
			return string.Join(ResourceStrings.GetString(410344468), parts);
		}
		return string.Empty;
	}

	bool ICollection.IsSynchronized
	{
		get
		{
			return false;
		}
	}

	int ICollection.Count
	{
		get
		{
			return GetValueCount();
		}
	}

	public virtual void CopyTo(Array array, int index)
	{
		values.CopyTo(array, index);
	}

	object ICollection.SyncRoot
	{
		get
		{
			return this;
		}
	}

	public virtual IEnumerator GetEnumerator()
	{
		return values.GetEnumerator();
	}

	public virtual object GetValue(int index)
	{
		if (index < 0 || index >= values.Length)
		{
			return null;
		}
		return values[index];
	}

	public virtual void SetValue(int index, object value)
	{
		if (index < 0 || index >= values.Length)
		{
			return;
		}
		// Slots are compared by reference, so an equal value in a different box still counts as a
		// change. Out-of-range indices are ignored without notice.
		if (values[index] != value)
		{
			values[index] = value;
			OnValuesChanged();
		}
	}

	public virtual object GetValue(string name)
	{
		int index = Schema().GetFieldIndex(name);
		if (index < 0 || index >= values.Length)
		{
			return null;
		}
		return values[index];
	}

	public virtual void SetValue(string name, object value)
	{
		int index = Schema().GetFieldIndex(name);
		// When the schema knows the field but the array is short, the array first grows to the
		// schema's field count: 3 values, 5 fields and a name at slot 4 give a 5-slot array with
		// slot 4 set. Every accepted write notifies, even one that stores an unchanged value.
		if (index >= values.Length && index < Schema().GetFieldCount())
		{
			object[] grown = new object[Schema().GetFieldCount()];
			values.CopyTo(grown, 0);
			values = grown;
		}
		if (index >= 0 && index < values.Length)
		{
			values[index] = value;
			OnValuesChanged();
		}
	}

	internal ItemListView GetField(FieldDescriptorCollection fields)
	{
		int index = EffectiveIndex();
		if (index < 0 || index >= fields.Count)
		{
			return ItemListView.GetInstance();
		}
		return fields.GetAt(index);
	}

	internal int GetFieldIndex(FieldDescriptorCollection fields)
	{
		// Returns a height, not an index: the descriptor's ComputeHeight for this row, or the
		// default instance's item height when the effective index is out of range.
		int index = EffectiveIndex();
		if (index < 0 || index >= fields.Count)
		{
			return ItemListView.GetInstance().GetItemHeight();
		}
		return fields.GetAt(index).ComputeHeight(this);
	}

	/// <summary>
	/// Also marks the row to be measured again.
	/// </summary>
	internal void ClearCaches()
	{
		valueCache.Clear();
		textCache.Clear();
		cacheValid = true;
	}

	public ItemListView GetCurrentField()
	{
		// Without a source there are no owner fields to consult, so null comes back; otherwise the
		// lookup matches GetField over the owner's fields.
		if (Source() == null)
		{
			return null;
		}
		FieldDescriptorCollection fields = Source().GetOwner().GetFields();
		int index = EffectiveIndex();
		if (index < 0 || index >= fields.Count)
		{
			return ItemListView.GetInstance();
		}
		return fields.GetAt(index);
	}

	public int GetCurrentFieldIndex()
	{
		// Returns 0 without a source; otherwise it returns the height GetFieldIndex would compute
		// from the owner's fields.
		if (Source() == null)
		{
			return 0;
		}
		FieldDescriptorCollection fields = Source().GetOwner().GetFields();
		int index = EffectiveIndex();
		if (index < 0 || index >= fields.Count)
		{
			return ItemListView.GetInstance().GetItemHeight();
		}
		return fields.GetAt(index).ComputeHeight(this);
	}

	public virtual int CursorPosition()
	{
		return Cursor;
	}

	internal bool NeedsMeasure()
	{
		return cacheValid;
	}

	internal void SetNeedsMeasure(bool value)
	{
		cacheValid = value;
	}

	internal Hashtable GetCellHeights()
	{
		return valueCache;
	}

	internal Hashtable GetBounds()
	{
		return textCache;
	}

	public virtual int Index()
	{
		return CurrentIndex;
	}

	public virtual void Index(int value)
	{
		if (CurrentIndex != value)
		{
			int oldIndex = CurrentIndex;
			CurrentIndex = value;
			// Notifies only outside fixed-size mode, because fixed size makes EffectiveIndex
			// ignore this index. The Position event carries the old index.
			if (!IsFixedSize() && changedHandler != null)
			{
				changedHandler(this, ChangeKind2.Position, oldIndex);
			}
		}
	}

	/// <summary>
	/// In fixed-size mode the result is PendingIndex when read-only and non-negative, else
	/// ViewIndex. Otherwise it is Index, unless FallbackIndex is non-negative and the cursor is odd
	/// and positive. With cursor 3 and fallback 2 the result is 2; with cursor 4 it is Index.
	/// </summary>
	public virtual int EffectiveIndex()
	{
		int index = Index();
		if (IsFixedSize())
		{
			if (PendingIndex() >= 0 && readOnly)
			{
				index = PendingIndex();
			}
			else
			{
				index = ViewIndex();
			}
		}
		else if (FallbackIndex() >= 0 && CursorPosition() > 0 && CursorPosition() % 2 == 1)
		{
			index = FallbackIndex();
		}
		return index;
	}

	public virtual int ViewIndex()
	{
		return BaseIndex;
	}

	public virtual void ViewIndex(int value)
	{
		if (BaseIndex != value)
		{
			int oldIndex = BaseIndex;
			BaseIndex = value;
			if (IsFixedSize() && changedHandler != null)
			{
				changedHandler(this, ChangeKind2.Position, oldIndex);
			}
		}
	}

	public virtual int PendingIndex()
	{
		return EditIndex;
	}

	public virtual void PendingIndex(int value)
	{
		if (EditIndex != value)
		{
			int oldIndex = EditIndex;
			EditIndex = value;
			if (IsReadOnly() && changedHandler != null)
			{
				changedHandler(this, ChangeKind2.Position, oldIndex);
			}
		}
	}

	public virtual int FallbackIndex()
	{
		return DefaultIndex;
	}

	public virtual void FallbackIndex(int value)
	{
		if (DefaultIndex != value)
		{
			int oldIndex = DefaultIndex;
			DefaultIndex = value;
			if (changedHandler != null)
			{
				changedHandler(this, ChangeKind2.Position, oldIndex);
			}
		}
	}

	public virtual bool IsFixedSize()
	{
		return fixedSize;
	}

	public virtual void IsFixedSize(bool value)
	{
		// Sets both flags to the same value, so fixing the size also makes the row read-only, and
		// unfixing clears both.
		UpdateFlags(value, value, true);
	}

	protected internal virtual bool IsReadOnly()
	{
		return readOnly;
	}

	protected internal virtual void IsReadOnly(bool value)
	{
		// Turning read-only on forces fixed size on; turning it off keeps the current fixed-size
		// flag.
		bool fixedSizeValue = !value ? fixedSize : true;
		UpdateFlags(fixedSizeValue, value, true);
	}

	internal void UpdateFlags(bool fixedSizeValue, bool readOnlyValue, bool notifyState)
	{
		// The effective index is taken before the flags change, so a Position event follows only
		// when the switch moves it. The State event carries the old fixed-size flag. Nothing fires
		// without a handler or when neither flag changed.
		int oldIndex = EffectiveIndex();
		bool oldFixedSize = fixedSize;
		bool oldReadOnly = readOnly;
		fixedSize = fixedSizeValue;
		readOnly = readOnlyValue;
		if (changedHandler != null)
		{
			if (oldFixedSize != fixedSize || oldReadOnly != readOnly)
			{
				if (notifyState)
				{
					changedHandler(this, ChangeKind2.State, oldFixedSize);
				}
				if (oldIndex != EffectiveIndex())
				{
					changedHandler(this, ChangeKind2.Position, oldIndex);
				}
			}
		}
	}

	internal int GetSavedSlot()
	{
		return SavedSlot;
	}

	internal void SetSavedSlot(int value)
	{
		SavedSlot = value;
	}

	public virtual void NotifySourceChanged()
	{
		if (source != null)
		{
			source.OnContextChanged(this);
		}
	}

	public virtual int GetValueCount()
	{
		return values.Length;
	}

	public RowSource Schema()
	{
		return schema;
	}

	public void Schema(RowSource value)
	{
		if (value == null)
		{
			value = RowSource.Default();
		}
		if (schema != value)
		{
			schema = value;
			if (changedHandler != null)
			{
				changedHandler(this, ChangeKind2.Content, null);
			}
		}
	}

	protected internal ExcludedCollection Source()
	{
		return source;
	}

	protected internal void Source(ExcludedCollection value)
	{
		if (source != value)
		{
			source = value;
			// Replaces the whole handler chain, dropping any handler added through
			// AddChangedHandler; a null source leaves no handler.
			changedHandler = ((source == null) ? null : new ContextHandler(source.HandleContextChanged));
		}
	}

	protected virtual void OnValuesChanged()
	{
		// Caches are emptied before notifying, so handlers that measure the row again start from
		// empty caches.
		ClearCaches();
		if (changedHandler != null)
		{
			changedHandler(this, ChangeKind2.Content, null);
		}
	}

	[MethodImpl(MethodImplOptions.Synchronized)]
	internal void AddChangedHandler(ContextHandler handler)
	{
		changedHandler = (ContextHandler)Delegate.Combine(changedHandler, handler);
	}

	[MethodImpl(MethodImplOptions.Synchronized)]
	internal void RemoveChangedHandler(ContextHandler handler)
	{
		changedHandler = (ContextHandler)Delegate.Remove(changedHandler, handler);
	}
}
