/*
 * Keeps an ordered list of BarItem objects for a GroupedListControl owner, alongside a hashtable
 * that indexes items by name, and drives painting, mouse routing and height measurement for them.
 * The CollectionBase hooks reject any value that is not a BarItem, then on insert, set, remove and
 * clear they attach or detach the owner, copy its colors, keep the name index in step and raise
 * the itemChanged delegate with the item's height. SetOwner has to be called before items are
 * added or replaced, because the completion hooks use GetOwner() without a null check. Paint,
 * RouteMouse and MeasureExtent lay items out with the same row rule: a row takes the height of its
 * tallest item, and y moves down only when the next item is selectable or the list ends.
 */
using System;
using System.Collections;
using System.Text;
using System.Windows.Forms;
using System.Drawing;
using System.Collections.Generic;

[System.Reflection.DefaultMemberAttribute("Item")]
public sealed class BarItemCollection :
System.Collections.CollectionBase
{
    /// <summary>
    /// The owner stays null until SetOwner is called.
    /// </summary>
    internal BarItemCollection()
    {
        name =
        string.Empty;
        itemChanged =
         null;
    }
    public int Add(BarItem item)
    {
        int index =
        base.List.Add(item);
        return index;
    }
    public int IndexOf(BarItem item)
    {
        return base.List.IndexOf(item);
    }
    /// <summary>
    /// Moves the index entry from oldKey to newKey; if nothing was stored under oldKey, the item is
    /// still stored under newKey.
    /// </summary>
    internal void RekeyItem(BarItem item, string oldKey, string
    newKey)
    {
        BarItem existing =
        (BarItem)itemsByKey[oldKey];
        if (existing !=
         null)
            itemsByKey.Remove(oldKey);
        itemsByKey[newKey] =
        item;
    }
    public void Insert(int index, BarItem item)
    {
        base.List.Insert(index, item);
    }
    public void Remove(BarItem item)
    {
        base.List.Remove(item);
    }
    public bool Contains(BarItem item)
    {
        return base.List.Contains(item);
    }
    protected override void OnInsert(int index, object value)
    {
        if (!typeof(BarItem).IsInstanceOfType(value))
            throw new ArgumentException(ResourceStrings.GetString(410354164));
    }
    /// <summary>
    /// Items with an empty name are not indexed, and a duplicate name overwrites the earlier entry,
    /// so GetByKey returns the item inserted last. InnerList[index] here is the value just
    /// inserted.
    /// </summary>
    protected override void OnInsertComplete(int index, object value)
    {
        ((BarItem)value).SetOwner(GetOwner());
        ((BarItem)value).SetBackColor(GetOwner().BackColor);
        ((BarItem)value).SetForeColor(GetOwner().ForeColor);
        if (((BarItem)value).GetName() != string.Empty)
            itemsByKey[((BarItem)value).GetName()] = value;
        if (itemChanged !=
         null)
            itemChanged(value, BarItemAction.Added,
             ((BarItem)base.InnerList[index]).GetHeight());
        base.OnInsertComplete(index, value);
    }
    protected override void OnRemove(int index, object value)
    {
        if (!typeof(BarItem).IsInstanceOfType(value))
            throw new ArgumentException(ResourceStrings.GetString(410354164));
    }
    /// <summary>
    /// The handler still sees the item's height before the owner is cleared. Hashtable.Remove
    /// ignores a key that is not present.
    /// </summary>
    protected override void OnRemoveComplete(int index, object value)
    {
        itemsByKey.Remove(((BarItem)value).GetName());
        base.OnRemoveComplete(index, value);
        if (itemChanged !=
         null)
            itemChanged(value, BarItemAction.Removed,
            ((BarItem)value).GetHeight());
        ((BarItem)value).SetOwner(
         null);
    }
    protected override void OnSet(int index, object oldValue,
    object newValue)
    {
        if (!typeof(BarItem).IsInstanceOfType(newValue))
            throw new ArgumentException(ResourceStrings.GetString(410354164));
    }
    /// <summary>
    /// The old item is reported removed and detached before the new one is indexed, attached and
    /// reported added, so handlers never see both at once.
    /// </summary>
    protected override void OnSetComplete(int index, object oldValue,
    object newValue)
    {
        if (itemChanged !=
         null)
            itemChanged(oldValue, BarItemAction.Removed,
            ((BarItem)oldValue).GetHeight());
        ((BarItem)oldValue).SetOwner(
         null);
        if (((BarItem)oldValue).GetName() != string.Empty)
            itemsByKey.Remove(((BarItem)oldValue).GetName());
        if (((BarItem)newValue).GetName() != string.Empty)
            itemsByKey[((BarItem)newValue).GetName()] = newValue;
        base.OnSetComplete(index, oldValue,
        newValue);
        ((BarItem)newValue).SetOwner(GetOwner());
        ((BarItem)newValue).SetBackColor(GetOwner().BackColor);
        ((BarItem)newValue).SetForeColor(GetOwner().ForeColor);
        if (itemChanged !=
         null)
            itemChanged(newValue, BarItemAction.Added, ((BarItem)newValue).GetHeight());
    }
    /// <summary>
    /// SuspendUpdates here pairs with ResumeUpdates in OnClearComplete, so the per-item removal
    /// notifications are batched. Each removal is reported with height 0.
    /// </summary>
    protected override void OnClear()
    {
        if (GetOwner() !=
         null)
            GetOwner().SuspendUpdates();
        if (itemChanged !=
         null)
            foreach (BarItem item in List)
            {
                itemChanged(item, BarItemAction.Removed,
                 0);
                item.SetOwner(
                 null);
            }
        itemsByKey.Clear();
        base.OnClear();
    }
    protected override void OnClearComplete()
    {
        if (GetOwner() !=
         null)
            GetOwner().ResumeUpdates();
        base.OnClearComplete();
    }
    protected override void OnValidate(object value)
    {
        if (!typeof(BarItem).IsInstanceOfType(value))
            throw new ArgumentException(ResourceStrings.GetString(410354164));
    }
    /// <summary>
    /// The loop starting here skips forward through sections while pending items exist and the
    /// section's single item is inactive, wrapping to 0. For example, with 3 sections and section 1
    /// selected and inactive, it tries 2, then 0, and returns without painting if it comes back to
    /// 1.
    /// </summary>
    internal void Paint(Graphics graphics, int top, int left, int bottom)
    {
        int y = top;
        int visibleTop = 0;
        GroupedListControl owner =
        GetOwner();
        int section = owner.GetSelectedSectionIndex();
        while
        (owner.HasPendingItems() && !owner.GetSections().GetAt(section).GetSingle().IsActive())
        {
            section++;
            if (section >= owner.GetSectionCount())
                section = 0;
            if (section == owner.GetSelectedSectionIndex())
                return;
        }
        owner.SelectSection(section);
        IList items =
        owner.GetCurrentSection();
        // With pending items and scroll alignment 0, y, bottom and visibleTop all shift by the top
        // inset.
        if (GetOwner().HasPendingItems() && owner.GetScrollBarAlignment() == 0)
        {
            y += GetOwner().GetTopInset();
            bottom += GetOwner().GetTopInset();
            visibleTop = GetOwner().GetTopInset();
        }
        int rowHeight =
        0;
        // Row example: a selectable item of height 20 followed by a non-selectable one of 30 and
        // then a selectable item. Both are painted at the same y, rowHeight grows from 20 to 30,
        // and y advances by 30.
        for (int i =
         0;
        i < items.Count; i++)
        {
            BarItem
            item =
            (BarItem)items[i];
            if (item !=
             null)
            {
                if (y > bottom)
                    break;
                int height = item.GetHeight();
                if (i == 0 || item.IsSelectable())
                    rowHeight = height;
                // An item is painted only if its bottom edge reaches visibleTop, so rows scrolled
                // above the inset are skipped.
                if (y + height >= visibleTop)
                    item.Paint(graphics, y, left);
                if (height > rowHeight)
                    rowHeight = height;
                if (i == items.Count -
                 1 || ((BarItem)items[i + 1]).IsSelectable())
                    y += rowHeight;
            }
        }
        // After the rows, the current section's single item is painted at the final y.
        if (GetOwner().HasPendingItems())
            GetOwner().GetCurrentSection().GetSingle().Paint(graphics, y, left);
    }
    /// <summary>
    /// Uses the same row layout as Paint. TabStrip2 and inactive items are skipped without moving
    /// y.
    /// </summary>
    internal void RouteMouse(int top, MouseEventArgs e, int left, int bottom, bool pressed)
    {
        if (GetOwner() == null) return;
        int y = top;
        BarItemList items = GetOwner().GetCurrentSection();
        int rowHeight = 0;
        for (int i = 0; i < items.Count; i++)
        {
            BarItem item = items.GetItem(i);
            if (!(item is TabStrip2) && item.IsActive())
            {
                if (y > bottom)
                    return;
                int height = item.GetHeight();
                if (i == 0 || item.IsSelectable())
                    rowHeight = height;
                Point bounds = GetOwner().GetItemBounds(item);
                // Hits need e.Y strictly inside the content band below the label, and e.X strictly
                // between bounds.X and bounds.X + bounds.Y. bounds.Y is used as a width here.
                if (y + item.GetLabelHeight() < e.Y && y + item.GetContentHeight() + item.GetLabelHeight() > e.Y &&
                    bounds.X < e.X && bounds.X + bounds.Y > e.X)
                {
                    // A true result from HitTestArrow consumes the event. Otherwise the first hit
                    // item within bottom gets MouseDown or MouseUp and routing stops.
                    if (item.HitTestArrow(e.X, e.Y, bounds.X, bounds.Y,
                     pressed))
                        return;
                    if (e.Y <= bottom)
                    {
                        if (pressed)
                        {
                            item.MouseDown(y, left, e);
                            return;
                        }
                        item.MouseUp(y, left, e);
                        return;
                    }
                }
                if (height > rowHeight)
                    rowHeight = height;
                if (i == items.Count - 1 || items.GetItem(i + 1).IsSelectable())
                    y += rowHeight;
            }
        }
    }
    /// <summary>
    /// Sums the row heights of the items after the n-th TabStrip2, where n is the selected section,
    /// up to the next TabStrip2. With A, T, B, T, C, T, D and section 2, only C is counted.
    /// </summary>
    internal int MeasureExtent()
    {
        int total = 0;
        int section =
         GetOwner().GetSelectedSectionIndex();
        int rowHeight =
         0;
        for (int i =
         0;
        i < List.Count; i++)
        {
            BarItem
            item =
            (BarItem)List[i];
            if (!(item is TabStrip2) && section == 0)
            {
                int height =
                 item.GetHeight();
                if (i == 0 || item.IsSelectable())
                    rowHeight = height;
                if (height > rowHeight)
                    rowHeight = height;
                if (i == List.Count - 1 || ((BarItem)List[i + 1]).IsSelectable())
                    total += rowHeight;
            }
            else
                if (item is TabStrip2)
            {
                if (section == 0)
                    break;
                section--;
            }
        }
        return total;
    }
    public BarItem[] ToArray()
    {
        BarItem[] items =
         new BarItem[List.Count];
        List.CopyTo(items,
         0);
        return items;
    }
    /// <summary>
    /// List.Clear runs OnClear and OnClearComplete, so existing items are reported removed and the
    /// index is emptied before the new items are added.
    /// </summary>
    public void AddRange(BarItem[] items)
    {
        base.List.Clear();
        foreach (BarItem item in items)
            Add(item);
    }
    /// <summary>
    /// Returns null rather than throwing for an index out of range.
    /// </summary>
    public BarItem GetAt(int index)
    {
        if (index >= 0 && index < List.Count)
            return (BarItem)base.InnerList[index];
        return
         null;
    }
    /// <summary>
    /// An index out of range is ignored. An index in range goes through OnSet and OnSetComplete.
    /// </summary>
    public void SetAt(int index, BarItem item)
    {
        if (index >= 0 && index < List.Count)
            base.List[index] = item;
    }
    public BarItem GetByKey(string key)
    {
        // A missing key gives null.
        return itemsByKey[key] as BarItem;
    }
    /// <summary>
    /// Replaces the first item whose name equals key through the set hooks. If nothing matches,
    /// nothing is added.
    /// </summary>
    public void SetByKey(string key, BarItem item)
    {
        int index = 0;
        foreach (BarItem existing in List)
        {
            if (existing.GetName() == key)
            {
                base.List[index] = item;
                return;
            }
            index++;
        }
    }
    public string GetName()
    {
        return name;
    }
    public void SetName(string value)
    {
        name = value;
    }
    internal GroupedListControl GetOwner()
    {
        return owner;
    }
    internal void SetOwner(GroupedListControl value)
    {
        owner = value;
    }
    /// <summary>
    /// Synchronized locks on this instance, so concurrent Combine and Remove calls cannot lose a
    /// handler.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    internal void AddChangeHandler(BarItemEventHandler handler)
    {
        itemChanged = (BarItemEventHandler)System.Delegate.Combine(itemChanged, handler);
    }
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    internal void RemoveChangeHandler(BarItemEventHandler handler)
    {
        itemChanged = (BarItemEventHandler)System.Delegate.Remove(itemChanged, handler);
    }
    private string name;
    private GroupedListControl owner;
    private BarItemEventHandler itemChanged;
    /// <summary>
    /// Maps each non-empty item name to an item. It is maintained by the insert, set, remove and
    /// clear hooks and by RekeyItem.
    /// </summary>
    private System.Collections.Hashtable itemsByKey =
    new System.Collections.Hashtable();
}
