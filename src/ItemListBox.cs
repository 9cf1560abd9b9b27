/*
 * Keeps a typed list of ImageOptions items and draws them as a grid of image-and-label cells
 * inside a rectangle the host supplies. It scrolls vertically through a pixel offset, two scroll
 * buttons and a ScrollMomentum tracker for drags. Collection hooks validate each item, raise the
 * list's callbacks and subscribe the list to the item's changes, which discard the cached content
 * bitmap. Drawing either paints every item directly under a clip (DrawContent) or renders them
 * once into that bitmap and copies the visible slice (BlitContent). Both paths share layout
 * arithmetic with the mouse handlers, which hit-test the same grid to move the pressed, current
 * and selected index. The owning control is held statically and handed to the momentum tracker
 * when a list is constructed.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Imaging;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Windows.Forms;

/// <summary>
/// Derives from CollectionBase so every base list operation runs through the On* hooks below, and
/// each added, inserted, set or removed value is checked to be an ImageOptions.
/// </summary>
[DefaultMember("Item")]
internal sealed class ItemListBox : CollectionBase
{
    private string label;
    /// <summary>
    /// Set while the pointer is on a scroll button during a press or move; they pick the pressed
    /// look in DrawScrollButtons and decide whether a release scrolls by a row.
    /// </summary>
    private bool upButtonPressed;
    private bool downButtonPressed;
    /// <summary>
    /// Brushes cached by UpdateBrushes and kept until their colour no longer matches the colour
    /// fields below.
    /// </summary>
    private SolidBrush foreBrush;
    private SolidBrush backBrush;
    private SolidBrush highlightTextBrush;
    private SolidBrush highlightBrush;
    private SolidBrush disabledBrush;
    private ItemLayout2 layoutStyle;
    /// <summary>
    /// Shared by all instances: template points for the arrow triangle, copied and offset by
    /// DrawScrollButtons; the first point also corrects the arrow's centring.
    /// </summary>
    internal static Point[] ArrowPoints = new Point[3];
    /// <summary>
    /// Shared spacing in pixels used for cell insets, the grid's top margin and the row origin in
    /// the hit tests.
    /// </summary>
    internal static int Padding = 5;
    /// <summary>
    /// Shared scale factors: DpiScale multiplies text heights, insets and scroll buttons,
    /// ImageScale multiplies image sizes.
    /// </summary>
    internal static SizeF DpiScale = new SizeF(1f, 1f);
    internal static SizeF ImageScale = new SizeF(1f, 1f);
    /// <summary>
    /// Unscaled scroll button size; drawing and hit tests multiply it by DpiScale.
    /// </summary>
    private int scrollButtonWidth = 15;
    private int scrollButtonHeight = 15;
    private Font font = new Font("Tahoma", 8f, FontStyle.Regular);
    private Color foreColor = SystemColors.WindowText;
    private Color backColor = SystemColors.Window;
    private Color highlightTextColor = SystemColors.HighlightText;
    private Color highlightColor = SystemColors.Highlight;
    private Color disabledColor = SystemColors.GrayText;
    /// <summary>
    /// FixedWidth lays cells out at fixedItemWidth; any other mode makes each cell as wide as the
    /// rectangle, giving one column.
    /// </summary>
    private ItemSizeMode itemSizeMode = ItemSizeMode.FixedWidth;
    private ImageList imageList;
    /// <summary>
    /// Cell width in FixedWidth mode, clamped to the rectangle width where it is used. The layout
    /// code divides by the cell width, so this value and the rectangle width have to stay positive.
    /// </summary>
    private int fixedItemWidth = 80;
    /// <summary>
    /// selectedIndex is the committed selection, changed only through SetSelectedIndex.
    /// currentIndex is the highlighted cell that press and move update as the pointer goes.
    /// pressedIndex is the cell hit by the last press. -1 means none.
    /// </summary>
    private int selectedIndex = -1;
    private int currentIndex = -1;
    private int pressedIndex = -1;
    /// <summary>
    /// One-shot flag: when false, the next SetSelectedIndex, or a SetFixedItemWidth that changes
    /// the width, skips RaiseChanged and then sets the flag back to true.
    /// </summary>
    private bool raiseChangedOnSelect = true;
    /// <summary>
    /// Set by any change that affects appearance. RenderBuffer repaints the cache only while it is
    /// set, EnsureCurrentVisible scrolls only while it is set, and DrawItemGrid clears it.
    /// </summary>
    private bool needsRedraw;
    /// <summary>
    /// Striped overlay drawn over hidden items, rebuilt by UpdateHatchBitmap when the cell size or
    /// the background colour changes.
    /// </summary>
    private Bitmap hatchBitmap;
    private Graphics hatchGraphics;
    private Pen hatchPen;
    /// <summary>
    /// Static, so every list shares one host control; each momentum scroll step refreshes it.
    /// </summary>
    private static UserControl owner;
    private bool centerImages = true;
    /// <summary>
    /// Keys out pink, the fill colour of the hatch bitmap, so only its stripes show over a hidden
    /// item.
    /// </summary>
    private ImageAttributes disabledAttributes = new ImageAttributes();
    /// <summary>
    /// Fill colour of the cached bitmap. BlitContent keys it out so the host's own background shows
    /// between cells.
    /// </summary>
    internal Color TransparentColor = Color.Transparent;
    /// <summary>
    /// Cache covering the full content height at the width of contentBounds; null means it is
    /// rebuilt on the next render.
    /// </summary>
    private Bitmap contentBitmap;
    private ScrollMomentum scrollMomentum;
    /// <summary>
    /// Content height from CalculateContentHeight at the last render; a change drops the cache.
    /// </summary>
    private int contentHeight;
    /// <summary>
    /// Whether scroll buttons were needed at the last paint, reused by RenderBuffer when it skips
    /// painting.
    /// </summary>
    private bool needSlider;
    /// <summary>
    /// Pixels the content is moved up. SetScrollOffset keeps it between 0 and contentHeight minus
    /// the visible height, but the button handlers and EnsureCurrentVisible assign it directly.
    /// </summary>
    private int scrollOffset;
    /// <summary>
    /// Rectangle seen when the cache was created; scrolling limits and EnsureCurrentVisible measure
    /// against it.
    /// </summary>
    private Rectangle contentBounds;
    /// <summary>
    /// Multicast callbacks combined through the Add and Remove methods below. itemClick is static,
    /// so a click handler hears every list.
    /// </summary>
    private ItemInsertingHandler itemInserting;
    private ItemInsertedHandler itemInserted;
    private ItemRemovingHandler itemRemoving;
    private ItemRemovedHandler itemRemoved;
    private ItemSettingHandler itemSetting;
    private ItemSetHandler itemSet;
    private EventHandler changed;
    private IndexChangedHandler selectionChanged;
    private IndexChangedHandler hoverChanged;
    private static ItemClickHandler2 itemClick;

    public ItemListBox()
    {
        this.label = "Defualt Name";
        // The pink key makes the hatch bitmap's background transparent when it is drawn over
        // hidden items.
        this.disabledAttributes.SetColorKey(Color.Pink, Color.Pink);
        // Scrolling is wired up at once, using whatever owner is set at this moment.
        this.InitializeScrolling();
    }

    internal static UserControl GetOwner()
    {
        return owner;
    }

    /// <summary>
    /// Replaces the owner shared by every list and points ScrollMomentum's host at it; passing null
    /// detaches both.
    /// </summary>
    internal static void SetOwner(UserControl value)
    {
        owner = value;
        ScrollMomentum.SetHostControl(value);
    }

    /// <summary>
    /// On first call creates the momentum tracker and hooks the direction and step callbacks into
    /// it; a later call only re-binds the shared host to the current owner.
    /// </summary>
    private void InitializeScrolling()
    {
        if (this.scrollMomentum == null)
        {
            this.scrollMomentum = new ScrollMomentum(owner);
            this.scrollMomentum.AddDirectionHandler(new ScrollMomentum.ScrollDirectionHandler(this.OnScrollDirection));
            this.scrollMomentum.AddStepHandler(new ScrollMomentum.ScrollStepHandler(this.OnScrollStep));
        }
        else
        {
            ScrollMomentum.SetHostControl(owner);
        }
    }

    /// <summary>
    /// Removal with new delegate instances works because delegates compare equal when they share
    /// target and method. The host is cleared and the timer released before the tracker reference
    /// is dropped.
    /// </summary>
    private void ReleaseScrolling()
    {
        if (this.scrollMomentum != null)
        {
            this.scrollMomentum.RemoveDirectionHandler(new ScrollMomentum.ScrollDirectionHandler(this.OnScrollDirection));
            this.scrollMomentum.RemoveStepHandler(new ScrollMomentum.ScrollStepHandler(this.OnScrollStep));
            ScrollMomentum.SetHostControl(null);
            this.scrollMomentum.ReleaseTimer();
            this.scrollMomentum = null;
        }
    }

    private int GetScrollOffset()
    {
        return this.scrollOffset;
    }

    /// <summary>
    /// Clamps into the scrollable range. Example with contentHeight 300 and a visible height of
    /// 100: 250 becomes 200, -5 becomes 0, and when content is only 80 tall any value becomes 0.
    /// </summary>
    private void SetScrollOffset(int value)
    {
        if ((value < 0) || (this.contentHeight < this.contentBounds.Height))
        {
            this.scrollOffset = 0;
        }
        else if (value > (this.contentHeight - this.contentBounds.Height))
        {
            this.scrollOffset = this.contentHeight - this.contentBounds.Height;
        }
        else
        {
            this.scrollOffset = value;
        }
    }

    /// <summary>
    /// Used for the arrows' colour: a disabled brush is drawn when that end is reached.
    /// </summary>
    private bool CanScrollUp()
    {
        return (this.scrollOffset > 0);
    }

    /// <summary>
    /// Example: with contentHeight 316 and a visible height of 200, scrolling down stays possible
    /// while the offset is below 116.
    /// </summary>
    private bool CanScrollDown()
    {
        return (this.scrollOffset < (this.contentHeight - this.contentBounds.Height));
    }

    /// <summary>
    /// MethodImplOptions.Synchronized locks the instance for the whole call, so concurrent
    /// subscribe and unsubscribe calls do not lose a combined delegate. Every Add and Remove pair
    /// below follows the same pattern.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void AddInsertingHandler(ItemInsertingHandler value)
    {
        this.itemInserting = (ItemInsertingHandler)Delegate.Combine(this.itemInserting, value);
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void RemoveInsertingHandler(ItemInsertingHandler value)
    {
        this.itemInserting = (ItemInsertingHandler)Delegate.Remove(this.itemInserting, value);
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void AddInsertedHandler(ItemInsertedHandler value)
    {
        this.itemInserted = (ItemInsertedHandler)Delegate.Combine(this.itemInserted, value);
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void RemoveInsertedHandler(ItemInsertedHandler value)
    {
        this.itemInserted = (ItemInsertedHandler)Delegate.Remove(this.itemInserted, value);
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void AddRemovingHandler(ItemRemovingHandler value)
    {
        this.itemRemoving = (ItemRemovingHandler)Delegate.Combine(this.itemRemoving, value);
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void RemoveRemovingHandler(ItemRemovingHandler value)
    {
        this.itemRemoving = (ItemRemovingHandler)Delegate.Remove(this.itemRemoving, value);
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void AddRemovedHandler(ItemRemovedHandler value)
    {
        this.itemRemoved = (ItemRemovedHandler)Delegate.Combine(this.itemRemoved, value);
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void RemoveRemovedHandler(ItemRemovedHandler value)
    {
        this.itemRemoved = (ItemRemovedHandler)Delegate.Remove(this.itemRemoved, value);
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void AddSettingHandler(ItemSettingHandler value)
    {
        this.itemSetting = (ItemSettingHandler)Delegate.Combine(this.itemSetting, value);
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void RemoveSettingHandler(ItemSettingHandler value)
    {
        this.itemSetting = (ItemSettingHandler)Delegate.Remove(this.itemSetting, value);
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void AddSetHandler(ItemSetHandler value)
    {
        this.itemSet = (ItemSetHandler)Delegate.Combine(this.itemSet, value);
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void RemoveSetHandler(ItemSetHandler value)
    {
        this.itemSet = (ItemSetHandler)Delegate.Remove(this.itemSet, value);
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void AddChangedHandler(EventHandler value)
    {
        this.changed = (EventHandler)Delegate.Combine(this.changed, value);
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void RemoveChangedHandler(EventHandler value)
    {
        this.changed = (EventHandler)Delegate.Remove(this.changed, value);
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void AddSelectionChangedHandler(IndexChangedHandler value)
    {
        this.selectionChanged = (IndexChangedHandler)Delegate.Combine(this.selectionChanged, value);
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void RemoveSelectionChangedHandler(IndexChangedHandler value)
    {
        this.selectionChanged = (IndexChangedHandler)Delegate.Remove(this.selectionChanged, value);
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void AddHoverChangedHandler(IndexChangedHandler value)
    {
        this.hoverChanged = (IndexChangedHandler)Delegate.Combine(this.hoverChanged, value);
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void RemoveHoverChangedHandler(IndexChangedHandler value)
    {
        this.hoverChanged = (IndexChangedHandler)Delegate.Remove(this.hoverChanged, value);
    }

    /// <summary>
    /// On a static method Synchronized locks the type rather than an instance, matching the static
    /// itemClick field.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    internal static void AddItemClickHandler(ItemClickHandler2 value)
    {
        itemClick = (ItemClickHandler2)Delegate.Combine(itemClick, value);
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    internal static void RemoveItemClickHandler(ItemClickHandler2 value)
    {
        itemClick = (ItemClickHandler2)Delegate.Remove(itemClick, value);
    }

    /// <summary>
    /// Goes through CollectionBase, so OnValidate, OnInsert and OnInsertComplete all run; returns
    /// the index of the new item.
    /// </summary>
    public int AddItem(ImageOptions value)
    {
        return base.List.Add(value);
    }

    public int IndexOfItem(ImageOptions value)
    {
        return base.List.IndexOf(value);
    }

    public void InsertItem(int index, ImageOptions value)
    {
        base.List.Insert(index, value);
    }

    public void RemoveItem(ImageOptions value)
    {
        base.List.Remove(value);
    }

    public bool ContainsItem(ImageOptions value)
    {
        return base.List.Contains(value);
    }

    /// <summary>
    /// Runs before the item enters the list; an exception here or from an inserting handler
    /// propagates and the list is left unchanged.
    /// </summary>
    protected override void OnInsert(int index, object value)
    {
        if (!typeof(ImageOptions).IsInstanceOfType(value))
        {
            throw new ArgumentException("value must be of type Item.");
        }
        if (this.itemInserting != null)
        {
            this.itemInserting(this, new ItemInsertEventArgs(index, value));
        }
        base.OnInsert(index, value);
    }

    /// <summary>
    /// The inserted callback fires first, then the list subscribes to the item's changes and
    /// registers itself as the item's renderer.
    /// </summary>
    protected override void OnInsertComplete(int index, object value)
    {
        if (this.itemInserted != null)
        {
            this.itemInserted(this, new ItemInsertEventArgs(index, value));
        }
        ((ImageOptions)value).AddChangedHandler(new EventHandler(this.OnItemChanged));
        ((ImageOptions)value).SetRenderer(this);
        base.OnInsertComplete(index, value);
    }

    /// <summary>
    /// Runs before the item leaves the list; an exception from a removing handler stops the
    /// removal.
    /// </summary>
    protected override void OnRemove(int index, object value)
    {
        if (!typeof(ImageOptions).IsInstanceOfType(value))
        {
            throw new ArgumentException("value must be of type Item.");
        }
        if (this.itemRemoving != null)
        {
            this.itemRemoving(this, new ValueEventArgs(index, value));
        }
        base.OnRemove(index, value);
    }

    protected override void OnRemoveComplete(int index, object value)
    {
        if (this.itemRemoved != null)
        {
            this.itemRemoved(this, new ValueEventArgs(index, value));
        }
        ((ImageOptions)value).RemoveChangedHandler(new EventHandler(this.OnItemChanged));
        base.OnRemoveComplete(index, value);
    }

    /// <summary>
    /// Only the new value is type-checked here; a setting handler that throws stops the
    /// replacement.
    /// </summary>
    protected override void OnSet(int index, object oldValue, object newValue)
    {
        if (!typeof(ImageOptions).IsInstanceOfType(newValue))
        {
            throw new ArgumentException("value must be of type Item.");
        }
        if (this.itemSetting != null)
        {
            this.itemSetting(this, new ValuePairEventArgs(index, oldValue, newValue));
        }
        base.OnSet(index, oldValue, newValue);
    }

    /// <summary>
    /// On replacement the new item is subscribed and the old one is unsubscribed, as with insert
    /// and remove.
    /// </summary>
    protected override void OnSetComplete(int index, object oldValue, object newValue)
    {
        if (this.itemSet != null)
        {
            this.itemSet(this, new ValuePairEventArgs(index, oldValue, newValue));
        }
        ((ImageOptions)oldValue).RemoveChangedHandler(new EventHandler(this.OnItemChanged));
        ((ImageOptions)newValue).AddChangedHandler(new EventHandler(this.OnItemChanged));
        ((ImageOptions)newValue).SetRenderer(this);
        base.OnSetComplete(index, oldValue, newValue);
    }

    /// <summary>
    /// Clear runs through this hook rather than OnRemove, so neither the removing nor the removed
    /// callbacks fire for the dropped items.
    /// </summary>
    protected override void OnClear()
    {
        base.OnClear();
    }

    /// <summary>
    /// CollectionBase calls this before each insert, set and remove, so a value that is not an
    /// ImageOptions, null included, is rejected before the specific hooks run.
    /// </summary>
    protected override void OnValidate(object value)
    {
        if (!typeof(ImageOptions).IsInstanceOfType(value))
        {
            throw new ArgumentException("value must be of type Item.");
        }
    }

    /// <summary>
    /// Copies the references into a new array; the items themselves are shared with the list.
    /// </summary>
    public ImageOptions[] ToArray()
    {
        ImageOptions[] array = new ImageOptions[base.List.Count];
        base.List.CopyTo(array, 0);
        return array;
    }

    /// <summary>
    /// Replaces the whole contents: the list is cleared, then each element is added in order so
    /// every one passes through the insert hooks. A null element fails validation and throws
    /// partway, leaving the elements before it added.
    /// </summary>
    public void AddItems(ImageOptions[] coll)
    {
        base.List.Clear();
        foreach (ImageOptions item in coll)
        {
            this.AddItem(item);
        }
    }

    /// <summary>
    /// Explicit range check, so a bad index throws ArgumentOutOfRangeException before the base list
    /// is touched.
    /// </summary>
    public ImageOptions GetItemAt(int index)
    {
        if ((index < 0) || (index >= base.List.Count))
        {
            throw new ArgumentOutOfRangeException();
        }
        return (ImageOptions)base.List[index];
    }

    public void SetItemAt(int index, ImageOptions value)
    {
        if ((index < 0) || (index >= base.List.Count))
        {
            throw new ArgumentOutOfRangeException();
        }
        base.List[index] = value;
    }

    /// <summary>
    /// Returns the first item whose GetName equals Name by ordinal string comparison, and throws
    /// ArgumentOutOfRangeException instead of returning null when none matches.
    /// </summary>
    public ImageOptions FindItem(string Name)
    {
        foreach (ImageOptions item in base.List)
        {
            if (item.GetName() == Name)
            {
                return item;
            }
        }
        throw new ArgumentOutOfRangeException();
    }

    /// <summary>
    /// Replaces only the first match. Setting an element goes through OnSet and OnSetComplete, and
    /// the immediate return keeps the foreach from advancing an enumerator that the change has
    /// invalidated.
    /// </summary>
    public void ReplaceItem(string Name, ImageOptions value)
    {
        int i = 0;
        foreach (ImageOptions item in base.List)
        {
            if (item.GetName() == Name)
            {
                base.List[i] = value;
                return;
            }
            i++;
        }
        throw new ArgumentOutOfRangeException();
    }

    internal int GetScrollButtonWidth()
    {
        return this.scrollButtonWidth;
    }

    /// <summary>
    /// A changed button size raises Changed, which marks the cache for repainting.
    /// </summary>
    internal void SetScrollButtonWidth(int value)
    {
        if (value != this.scrollButtonWidth)
        {
            this.scrollButtonWidth = value;
            this.RaiseChanged();
        }
    }

    internal int GetScrollButtonHeight()
    {
        return this.scrollButtonHeight;
    }

    internal void SetScrollButtonHeight(int value)
    {
        if (value != this.scrollButtonHeight)
        {
            this.scrollButtonHeight = value;
            this.RaiseChanged();
        }
    }

    public Font GetFont()
    {
        return this.font;
    }

    /// <summary>
    /// Compared by reference. The replaced font is not disposed here, while the current one is
    /// disposed by ReleaseResources.
    /// </summary>
    public void SetFont(Font value)
    {
        if (value != this.font)
        {
            this.font = value;
            this.RaiseChanged();
        }
    }

    public Color GetForeColor()
    {
        return this.foreColor;
    }

    /// <summary>
    /// An empty colour stands for the system window text colour; any other change is stored and
    /// raises Changed. The other colour setters below follow the same pattern with their own system
    /// defaults.
    /// </summary>
    public void SetForeColor(Color value)
    {
        if (value != this.foreColor)
        {
            if (value.IsEmpty)
            {
                value = SystemColors.WindowText;
            }
            this.foreColor = value;
            this.RaiseChanged();
        }
    }

    public Color GetBackColor()
    {
        return this.backColor;
    }

    public void SetBackColor(Color value)
    {
        if (value != this.backColor)
        {
            if (value.IsEmpty)
            {
                value = SystemColors.Window;
            }
            this.backColor = value;
            this.RaiseChanged();
        }
    }

    public Color GetHighlightTextColor()
    {
        return this.highlightTextColor;
    }

    public void SetHighlightTextColor(Color value)
    {
        if (value != this.highlightTextColor)
        {
            if (value.IsEmpty)
            {
                value = SystemColors.HighlightText;
            }
            this.highlightTextColor = value;
            this.RaiseChanged();
        }
    }

    public Color GetHighlightColor()
    {
        return this.highlightColor;
    }

    public void SetHighlightColor(Color value)
    {
        if (value != this.highlightColor)
        {
            if (value.IsEmpty)
            {
                value = SystemColors.Highlight;
            }
            this.highlightColor = value;
            this.RaiseChanged();
        }
    }

    public Color GetDisabledColor()
    {
        return this.disabledColor;
    }

    public void SetDisabledColor(Color value)
    {
        if (value != this.disabledColor)
        {
            if (value.IsEmpty)
            {
                value = SystemColors.GrayText;
            }
            this.disabledColor = value;
            this.RaiseChanged();
        }
    }

    public ItemSizeMode GetItemSizeMode()
    {
        return this.itemSizeMode;
    }

    public void SetItemSizeMode(ItemSizeMode value)
    {
        if (value != this.itemSizeMode)
        {
            this.itemSizeMode = value;
            this.RaiseChanged();
        }
    }

    public ItemLayout2 GetLayoutStyle()
    {
        return this.layoutStyle;
    }

    public void SetLayoutStyle(ItemLayout2 value)
    {
        if (value != this.layoutStyle)
        {
            this.layoutStyle = value;
            this.RaiseChanged();
        }
    }

    public ImageList GetImageList()
    {
        return this.imageList;
    }

    /// <summary>
    /// Raises Changed on every call, even for the same list. ReleaseResources disposes whatever
    /// list is held at that time.
    /// </summary>
    public void SetImageList(ImageList value)
    {
        this.imageList = value;
        this.RaiseChanged();
    }

    /// <summary>
    /// Falls back to the committed selection while no cell is being highlighted.
    /// </summary>
    public int GetCurrentIndex()
    {
        if (this.currentIndex < 0)
        {
            return this.selectedIndex;
        }
        return this.currentIndex;
    }

    /// <summary>
    /// Commits Value as the selection; currentIndex follows it even when nothing changed, so a
    /// highlight moved by dragging snaps back to the selection.
    /// </summary>
    public void SetSelectedIndex(int Value)
    {
        this.currentIndex = Value;
        this.pressedIndex = -1;
        if (this.selectedIndex != Value)
        {
            this.selectedIndex = Value;
            // needsRedraw is set before EnsureCurrentVisible because that method scrolls only
            // while it is true.
            this.needsRedraw = true;
            this.EnsureCurrentVisible();
            if (this.raiseChangedOnSelect)
            {
                this.RaiseChanged();
            }
            if (this.selectionChanged != null)
            {
                // The previous index is always reported as -1.
                this.selectionChanged(this, new SelectionEventArgs(-1, this.selectedIndex));
            }
        }
        // Reset on every call, changed or not, so a suppression never outlives one call.
        this.raiseChangedOnSelect = true;
    }

    public int GetFixedItemWidth()
    {
        return this.fixedItemWidth;
    }

    /// <summary>
    /// Shares the one-shot raiseChangedOnSelect flag with SetSelectedIndex; here the flag is
    /// consumed only when the width really changes.
    /// </summary>
    public void SetFixedItemWidth(int value)
    {
        if (this.fixedItemWidth != value)
        {
            this.fixedItemWidth = value;
            if (this.raiseChangedOnSelect)
            {
                this.RaiseChanged();
            }
            this.raiseChangedOnSelect = true;
        }
    }

    public bool GetCenterImages()
    {
        return this.centerImages;
    }

    /// <summary>
    /// Raises no Changed, so a cached bitmap keeps the old image placement until something else
    /// marks it for repainting.
    /// </summary>
    public void SetCenterImages(bool value)
    {
        this.centerImages = value;
    }

    public string GetLabel()
    {
        return this.label;
    }

    public void SetLabel(string value)
    {
        this.label = value;
    }

    /// <summary>
    /// Only a size change counts: a moved rectangle of the same size keeps the cache and the scroll
    /// position. With no cache there is nothing to compare, and the next render records the new
    /// bounds.
    /// </summary>
    private void CheckBoundsChanged(Rectangle value)
    {
        if (this.contentBitmap != null)
        {
            if ((value.Width == this.contentBounds.Width) && (value.Height == this.contentBounds.Height))
            {
                return;
            }
            this.ResetContent();
        }
    }

    internal void DisposeContentBitmap()
    {
        if (this.contentBitmap != null)
        {
            this.contentBitmap.Dispose();
            this.contentBitmap = null;
        }
    }

    /// <summary>
    /// Dropping the cache this way also returns scrolling to the top.
    /// </summary>
    private void ResetContent()
    {
        this.DisposeContentBitmap();
        this.scrollOffset = 0;
    }

    /// <summary>
    /// Sizes the content for rect, then paints every item straight onto g, clipped to rect.
    /// </summary>
    private void DrawClipped(Graphics g, Rectangle rect, Pen aroundlinepen, out bool NeedSlider)
    {
        // Example: 10 items in three 80-pixel columns of a 240-wide rectangle, with 16-pixel text
        // and 32-pixel images in ImageTop, give 4 rows of 79, so 316. A height different from the
        // stored one drops the cache and the scroll position.
        int height = this.CalculateContentHeight(rect);
        if (this.contentHeight != height)
        {
            this.ResetContent();
        }
        this.contentHeight = height;
        if (this.contentBitmap == null)
        {
            // Creating the bitmap is also what records contentBounds, which SetScrollOffset,
            // CanScrollDown and EnsureCurrentVisible measure against.
            this.contentBounds = rect;
            this.contentBitmap = new Bitmap(rect.Width, this.contentHeight);
            this.needsRedraw = true;
        }
        Graphics.FromImage(this.contentBitmap).Dispose();
        Rectangle rectangle = rect;
        Region region = new Region(rect);
        g.Clip = region;
        // Painting starts scrollOffset pixels above the rectangle, and the clip hides rows that
        // fall outside it.
        rectangle.Location = new Point(rect.X, rect.Y - this.scrollOffset);
        this.DrawItems(g, rectangle, aroundlinepen, out NeedSlider);
        g.ResetClip();
        region.Dispose();
        region = null;
        this.needSlider = NeedSlider;
    }

    private void DrawItems(Graphics g, Rectangle rect, Pen aroundlinepen, out bool NeedSlider)
    {
        this.DrawItemGrid(g, rect, aroundlinepen, out NeedSlider);
    }

    /// <summary>
    /// Direct path: repaints every item on each call and draws the scroll buttons on top when the
    /// content needs them.
    /// </summary>
    internal void DrawContent(Graphics g, Rectangle rect, Pen aroundlinepen)
    {
        this.CheckBoundsChanged(rect);
        bool NeedSlider = false;
        this.DrawClipped(g, rect, aroundlinepen, out NeedSlider);
        if (NeedSlider)
        {
            this.DrawScrollButtons(g, rect, aroundlinepen);
        }
    }

    /// <summary>
    /// Cached path: items are painted into contentBitmap only while needsRedraw is set, then the
    /// slice starting at scrollOffset and as tall as rect is copied onto g.
    /// </summary>
    internal void BlitContent(Graphics g, Rectangle rect, Pen aroundlinepen)
    {
        Rectangle rectangle = rect;
        this.CheckBoundsChanged(rect);
        bool NeedSlider;
        this.RenderBuffer(g, rect, aroundlinepen, out NeedSlider);
        ImageAttributes imageAttr = new ImageAttributes();
        this.GetCornerColor(this.contentBitmap);
        // Pixels in TransparentColor, the colour the bitmap was cleared with, are skipped so the
        // host's background shows between cells.
        imageAttr.SetColorKey(this.TransparentColor, this.TransparentColor);
        g.DrawImage(this.contentBitmap, rectangle, 0, this.scrollOffset, rect.Width, rect.Height, GraphicsUnit.Pixel, imageAttr);
        if (NeedSlider)
        {
            this.DrawScrollButtons(g, rect, aroundlinepen);
        }
    }

    /// <summary>
    /// Same sizing as DrawClipped, but items are painted at (0,0) in the bitmap's own coordinates
    /// over the whole content height. When nothing changed it returns the slider need remembered
    /// from the last paint.
    /// </summary>
    private void RenderBuffer(Graphics g, Rectangle rect, Pen aroundlinepen, out bool NeedSlider)
    {
        int height = this.CalculateContentHeight(rect);
        if (this.contentHeight != height)
        {
            this.ResetContent();
        }
        this.contentHeight = height;
        if (this.contentBitmap == null)
        {
            this.contentBounds = rect;
            this.contentBitmap = new Bitmap(rect.Width, this.contentHeight);
            this.needsRedraw = true;
        }
        if (this.needsRedraw)
        {
            Graphics gBuffer = Graphics.FromImage(this.contentBitmap);
            gBuffer.Clear(this.TransparentColor);
            Rectangle rectangle = rect;
            rectangle.Location = new Point(0, 0);
            this.DrawItems(gBuffer, rectangle, aroundlinepen, out NeedSlider);
            gBuffer.Dispose();
            this.needSlider = NeedSlider;
        }
        else
        {
            NeedSlider = this.needSlider;
        }
    }

    private Color GetCornerColor(Bitmap value)
    {
        return value.GetPixel(0, 0);
    }

    /// <summary>
    /// Total pixel height of the grid for rect. An empty list yields exactly the rectangle height,
    /// so nothing scrolls. Rows here use 15 scaled pixels of spacing, where DrawItemGrid and the
    /// hit tests use 4.
    /// </summary>
    private int CalculateContentHeight(Rectangle rect)
    {
        if (base.List.Count == 0)
        {
            return rect.Height;
        }
        int width = (this.itemSizeMode == ItemSizeMode.FixedWidth) ? this.fixedItemWidth : rect.Width;
        if (width > rect.Width)
        {
            width = rect.Width;
        }
        // Text height is twice the font size in points, scaled: an 8-point font at DpiScale 1
        // gives 16. ImageTop reserves two text heights under the image.
        int textHeight = (int)((this.GetFont().Size * 2f) * DpiScale.Height);
        float imageHeight = (this.GetImageList() == null) ? 0f : (this.GetImageList().ImageSize.Height * ImageScale.Height);
        int itemHeight = (int)((imageHeight + ((this.layoutStyle == ItemLayout2.ImageTop) ? (textHeight * 2) : 0)) + (15f * DpiScale.Height));
        // Side-by-side layouts need only the taller of image plus spacing and one text height.
        if ((this.layoutStyle == ItemLayout2.ImageLeft) || (this.layoutStyle == ItemLayout2.ImageRight))
        {
            if (itemHeight < textHeight)
            {
                itemHeight = textHeight;
            }
        }
        // For a non-empty list this is the ceiling of Count over the column count: 10 items in 3
        // columns give 9 / 3 + 1 = 4 rows.
        int rows = ((base.List.Count - 1) / (rect.Width / width)) + 1;
        return rows * itemHeight;
    }

    /// <summary>
    /// Scrolls by whole rows so that currentIndex lies inside the fully visible rows, using the row
    /// height of DrawItemGrid.
    /// </summary>
    private void EnsureCurrentVisible()
    {
        // contentBounds stays empty until a render has created the cache, so before the first
        // paint nothing is scrolled.
        if ((this.contentBounds.Width != 0) && (this.contentBounds.Height != 0))
        {
            int width = (this.itemSizeMode == ItemSizeMode.FixedWidth) ? this.fixedItemWidth : this.contentBounds.Width;
            if (width > this.contentBounds.Width)
            {
                width = this.contentBounds.Width;
            }
            int textHeight = (int)((this.GetFont().Size * 2f) * DpiScale.Height);
            float imageHeight = (this.GetImageList() == null) ? 0f : (this.GetImageList().ImageSize.Height * ImageScale.Height);
            int itemHeight = (int)((imageHeight + ((this.layoutStyle == ItemLayout2.ImageTop) ? (textHeight * 2) : 0)) + (4f * DpiScale.Height));
            if ((this.layoutStyle == ItemLayout2.ImageLeft) || (this.layoutStyle == ItemLayout2.ImageRight))
            {
                if (itemHeight < textHeight)
                {
                    itemHeight = textHeight;
                }
            }
            // Example with 68-pixel rows and a 200-pixel view: 2 rows are visible. At offset 100,
            // row 1 is partly cut off, so the first full row is 2 and only 1 row counts as fully
            // shown.
            int visibleRows = this.contentBounds.Height / itemHeight;
            int fullRows = visibleRows;
            if (this.needsRedraw && (this.currentIndex >= 0))
            {
                int columns = this.contentBounds.Width / width;
                int firstRow = this.scrollOffset / itemHeight;
                if ((this.scrollOffset % itemHeight) > 0)
                {
                    firstRow++;
                    fullRows = visibleRows - 1;
                }
                // Continuing the example with 3 columns: index 9 is in row 3, past the last full
                // row 2, so firstRow becomes 3 - 2 + 1 = 2 and the offset 136. Index 2 is in row
                // 0, before row 2, so the offset becomes 0.
                int currentRow = this.currentIndex / columns;
                if (currentRow < firstRow)
                {
                    firstRow = currentRow;
                    this.scrollOffset = firstRow * itemHeight;
                }
                else if (currentRow > ((firstRow + fullRows) - 1))
                {
                    firstRow = (currentRow - visibleRows) + 1;
                    this.scrollOffset = firstRow * itemHeight;
                }
            }
        }
    }

    /// <summary>
    /// Paints each item row by row from the top-left of rect, highlighting currentIndex and
    /// covering hidden items with the hatch overlay, and reports whether scroll buttons are needed.
    /// </summary>
    internal void DrawItemGrid(Graphics g, Rectangle rect, Pen aroundLinePen, out bool NeedSlider)
    {
        // Brushes are brought up to date first, since colour setters only store the colour.
        this.UpdateBrushes();
        int x = rect.X;
        int y = rect.Y + Padding;
        int width = (this.itemSizeMode == ItemSizeMode.FixedWidth) ? this.fixedItemWidth : rect.Width;
        if (width > rect.Width)
        {
            width = rect.Width;
        }
        int textHeight = (int)((this.GetFont().Size * 2f) * DpiScale.Height);
        float imageHeightF = (this.GetImageList() == null) ? 0f : (this.GetImageList().ImageSize.Height * ImageScale.Height);
        int height = (int)((imageHeightF + ((this.layoutStyle == ItemLayout2.ImageTop) ? (textHeight * 2) : 0)) + (4f * DpiScale.Height));
        if ((this.layoutStyle == ItemLayout2.ImageLeft) || (this.layoutStyle == ItemLayout2.ImageRight))
        {
            if (height < textHeight)
            {
                height = textHeight;
            }
        }
        // Same ceiling count written as (Count + columns - 1) / columns: 10 items in 3 columns
        // give 12 / 3 = 4, and an empty list gives 0.
        int rows = ((base.List.Count + (rect.Width / width)) - 1) / (rect.Width / width);
        // Both render paths pass through here, so this is where a pending repaint is marked done.
        this.needsRedraw = false;
        // The overlay is sized to one cell so it can be copied over a hidden item without scaling.
        this.UpdateHatchBitmap(width, height);
        foreach (ImageOptions item in (IEnumerable)base.List)
        {
            Rectangle rectangle;
            // The highlight is inset by Padding on both sides and drawn before the image and label
            // so they stay on top of it.
            if (this.IndexOfItem(item) == this.currentIndex)
            {
                rectangle = new Rectangle(x + Padding, y, width - (2 * Padding), height);
                g.FillRectangle(this.highlightBrush, rectangle);
            }
            // Image size scaled by ImageScale; with no image list both are 0 and the layouts leave
            // room for text only.
            int imageWidth = (this.GetImageList() == null) ? 0 : ((int)(this.GetImageList().ImageSize.Width * ImageScale.Width));
            int imageHeight = (this.GetImageList() == null) ? 0 : ((int)(this.GetImageList().ImageSize.Height * ImageScale.Height));
            switch (this.layoutStyle)
            {
                // The image box spans the cell width below the top inset, and the label is centred
                // in the space left beneath it, inset by 2 scaled pixels on each side.
                case ItemLayout2.ImageTop:
                {
                    Rectangle ptaintrect = new Rectangle(x + Padding, y + Padding, width - (2 * Padding), imageHeight);
                    // Items whose GetIndex falls outside the image list draw their label only.
                    if ((this.GetImageList() != null) && ((item.GetIndex() >= 0) && (item.GetIndex() < this.GetImageList().Images.Count)))
                    {
                        this.DrawItemImage(g, this.GetImageList().Images[item.GetIndex()], ptaintrect, item.imageAttributes, item.GetIsActive());
                    }
                    rectangle = new Rectangle((int)((x + (2f * DpiScale.Width)) + Padding), (y + ptaintrect.Height) + Padding, (int)((width - (4f * DpiScale.Width)) - (2 * Padding)), (int)((height - ptaintrect.Height) - (5f * DpiScale.Height)));
                    this.DrawAlignedText(g, item.GetLabel(), ContentAlignment.MiddleCenter, (this.IndexOfItem(item) == this.currentIndex) ? this.highlightTextBrush : this.foreBrush, rectangle);
                    break;
                }
                // The image is centred vertically 2 * Padding from the cell's left edge, and the
                // label starts just to its right.
                case ItemLayout2.ImageLeft:
                {
                    Rectangle imageRect = new Rectangle(x + (2 * Padding), y + ((height - imageHeight) / 2), imageWidth, imageHeight);
                    if ((this.GetImageList() != null) && ((item.GetIndex() >= 0) && (item.GetIndex() < this.GetImageList().Images.Count)))
                    {
                        this.DrawItemImage(g, this.GetImageList().Images[item.GetIndex()], imageRect, item.imageAttributes, item.GetIsActive());
                    }
                    rectangle = new Rectangle((int)(((x + (2f * DpiScale.Width)) + (2 * Padding)) + imageRect.Width), y, (int)(((width - (4f * DpiScale.Width)) - (4 * Padding)) - imageRect.Width), height);
                    this.DrawAlignedText(g, item.GetLabel(), ContentAlignment.MiddleLeft, (this.IndexOfItem(item) == this.currentIndex) ? this.highlightTextBrush : this.foreBrush, rectangle);
                    break;
                }
                // ImageRight and any other style: the image sits at the right edge and the label
                // is measured so it ends just left of it. Example with x 0, width 80, Padding 5,
                // DpiScale 1, a 16-pixel image and a 30-pixel label: the image starts at 80 - 10 -
                // 16 = 54 and the text at 80 - 30 - 2 - 10 - 16 = 22.
                default:
                {
                    int right = x + width;
                    Rectangle imageRect = new Rectangle((right - (2 * Padding)) - imageWidth, y + ((height - imageHeight) / 2), imageWidth, imageHeight);
                    if ((this.GetImageList() != null) && ((item.GetIndex() >= 0) && (item.GetIndex() < this.GetImageList().Images.Count)))
                    {
                        this.DrawItemImage(g, this.GetImageList().Images[item.GetIndex()], imageRect, item.imageAttributes, item.GetIsActive());
                    }
                    SizeF measured = g.MeasureString(item.GetLabel(), this.GetFont());
                    Size size = measured.ToSize();
                    int textWidth = size.Width;
                    int textX = (int)((((right - textWidth) - (2f * DpiScale.Width)) - (2 * Padding)) - imageRect.Width);
                    // A label wider than the space left would start left of the cell, so it is
                    // pulled back to x + 2 * Padding.
                    if (textX < (x + (2 * Padding)))
                    {
                        textX = x + (2 * Padding);
                    }
                    rectangle = new Rectangle(textX, y, (int)(((width - (4f * DpiScale.Width)) - (4 * Padding)) - imageRect.Width), height);
                    this.DrawAlignedText(g, item.GetLabel(), ContentAlignment.MiddleLeft, (this.IndexOfItem(item) == this.currentIndex) ? this.highlightTextBrush : this.foreBrush, rectangle);
                    break;
                }
            }
            // Hidden items keep their cell and are covered with the hatch overlay; the hit tests
            // treat them as a miss.
            if (!item.GetIsVisible())
            {
                g.DrawImage(this.hatchBitmap, new Rectangle(x, y, width, height), 0, 0, width, height, GraphicsUnit.Pixel, this.disabledAttributes);
            }
            // Advances one cell, and when the next cell would cross the rectangle's width, wraps
            // to the start of the next row.
            x += width;
            if ((x + width) > rect.Width)
            {
                x = rect.X;
                y += height;
            }
        }
        // Buttons are requested while the rows overflow the rectangle, and also while scrollOffset
        // is above zero even if the content now fits.
        if (((rows * height) > rect.Height) || (this.scrollOffset > 0))
        {
            NeedSlider = true;
        }
        else
        {
            NeedSlider = false;
        }
    }

    /// <summary>
    /// Draws the up button at the top and the down button at the bottom of rect's right edge, each
    /// scrollButtonWidth by scrollButtonHeight scaled. The fill swaps foreground and background
    /// while pressed, and an arrow turns to the disabled brush at its end of the range. The rect
    /// passed in is returned unchanged.
    /// </summary>
    private Rectangle DrawScrollButtons(Graphics g, Rectangle rect, Pen aroundLinePen)
    {
        Point[] destPoints = new Point[3];
        // The shared template is copied so its points are never offset in place.
        ArrowPoints.CopyTo(destPoints, 0);
        Rectangle rectangle = new Rectangle((int)((rect.X + rect.Width) - (this.scrollButtonWidth * DpiScale.Width)), rect.Y - 1, (int)(this.scrollButtonWidth * DpiScale.Width), (int)(this.scrollButtonHeight * DpiScale.Height));
        int arrowWidth = 10;
        int arrowHeight = 5;
        // Centres a 10 by 5 arrow in the button, corrected by the template's first point. Example:
        // a 15-pixel button and a template whose first point is (1,1) give (15 - 10) / 2 - 0 = 2.
        int offsetX = ((rectangle.Width - arrowWidth) / 2) - (ArrowPoints[0].X - 1);
        int offsetY = ((rectangle.Height - arrowHeight) / 2) - (ArrowPoints[0].Y - 1);
        // Relative to the template, the first two points move one scaled pixel apart, and the
        // third rises 11 scaled pixels above them.
        destPoints[0].Offset((int)((rectangle.X - (1f * DpiScale.Width)) + offsetX), (int)((rectangle.Y + (4f * DpiScale.Height)) + offsetY));
        destPoints[1].Offset((int)((rectangle.X + (1f * DpiScale.Width)) + offsetX), (int)((rectangle.Y + (4f * DpiScale.Height)) + offsetY));
        destPoints[2].Offset(rectangle.X + offsetX, (int)((rectangle.Y - (7f * DpiScale.Height)) + offsetY));
        g.FillRectangle(this.upButtonPressed ? ((Brush)this.foreBrush) : ((Brush)this.backBrush), rectangle);
        g.DrawRectangle(aroundLinePen, rectangle);
        if (this.CanScrollUp())
        {
            g.FillPolygon(this.upButtonPressed ? ((Brush)this.backBrush) : ((Brush)this.foreBrush), destPoints);
        }
        else
        {
            g.FillPolygon(this.disabledBrush, destPoints);
        }
        Point[] downPoints = new Point[3];
        ArrowPoints.CopyTo(downPoints, 0);
        // Down button: same column at rect's bottom edge; all three points take one common offset,
        // so the down arrow keeps the template's own shape.
        rectangle.Y = (int)((rect.Y + rect.Height) - (this.scrollButtonHeight * DpiScale.Height));
        downPoints[0].Offset(rectangle.X + offsetX, rectangle.Y + offsetY);
        downPoints[1].Offset(rectangle.X + offsetX, rectangle.Y + offsetY);
        downPoints[2].Offset(rectangle.X + offsetX, rectangle.Y + offsetY);
        g.FillRectangle(this.downButtonPressed ? ((Brush)this.foreBrush) : ((Brush)this.backBrush), rectangle);
        g.DrawRectangle(aroundLinePen, rectangle);
        if (this.CanScrollDown())
        {
            g.FillPolygon(this.downButtonPressed ? ((Brush)this.backBrush) : ((Brush)this.foreBrush), downPoints);
        }
        else
        {
            g.FillPolygon(this.disabledBrush, downPoints);
        }
        return rect;
    }

    /// <summary>
    /// Draws image into rectangle, either cropped around its centre or at its own size centred in
    /// the box.
    /// </summary>
    internal void DrawItemImage(Graphics g, Image image, Rectangle rectangle, ImageAttributes imageAttr, bool IsTransparent)
    {
        // When the flag is set, the colour of the image's top-left pixel becomes the colour key.
        // This changes the ImageAttributes passed in, which belong to the item, so the key stays
        // on them for later draws.
        if (IsTransparent)
        {
            Bitmap bitmap = new Bitmap(image);
            Color color = bitmap.GetPixel(0, 0);
            imageAttr.SetColorKey(color, color);
            bitmap.Dispose();
            bitmap = null;
        }
        if (this.centerImages)
        {
            // Cuts a window the size of the box from the centre of the scaled image. Example at
            // ImageScale 1: a 32-pixel image in a 70-pixel box gives source X (32 - 70) / 2 = -19,
            // so the 32 image pixels land in the middle of the box.
            Rectangle sourceRect = new Rectangle((int)(((image.Width * ImageScale.Width) - rectangle.Width) / 2f), (int)(((image.Height * ImageScale.Height) - rectangle.Height) / 2f), rectangle.Width, rectangle.Height);
            g.DrawImage(image, rectangle, (int)(((float)sourceRect.X) / ImageScale.Width), (int)(((float)sourceRect.Y) / ImageScale.Height), (int)(((float)sourceRect.Width) / ImageScale.Width), (int)(((float)sourceRect.Height) / ImageScale.Height), GraphicsUnit.Pixel, imageAttr);
        }
        else
        {
            Rectangle srcRect = new Rectangle(0, 0, image.Width, image.Height);
            // Without centring the image keeps its own pixel size and is centred in the box,
            // overflowing it when larger.
            int x = rectangle.X + ((rectangle.Width - image.Width) / 2);
            int y = rectangle.Y + ((rectangle.Height - image.Height) / 2);
            Rectangle destRect = new Rectangle(x, y, image.Width, image.Height);
            g.DrawImage(image, destRect, srcRect.X, srcRect.Y, srcRect.Width, srcRect.Height, GraphicsUnit.Pixel, imageAttr);
        }
        // The image passed in is disposed after drawing, so callers pass an instance they do not
        // use again.
        image.Dispose();
        image = null;
    }

    /// <summary>
    /// Rebuilds the cell-sized overlay when the cell size changes, when no Graphics is held for it,
    /// or when the background colour differs from the stripe pen.
    /// </summary>
    private void UpdateHatchBitmap(int itemWidth, int itemHeight)
    {
        bool redraw = false;
        if ((this.hatchBitmap == null) || ((this.hatchBitmap.Width != itemWidth) || (this.hatchBitmap.Height != itemHeight)))
        {
            if (this.hatchBitmap != null)
            {
                this.hatchBitmap.Dispose();
                this.hatchBitmap = null;
            }
            this.hatchBitmap = new Bitmap(itemWidth, itemHeight);
            this.hatchGraphics = Graphics.FromImage(this.hatchBitmap);
            redraw = true;
        }
        if (this.hatchGraphics == null)
        {
            this.hatchGraphics = Graphics.FromImage(this.hatchBitmap);
            redraw = true;
        }
        if ((this.hatchPen == null) || (this.hatchPen.Color != this.backColor))
        {
            if (this.hatchPen != null)
            {
                this.hatchPen.Dispose();
                this.hatchPen = null;
            }
            this.hatchPen = new Pen(this.backColor);
            redraw = true;
        }
        if (redraw)
        {
            // Pink fill, keyed out by disabledAttributes, with background-coloured diagonal
            // stripes every 2 pixels. Each line runs from the top or right edge to the left or
            // bottom edge: in an 80 by 68 cell, i = 10 draws (10,0) to (0,10) and i = 100 draws
            // (80,20) to (32,68).
            this.hatchGraphics.Clear(Color.Pink);
            this.hatchBitmap.SetPixel(0, 0, Color.Gray);
            for (int i = 2; i < (itemWidth + itemHeight); i += 2)
            {
                int x1 = (i < itemWidth) ? i : itemWidth;
                int y1 = (i < itemWidth) ? 0 : (i - itemWidth);
                int x2 = (i < itemHeight) ? 0 : (i - itemHeight);
                int y2 = (i < itemHeight) ? i : itemHeight;
                this.hatchGraphics.DrawLine(this.hatchPen, x1, y1, x2, y2);
            }
        }
    }

    /// <summary>
    /// Draws str inside rect at the requested alignment in the list's font and returns the size
    /// used. The text is drawn as it is when it fits the width, line by line when it contains
    /// newlines, and wrapped at spaces or cut at characters when it is wider.
    /// </summary>
    internal Size DrawAlignedText(Graphics graph, string str, ContentAlignment align, Brush brush, Rectangle rect)
    {
        int width;
        int height;
        // Null text or a box with no width or height draws nothing and reports a zero size.
        if ((str == null) || ((width = rect.Width) < 1) || ((height = rect.Height) < 1))
        {
            return new Size(0, 0);
        }
        bool wordWrap = true;
        Font font = this.font;
        ContentAlignment alignment = align;
        HorizontalAlignment hs;
        VerticalAlign vs;
        // Splits the ContentAlignment into horizontal and vertical parts; unlisted values fall
        // back to top-left.
        switch (alignment)
        {
            case ContentAlignment.TopCenter:
                hs = HorizontalAlignment.Center;
                vs = VerticalAlign.Top;
                break;

            case ContentAlignment.MiddleCenter:
                hs = HorizontalAlignment.Center;
                vs = VerticalAlign.Middle;
                break;

            case ContentAlignment.BottomCenter:
                hs = HorizontalAlignment.Center;
                vs = VerticalAlign.Bottom;
                break;

            case ContentAlignment.TopLeft:
            default:
                hs = HorizontalAlignment.Left;
                vs = VerticalAlign.Top;
                break;

            case ContentAlignment.MiddleLeft:
                hs = HorizontalAlignment.Left;
                vs = VerticalAlign.Middle;
                break;

            case ContentAlignment.BottomLeft:
                hs = HorizontalAlignment.Left;
                vs = VerticalAlign.Bottom;
                break;

            case ContentAlignment.TopRight:
                hs = HorizontalAlignment.Right;
                vs = VerticalAlign.Top;
                break;

            case ContentAlignment.MiddleRight:
                hs = HorizontalAlignment.Right;
                vs = VerticalAlign.Middle;
                break;

            case ContentAlignment.BottomRight:
                hs = HorizontalAlignment.Right;
                vs = VerticalAlign.Bottom;
                break;
        }
        SizeF measured = graph.MeasureString(str, font);
        float textWidth = measured.Width;
        Size result;
        // Three cases: the text fits on one line, it fits the width but holds line breaks, or it
        // is wider than the box and must be broken up.
        if (textWidth <= width)
        {
            if (str.IndexOf('\n') == -1)
            {
                float textHeight = measured.Height;
                float top = rect.Y;
                // Middle alignment starts the text half of the spare height down, bottom alignment
                // all of it: a 12-pixel text in a 30-pixel box starts 9 pixels down when centred.
                if (vs != VerticalAlign.Top)
                {
                    float verattach = height - textHeight;
                    if (vs == VerticalAlign.Middle)
                    {
                        verattach /= 2f;
                    }
                    top += verattach;
                }
                float left = rect.X;
                if (hs != HorizontalAlignment.Left)
                {
                    float horattach = width - textWidth;
                    if (hs == HorizontalAlignment.Center)
                    {
                        horattach /= 2f;
                    }
                    left += horattach;
                }
                graph.DrawString(str, font, brush, left, top);
                result = measured.ToSize();
            }
            else
            {
                // A newline followed by a space is removed, joining those two lines. A trailing
                // newline leaves an empty last entry, which is not counted.
                string text = str.Replace("\n ", string.Empty);
                string[] lines = text.Split(new char[] { '\n' });
                int lineCount = lines.Length;
                if ((lineCount > 1) && (lines[lineCount - 1] == string.Empty))
                {
                    lineCount--;
                }
                float totalHeight = measured.Height;
                // Each line gets an equal share of the height measured for the whole string. When
                // the text is taller than the box, only the whole lines that fit are drawn, and at
                // least one.
                float lineHeight = totalHeight / ((float)lineCount);
                if (totalHeight > height)
                {
                    lineCount = (int)Math.Floor((double)(((float)height) / lineHeight));
                    if (lineCount < 1)
                    {
                        lineCount = 1;
                    }
                }
                float top = rect.Y;
                float startTop = top;
                if (vs != VerticalAlign.Top)
                {
                    float verattach = height - (lineHeight * lineCount);
                    if (vs == VerticalAlign.Middle)
                    {
                        verattach /= 2f;
                    }
                    top += verattach;
                }
                float left = rect.X;
                float offsetX = 0f;
                for (int j = 0; j < lineCount; j++)
                {
                    string line = lines[j];
                    if (hs != HorizontalAlignment.Left)
                    {
                        measured = graph.MeasureString(line, font);
                        // Each line is measured on its own so centred or right-aligned lines line
                        // up individually.
                        offsetX = width - measured.Width;
                        if (hs == HorizontalAlignment.Center)
                        {
                            offsetX /= 2f;
                        }
                    }
                    else
                    {
                        measured = graph.MeasureString(line, font);
                    }
                    graph.DrawString(line, font, brush, (float)(left + offsetX), top);
                    top += lineHeight;
                }
                // Reports the full box width and the height taken by the drawn lines.
                result = new Size(width, (int)(top - startTop));
            }
        }
        else
        {
            string text = str.Replace("\n ", string.Empty);
            string[] lines = text.Split(new char[] { '\n' });
            int lineCount = lines.Length;
            if ((lineCount > 1) && (lines[lineCount - 1] == string.Empty))
            {
                lineCount--;
            }
            float totalHeight = measured.Height;
            float lineHeight = totalHeight / ((float)lineCount);
            // Lines that fit the box height, at least one. After it sizes the output arrays it is
            // lowered by one to become the index of the last usable slot.
            int maxLines = (int)Math.Floor((double)(((float)height) / lineHeight));
            if (maxLines < 1)
            {
                maxLines = 1;
            }
            string[] outLines = new string[maxLines];
            float[] baseStrWidth = new float[maxLines];
            int outCount = 0;
            maxLines--;
            for (int index = 0; index < lineCount; index++)
            {
                string line = lines[index];
                measured = graph.MeasureString(line, font);
                float lineWidth = measured.Width;
                // A source line that already fits is copied as it is; the loop stops once the last
                // slot is filled while more source lines remain.
                if (lineWidth <= width)
                {
                    outLines[outCount] = line;
                    baseStrWidth[outCount] = lineWidth;
                    outCount++;
                    if ((outCount <= maxLines) || (index >= (lineCount - 1)))
                    {
                        continue;
                    }
                    break;
                }
                int lineLength = line.Length;
                // First guess assuming an even character width: a 50-character line measuring 250
                // pixels in a 100-pixel box gives 20 characters.
                int charCount = (int)((lineLength * width) / lineWidth);
                // Even one character is wider than the box: it takes a slot alone, and the rest of
                // the line is put back for the next pass of the loop.
                if (charCount < 1)
                {
                    outLines[outCount] = line.Substring(0, 1);
                    baseStrWidth[outCount] = width;
                    if (wordWrap && (lineLength > 1))
                    {
                        lines[index] = line.Substring(1, lineLength - 1);
                        index--;
                    }
                }
                else
                {
                    int startIndex = 0;
                    bool fromEnd = !wordWrap && (hs == HorizontalAlignment.Right);
                    if (fromEnd)
                    {
                        startIndex = lineLength - charCount;
                    }
                    StringBuilder builder = new StringBuilder(line.Substring(startIndex, charCount));
                    measured = graph.MeasureString(builder.ToString(), font);
                    float builtWidth = measured.Width;
                    // Guess too wide: drop characters from the end one at a time until the text
                    // fits or none remain.
                    if (builtWidth > width)
                    {
                        while (true)
                        {
                            charCount--;
                            if (charCount <= 0)
                            {
                                break;
                            }
                            builder.Remove(fromEnd ? 0 : charCount, 1);
                            measured = graph.MeasureString(builder.ToString(), font);
                            builtWidth = measured.Width;
                            if (builtWidth <= width)
                            {
                                break;
                            }
                        }
                    }
                    else
                    {
                        // Guess fits: append the next character while the text still fits. The
                        // character that overflowed is then removed, and builtWidth keeps the
                        // width of the last text that fitted.
                        do
                        {
                            builtWidth = measured.Width;
                            charCount++;
                            if (charCount >= lineLength)
                            {
                                break;
                            }
                            if (fromEnd)
                            {
                                builder.Insert(0, line.Substring(lineLength - charCount, 1));
                            }
                            else
                            {
                                builder.Append(line[charCount - 1]);
                            }
                            measured = graph.MeasureString(builder.ToString(), font);
                        }
                        while (measured.Width <= width);
                        if (charCount != lineLength)
                        {
                            builder.Remove(fromEnd ? 0 : (charCount - 1), 1);
                        }
                    }
                    int length = builder.Length;
                    // Word wrap applies to every slot but the last. A whitespace character right
                    // after the cut is skipped; otherwise the cut moves back to the last space or
                    // tab, which belongs to neither part. Example: "alpha beta" cut after "alpha
                    // be" becomes "alpha", and the next line starts at "beta".
                    if (wordWrap && (outCount < maxLines))
                    {
                        if (length < lineLength)
                        {
                            if (char.IsWhiteSpace(line[length]))
                            {
                                length++;
                            }
                            else
                            {
                                int breakIndex = line.LastIndexOfAny(new char[] { ' ', '\t' }, length - 1, length);
                                if (breakIndex > 0)
                                {
                                    builder.Remove(breakIndex, length - breakIndex);
                                    length = breakIndex + 1;
                                }
                            }
                        }
                        // The remainder replaces the current source line and index is stepped back
                        // so the next pass wraps it into the following slot; the kept part is
                        // measured again since the cut may have shortened it.
                        if (length < lineLength)
                        {
                            lines[index] = line.Substring(length, lineLength - length);
                            measured = graph.MeasureString(builder.ToString(), font);
                            builtWidth = measured.Width;
                            index--;
                        }
                    }
                    // On the last slot no wrapping is done, so the line is cut where it stops
                    // fitting and the rest is not drawn.
                    outLines[outCount] = builder.ToString();
                    baseStrWidth[outCount] = builtWidth;
                }
                outCount++;
                if ((outCount > maxLines) && (index < (lineCount - 1)))
                {
                    break;
                }
            }
            float top = rect.Y;
            if (vs != VerticalAlign.Top)
            {
                // Vertical placement counts only the lines actually produced.
                float verattach = height - (lineHeight * outCount);
                if (vs == VerticalAlign.Middle)
                {
                    verattach /= 2f;
                }
                top += verattach;
            }
            float startTop = top;
            float left = rect.X;
            float offsetX = 0f;
            for (int i = 0; i < outCount; i++)
            {
                string outLine = outLines[i];
                if (hs != HorizontalAlignment.Left)
                {
                    // Uses the width stored for each line, so no second measurement is needed
                    // here.
                    offsetX = width - baseStrWidth[i];
                    if (hs == HorizontalAlignment.Center)
                    {
                        offsetX /= 2f;
                    }
                }
                graph.DrawString(outLine, font, brush, (float)(left + offsetX), top);
                top += lineHeight;
            }
            result = new Size(width, (int)(top - startTop));
        }
        return result;
    }

    /// <summary>
    /// Completes a press. A release on a scroll button that was pressed moves the view by one whole
    /// row; otherwise, unless the momentum tracker took the release as a gesture, the cell under
    /// the pointer becomes the selection.
    /// </summary>
    internal void HandleMouseUp(Point p, Rectangle rect)
    {
        // This must run first, so a drag or fling is recognised before the tap logic. When a
        // gesture is handled, the release does not change the selection.
        bool gestureHandled = this.scrollMomentum.TryFinishGesture(p.X, p.Y);
        int width = (this.itemSizeMode == ItemSizeMode.FixedWidth) ? this.fixedItemWidth : rect.Width;
        if (width > rect.Width)
        {
            width = rect.Width;
        }
        int textHeight = (int)((this.GetFont().Size * 2f) * DpiScale.Height);
        float imageHeight = (this.GetImageList() == null) ? 0f : (this.GetImageList().ImageSize.Height * ImageScale.Height);
        int itemHeight = (int)((imageHeight + ((this.layoutStyle == ItemLayout2.ImageTop) ? (textHeight * 2) : 0)) + (4f * DpiScale.Height));
        if ((this.layoutStyle == ItemLayout2.ImageLeft) || (this.layoutStyle == ItemLayout2.ImageRight))
        {
            if (itemHeight < textHeight)
            {
                itemHeight = textHeight;
            }
        }
        // Same cell width, 4-pixel row spacing and ceiling row count as DrawItemGrid, so hit tests
        // line up with what was drawn.
        int columns = rect.Width / width;
        int rows = (base.List.Count % columns) == 0 ? (base.List.Count / columns) : ((base.List.Count / columns) + 1);
        // The scroll buttons react only while the rows overflow the rectangle.
        if ((rows * itemHeight) > rect.Height)
        {
            Rectangle rectangle = new Rectangle((int)((rect.X + rect.Width) - (this.scrollButtonWidth * DpiScale.Width)), 0, (int)(this.scrollButtonWidth * DpiScale.Width), (int)(this.scrollButtonHeight * DpiScale.Height));
            if (rectangle.Contains(p.X, p.Y) && this.upButtonPressed)
            {
                // Snaps to a row boundary one row up: with 68-pixel rows and an offset of 150,
                // firstRow is 2 and the offset becomes 68; at row 0 it stays at 0.
                int firstRow = this.scrollOffset / itemHeight;
                firstRow -= firstRow == 0 ? 0 : 1;
                this.scrollOffset = firstRow * itemHeight;
                this.upButtonPressed = false;
                return;
            }
            rectangle.Y = (int)(rect.Height - (this.scrollButtonHeight * DpiScale.Height));
            if (rectangle.Contains(p.X, p.Y) && this.downButtonPressed)
            {
                int firstRow = this.scrollOffset / itemHeight;
                // One row down, stopping at the row count minus the whole rows that fit: 5 rows of
                // 68 in a 200-pixel box stop at firstRow 3, an offset of 204.
                firstRow += (firstRow >= (rows - (rect.Height / itemHeight))) ? 0 : 1;
                this.scrollOffset = firstRow * itemHeight;
                this.downButtonPressed = false;
                return;
            }
        }
        this.upButtonPressed = false;
        this.downButtonPressed = false;
        if (!gestureHandled)
        {
            int index = -1;
            // Hit test example with 3 columns of 80, 68-pixel rows, Padding 5 and an offset of 30:
            // a point at (170, 100) is column 2, row (100 - 5 + 30) / 68 = 1, so position 5.
            if (p.X <= (columns * width))
            {
                int column = p.X / width;
                int row = ((p.Y - Padding) + this.scrollOffset) / itemHeight;
                if (row < 0)
                {
                    row = 0;
                }
                int position = (row * columns) + column;
                index = (position > (base.List.Count - 1)) ? -1 : position;
                // Cells past the last item and hidden items count as a miss.
                if ((index >= 0) && ((index < base.Count) && (!this.GetItemAt(index).GetIsVisible())))
                {
                    index = -1;
                }
            }
            // The selection made by lifting the finger is applied without raising Changed.
            // SetSelectedIndex resets the flag afterwards.
            this.raiseChangedOnSelect = false;
            // A miss keeps the existing selection, and SetSelectedIndex snaps currentIndex back to
            // it.
            this.SetSelectedIndex((index == -1) ? this.selectedIndex : index);
            if ((index >= 0) && (this.hoverChanged != null))
            {
                // The hover callback fires only for a hit, in LModifyPosition mode.
                this.hoverChanged(this, new SelectionEventArgs(-1, index, SelectionEventArgs.SelectionMode.LModifyPosition));
            }
        }
    }

    /// <summary>
    /// Starts momentum tracking, then either marks the scroll button under the pointer as pressed
    /// or records the hit cell as both current and pressed. A miss leaves currentIndex as it was.
    /// </summary>
    internal void HandleMouseDown(Point p, Rectangle rect)
    {
        this.scrollMomentum.BeginTracking(p.X, p.Y);
        int width = (this.itemSizeMode == ItemSizeMode.FixedWidth) ? this.fixedItemWidth : rect.Width;
        if (width > rect.Width)
        {
            width = rect.Width;
        }
        int textHeight = (int)((this.GetFont().Size * 2f) * DpiScale.Height);
        float imageHeight = (this.GetImageList() == null) ? 0f : (this.GetImageList().ImageSize.Height * ImageScale.Height);
        int itemHeight = (int)((imageHeight + ((this.layoutStyle == ItemLayout2.ImageTop) ? (textHeight * 2) : 0)) + (4f * DpiScale.Height));
        if ((this.layoutStyle == ItemLayout2.ImageLeft) || (this.layoutStyle == ItemLayout2.ImageRight))
        {
            if (itemHeight < textHeight)
            {
                itemHeight = textHeight;
            }
        }
        // Both flags are cleared first so only the button under the pointer ends up set.
        this.upButtonPressed = false;
        this.downButtonPressed = false;
        int columns = rect.Width / width;
        int rows = (base.List.Count % columns) == 0 ? (base.List.Count / columns) : ((base.List.Count / columns) + 1);
        if ((rows * itemHeight) > rect.Height)
        {
            Rectangle rectangle = new Rectangle((int)((rect.X + rect.Width) - (this.scrollButtonWidth * DpiScale.Width)), 0, (int)(this.scrollButtonWidth * DpiScale.Width), (int)(this.scrollButtonHeight * DpiScale.Height));
            if (rectangle.Contains(p.X, p.Y))
            {
                this.upButtonPressed = true;
                return;
            }
            rectangle.Y = (int)(rect.Height - (this.scrollButtonHeight * DpiScale.Height));
            if (rectangle.Contains(p.X, p.Y))
            {
                this.downButtonPressed = true;
                return;
            }
        }
        int index = -1;
        if (p.X <= (columns * width))
        {
            int column = p.X / width;
            int row = ((p.Y - Padding) + this.scrollOffset) / itemHeight;
            if (row < 0)
            {
                row = 0;
            }
            int position = (row * columns) + column;
            index = (position > (base.List.Count - 1)) ? -1 : position;
            if ((index >= 0) && ((index < base.Count) && (!this.GetItemAt(index).GetIsVisible())))
            {
                index = -1;
            }
        }
        this.currentIndex = (index == -1) ? this.currentIndex : index;
        this.pressedIndex = this.currentIndex;
    }

    /// <summary>
    /// A finger move feeds the point to the momentum tracker. It repeats the hit test, keeps a
    /// scroll button marked as pressed while the finger is on it, and marks the item under it.
    /// </summary>
    internal void HandleMouseMove(Point p, Rectangle rect)
    {
        this.scrollMomentum.TrackMovement(p.X, p.Y);
        int width = (this.itemSizeMode == ItemSizeMode.FixedWidth) ? this.fixedItemWidth : rect.Width;
        if (width > rect.Width)
        {
            width = rect.Width;
        }
        int textHeight = (int)((this.GetFont().Size * 2f) * DpiScale.Height);
        float imageHeight = (this.GetImageList() == null) ? 0f : (this.GetImageList().ImageSize.Height * ImageScale.Height);
        int itemHeight = (int)((imageHeight + ((this.layoutStyle == ItemLayout2.ImageTop) ? (textHeight * 2) : 0)) + (4f * DpiScale.Height));
        if ((this.layoutStyle == ItemLayout2.ImageLeft) || (this.layoutStyle == ItemLayout2.ImageRight))
        {
            if (itemHeight < textHeight)
            {
                itemHeight = textHeight;
            }
        }
        this.upButtonPressed = false;
        this.downButtonPressed = false;
        int columns = rect.Width / width;
        int rows = (base.List.Count % columns) == 0 ? (base.List.Count / columns) : ((base.List.Count / columns) + 1);
        if ((rows * itemHeight) > rect.Height)
        {
            Rectangle rectangle = new Rectangle((int)((rect.X + rect.Width) - (this.scrollButtonWidth * DpiScale.Width)), 0, (int)(this.scrollButtonWidth * DpiScale.Width), (int)(this.scrollButtonHeight * DpiScale.Height));
            if (rectangle.Contains(p.X, p.Y))
            {
                this.upButtonPressed = true;
                return;
            }
            rectangle.Y = (int)(rect.Height - (this.scrollButtonHeight * DpiScale.Height));
            if (rectangle.Contains(p.X, p.Y))
            {
                this.downButtonPressed = true;
                return;
            }
        }
        int index = -1;
        if (p.X <= (columns * width))
        {
            int column = p.X / width;
            int row = ((p.Y - Padding) + this.scrollOffset) / itemHeight;
            if (row < 0)
            {
                row = 0;
            }
            int position = (row * columns) + column;
            index = (position > (base.List.Count - 1)) ? -1 : position;
            if ((index >= 0) && ((index < base.Count) && (!this.GetItemAt(index).GetIsVisible())))
            {
                index = -1;
            }
        }
        // As on press, a miss keeps the previous current cell; pressedIndex is left alone while
        // moving.
        this.currentIndex = (index == -1) ? this.currentIndex : index;
    }

    /// <summary>
    /// Any item change drops the cached bitmap so the next BlitContent repaints in full; Changed is
    /// forwarded with the item, not the list, as sender.
    /// </summary>
    private void OnItemChanged(object sender, EventArgs e)
    {
        this.DisposeContentBitmap();
        if (this.changed != null)
        {
            this.changed(sender, e);
        }
    }

    /// <summary>
    /// Marks the cache for repainting without discarding it, then notifies with the list as sender.
    /// </summary>
    public void RaiseChanged()
    {
        this.needsRedraw = true;
        if (this.changed != null)
        {
            this.changed(this, new EventArgs());
        }
    }

    /// <summary>
    /// Passes the momentum direction on to the static click handlers, with this list as sender.
    /// </summary>
    private void RaiseItemClick(ScrollMomentum.ScrollDirection e)
    {
        if (itemClick != null)
        {
            ItemEventArgs3 value = new ItemEventArgs3(e);
            itemClick(this, value);
        }
    }

    /// <summary>
    /// Each momentum step adds its delta to the offset, clamped by SetScrollOffset, and repaints
    /// the shared owner. Example: an offset of 100 and a delta of 40 with a limit of 116 give 116.
    /// </summary>
    private void OnScrollStep(object sender, ScrollMomentum.ScrollStepEventArgs e)
    {
        this.SetScrollOffset(this.GetScrollOffset() + e.GetDelta());
        owner.Refresh();
    }

    /// <summary>
    /// Double-click and hold are swallowed; every other direction is raised as an item click
    /// carrying that direction.
    /// </summary>
    private void OnScrollDirection(object sender, ScrollMomentum.ScrollDirectionEventArgs e)
    {
        switch (e.GetDirection())
        {
            case ScrollMomentum.ScrollDirection.DoubleClick:
                return;

            case ScrollMomentum.ScrollDirection.Hold:
                return;
        }
        this.RaiseItemClick(e.GetDirection());
    }

    /// <summary>
    /// Brushes are re-fetched only when the matching colour has changed. They come from
    /// CallList and are not disposed here.
    /// </summary>
    private void UpdateBrushes()
    {
        if ((this.foreBrush == null) || (this.foreBrush.Color != this.GetForeColor()))
        {
            this.foreBrush = CallList.GetSolidBrush(this.GetForeColor());
        }
        if ((this.backBrush == null) || (this.backBrush.Color != this.GetBackColor()))
        {
            this.backBrush = CallList.GetSolidBrush(this.GetBackColor());
        }
        if ((this.highlightBrush == null) || (this.highlightBrush.Color != this.GetHighlightColor()))
        {
            this.highlightBrush = CallList.GetSolidBrush(this.GetHighlightColor());
        }
        if ((this.highlightTextBrush == null) || (this.highlightTextBrush.Color != this.GetHighlightTextColor()))
        {
            this.highlightTextBrush = CallList.GetSolidBrush(this.GetHighlightTextColor());
        }
        if ((this.disabledBrush == null) || (this.disabledBrush.Color != this.GetDisabledColor()))
        {
            this.disabledBrush = CallList.GetSolidBrush(this.GetDisabledColor());
        }
    }

    /// <summary>
    /// Detaches the shared owner, which affects every list, disposes the bitmaps, font, hatch
    /// objects and image list, clears each item's renderer, empties the list and tears down
    /// scrolling. A font or image list given through the setters is disposed here too, so it should
    /// not be shared with anything still in use.
    /// </summary>
    internal void ReleaseResources()
    {
        SetOwner(null);
        if (this.contentBitmap != null)
        {
            this.contentBitmap.Dispose();
            this.contentBitmap = null;
        }
        if (this.hatchBitmap != null)
        {
            this.hatchBitmap.Dispose();
            this.hatchBitmap = null;
        }
        if (this.font != null)
        {
            this.font.Dispose();
            this.font = null;
        }
        if (this.hatchGraphics != null)
        {
            this.hatchGraphics.Dispose();
            this.hatchGraphics = null;
        }
        if (this.imageList != null)
        {
            this.imageList.Dispose();
            this.imageList = null;
        }
        if (this.hatchPen != null)
        {
            this.hatchPen.Dispose();
            this.hatchPen = null;
        }
        for (int i = 0; i < base.Count; i++)
        {
            ImageOptions item = this.GetItemAt(i);
            if ((item != null) && (item != null))
            {
                item.ClearRenderer();
                item = null;
            }
        }
        // base.Clear runs through OnClear, so no removing or removed callbacks fire during
        // teardown.
        base.Clear();
        this.ReleaseScrolling();
    }

    /// <summary>
    /// Vertical part of a ContentAlignment, used only inside DrawAlignedText.
    /// </summary>
    private enum VerticalAlign
    {
        Bottom = 2,
        Middle = 1,
        Top = 0
    }
}
