using System.Collections;

/// <summary>
/// The base of the lists that report their own size (SizedList): the size (currentSize), the capacity,
/// the items and the list's options.
/// </summary>
internal abstract class SizedListBase
{
	protected int currentSize;

	private int capacity;

	private IList items;

	private SizedListOptions options;

	protected SizedListBase()
	{
	}

	protected SizedListBase(int size, int capacity, IList items, SizedListOptions options)
	{
		currentSize = size;
		this.capacity = capacity;
		this.items = items;
		this.options = options;
	}

	public abstract int GetSize();
	public abstract void SetSize(int size);
	public abstract int GetCapacity();
	public abstract int GetCount();
	public abstract void SetHint(int hint);
	public abstract bool IsFixedSize();
	public abstract void SetHint(bool hint);
	public abstract void ApplyFixedSize();

	public virtual int GetSlot() { return 0; }
	public virtual int GetOffset() { return 0; }
	public virtual int GetFixedSize() { return capacity; }
}

/// <summary>
/// The options a SizedListBase is made with; CreateDefault gives the default ones.
/// </summary>
internal sealed class SizedListOptions
{
	public static SizedListOptions CreateDefault()
	{
		return new SizedListOptions();
	}
}
