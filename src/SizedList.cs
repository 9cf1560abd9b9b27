/// <summary>
/// Reports one inherited value, currentSize, as the size, capacity and count alike, ignores hints
/// and fixed-size requests, and leaves slot, offset and fixed-size queries to SizedListBase.
/// </summary>
internal sealed class SizedList : SizedListBase
{
    public SizedList() { }
    /// <summary>
    /// Passes capacity as both of the base constructor's first two arguments, with default options.
    /// </summary>
    public SizedList(int capacity, System.Collections.IList items) : base(capacity, capacity, items, SizedListOptions.CreateDefault()) { }

    public override int GetSize() { return currentSize; }

    public override void SetSize(int size)
    {
        if (currentSize != size)
        {
            currentSize = size;
            GetSize();
        }
    }

    public override int GetCapacity() { return currentSize; }
    public override int GetCount() { return currentSize; }
    /// <summary>
    /// Both SetHint overloads discard their argument.
    /// </summary>
    public override void SetHint(int hint) { }
    public override bool IsFixedSize() { return false; }
    public override void SetHint(bool hint) { }
    public override void ApplyFixedSize() { }
    public override int GetSlot() { return base.GetSlot(); }
    public override int GetOffset() { return base.GetOffset(); }
    public override int GetFixedSize() { return base.GetFixedSize(); }
}
