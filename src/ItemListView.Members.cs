/*
 * Holds a row template: an ordered cell collection plus height, indent, colors, a background style
 * and a selectable flag, used to measure, hit-test and paint one list row. Setters compare before
 * assigning and report changes through NotifyChanged to handlers added with AddChangeHandler. A
 * height change sends Refresh, while a change of colors, background or selectability sends
 * Repaint. Paint gets the row height from ComputeHeight, fills the background from either the
 * row's own colors or the attached renderer, then paints the cells in collection order.
 * hasOverflow, kept by UpdateOverflow, decides whether ComputeHeight measures the cells or just
 * returns the fixed item height.
 */
using System;
using System.Drawing;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using Renvaren.Controls.AdvancedList;

/// <summary>
/// Represents a list row template made of <see cref="CellBase"/> objects.
/// </summary>
[DefaultMemberAttribute("Item")]
public sealed partial class ItemListView
{
    /// <summary>
    /// A shared template, created on the first GetInstance call and dropped by ResetInstance.
    /// </summary>
    private static ItemListView _default;
    private ChangeHandler _changed;
    private string _name = string.Empty;
    private ItemCollection _columns;
    private int _itemHeight;
    private int _indent;
    private Color _backColor;
    private Color _foreColor;
    private BackgroundStyle2 _appearance;
    private bool _selectable;
    /// <summary>
    /// True when any cell is auto-height. It is set by UpdateOverflow, cleared when the collection
    /// is cleared, and read by ComputeHeight.
    /// </summary>
    internal bool hasOverflow;

    /// <summary>
    /// When this is null, Paint skips the renderer-based background choice and pinned-cell drawing,
    /// and collection edits skip BeginUpdate/EndUpdate.
    /// </summary>
    protected internal CallList itemRenderer;
    protected internal DrawContext drawContext;
    /// <summary>
    /// A scratch rectangle that Paint overwrites on each call before handing it to the background
    /// style.
    /// </summary>
    private Rectangle tmpRegion = default(Rectangle);

    /// <summary>
    /// Constructor
    /// </summary>
    public ItemListView()
    {
        this._changed = null;
        this._columns = new ItemCollection(this);
        this._backColor = System.Drawing.SystemColors.ControlLightLight;
        this._foreColor = System.Drawing.SystemColors.ControlText;
        this._appearance = new BackgroundStyle2();
        // Subscribing here makes any later edit to the background style send a Repaint through
        // NotifyChanged.
        this._appearance.AddChangeHandler(new EventHandler(this.OnAppearanceChanged));
        this._selectable = false;
        this._itemHeight = 16;
    }

    static ItemListView()
    {
    }

    /// <summary>
    /// Synchronized locks this instance, so concurrent add and remove calls on the delegate cannot
    /// interleave.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    internal void AddChangeHandler(ChangeHandler handler)
    {
        _changed += handler;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    internal void RemoveChangeHandler(ChangeHandler handler)
    {
        _changed -= handler;
    }

    /// <summary>
    /// Returns a default row template.
    /// </summary>
    public static ItemListView GetInstance()
    {
        if (_default == null)
            _default = new ItemListView();
        return _default;
    }

    internal static void ResetInstance()
    {
        _default = null;
    }

    /// <summary>
    /// Returns the string representation of the current row template.
    /// </summary>
    public override string ToString()
    {
        return _name;
    }

    /// <summary>
    /// Deep copy of the current row template, to be modified.
    /// </summary>
    public ItemListView Clone()
    {
        // Each cell is cloned, so the copy's cells do not belong to this template.
        ItemListView clone = new ItemListView();
        foreach (CellBase column in _columns)
            clone.GetItems().Add(column.Clone());
        clone.SetBackColor(GetBackColor());
        clone.SetForeColor(GetForeColor());
        // The background is rebuilt from its colors and direction rather than shared, so editing
        // one template's background does not change the other's.
        clone.SetBackground(new BackgroundStyle2(GetBackground().GetBackColor(), GetBackground().GetGradientEndColor(), GetBackground().GetGradientMiddleColor(), GetBackground().GetSecondBackColor(), GetBackground().GetGradientDirection()));
        clone.GetBackground().AddChangeHandler(new EventHandler(this.OnAppearanceChanged));
        clone.SetSelectable(GetSelectable());
        clone.SetItemHeight(GetItemHeight());
        clone.SetText(GetText());
        return clone;
    }

    /// <summary>
    /// Returns the index of the cell at the given point, or -1.
    /// </summary>
    internal int HitTestItem(int x, int y, DrawContext context)
    {
        // The scan runs from the last cell to the first, so when bounds overlap, the later-painted
        // cell wins. For example, with three cells and a point inside cell 2, the result is 2. If
        // a cell has no recorded bounds, the scan stops with -1. If no cell contains the point,
        // the loop ends with i at -1, which is returned.
        int count = _columns.Count;
        int i = count - 1;
        for (; i >= 0; i--)
        {
            CellBase cell = _columns.GetItem(i);
            if (context.GetBounds()[cell] == null)
                return -1;
            if (((Rectangle)context.GetBounds()[cell]).Contains(x, y))
                return i;
        }
        return i;
    }

    /// <summary>
    /// Draws the row background and its cells.
    /// </summary>
    protected internal void Paint(Graphics graphics, int x, int y, DrawContext context, int width)
    {
        // Both values need a renderer. The x offset shifts only the background fill, and only when
        // both scaling and highlight scaling are on.
        bool scaled = itemRenderer != null ? itemRenderer.IsScaled() : false;
        int xOffset = scaled && itemRenderer.IsHighlightScaled() ? itemRenderer.GetHighlightOffset() : 0;
        drawContext = context;
        int height = ComputeHeight(context);

        // A transparent row color falls back to the renderer's designer background color or its
        // normal back color.
        Color backColor = _backColor;
        if (backColor == Color.Transparent && itemRenderer != null)
        {
            if (itemRenderer.IsDesignerBackground())
                backColor = itemRenderer.DesignerBackgroundColor;
            else
                backColor = itemRenderer.BackColor;
        }
        // For a non-selectable row with a renderer, a solid fill is drawn unless a designer
        // background and a transparent row color would let the renderer's own background show
        // through. With a gradient, the fill is still drawn for a vertical gradient. Selectable
        // rows, and rows without a renderer, are drawn by the background style instead.
        if (!_selectable && itemRenderer != null)
        {
            if (itemRenderer.UseGradient())
            {
                if (!itemRenderer.IsDesignerBackground() || itemRenderer.GetBackground().GetGradientDirection() == FillDirection.Vertical || _backColor != Color.Transparent)
                    graphics.FillRectangle(CallList.GetSolidBrush(backColor), x + xOffset, y, width, height);
            }
            else if (!itemRenderer.IsDesignerBackground() || _backColor != Color.Transparent)
                graphics.FillRectangle(CallList.GetSolidBrush(backColor), x + xOffset, y, width, height);
        }
        else
        {
            tmpRegion.X = x + xOffset;
            tmpRegion.Y = y;
            tmpRegion.Width = width;
            tmpRegion.Height = height;
            _appearance.DrawBackground(graphics, tmpRegion);
        }

        // Cells are painted in collection order, so later cells paint over earlier ones.
        for (int count = _columns.Count, iCol = 0; iCol < count; iCol++)
        {
            CellBase col = _columns.GetItem(iCol);
            object child = col.GetValue(context, iCol);
            // A button cell shows as pressed only when the context's Anchor equals its index.
            if (col is ButtonCell)
                ((ButtonCell)col).SetPressed(context.Anchor == iCol);
            // Pinned cells first raise ItemDraw, so handlers can substitute the cell or its data.
            // The height is then measured for the cell the handler returned, that cell is painted
            // with the returned data, and the original cell's bounds are laid out.
            if (col.IsPinned() && itemRenderer != null)
            {
                ItemDrawArgs args = new ItemDrawArgs(col, child, context);
                OnItemDraw(args);
                context.GetCellHeights()[args.GetCell()] = args.GetCell().MeasureHeight(context, iCol);
                args.GetCell().Paint(graphics, x, y, width, args.GetData());
                col.LayoutBounds(x, y, context, width);
            }
            else
                col.Paint(graphics, x, y, width, child);
        }
    }

    public string GetText()
    {
        return _name;
    }

    public void SetText(string value)
    {
        _name = value;
    }

    /// <summary>
    /// Defines the row's cells.
    /// </summary>
    public ItemCollection GetItems()
    {
        return _columns;
    }

    public CellBase GetItem(int index)
    {
        return _columns.GetItem(index);
    }

    public void SetItem(int index, CellBase value)
    {
        _columns.SetItem(index, value);
    }

    public CellBase GetItemByName(string name)
    {
        return _columns.GetItem(name);
    }

    public void SetItemByName(string name, CellBase value)
    {
        _columns.SetItem(name, value);
    }

    public int GetItemHeight()
    {
        return _itemHeight;
    }

    /// <summary>
    /// Refresh is sent only when the height actually changes.
    /// </summary>
    public void SetItemHeight(int value)
    {
        if (_itemHeight != value)
        {
            _itemHeight = value;
            NotifyChanged(this, ChangeKind.Refresh, new CallList.ChangeArgs(this));
        }
    }

    internal int GetIndent()
    {
        return _indent;
    }

    /// <summary>
    /// Changing the indent makes every cell recapture its offsets.
    /// </summary>
    internal void SetIndent(int value)
    {
        if (value != _indent)
        {
            _indent = value;
            foreach (CellBase cell in GetItems())
                cell.CaptureOffsets();
        }
    }

    /// <summary>
    /// Computes the required row height.
    /// </summary>
    public int ComputeHeight(DrawContext context)
    {
        // While the context does not need measuring, its cached height is returned. The flag is
        // cleared before measuring, so the next call uses the cached value.
        if (!context.NeedsMeasure())
            return context.Height;
        context.SetNeedsMeasure(false);
        if (!hasOverflow)
        {
            context.Height = _itemHeight;
            return _itemHeight;
        }
        // The height is the largest of the item height and, for each auto-height cell, its
        // measured height plus its top, plus BottomOffset when it is anchored to the bottom. For
        // example, item height 16 and a bottom-anchored cell at top 4 measuring 20 with
        // BottomOffset 2 gives 26.
        int maxHeight = _itemHeight;
        for (int i = 0; i < GetItems().Count; i++)
        {
            CellBase col = GetItems().GetItem(i);
            if (col.IsAutoHeight())
            {
                int bottom = (col.GetAnchor() & AnchorStyles.Bottom) == AnchorStyles.Bottom ? col.BottomOffset : 0;
                maxHeight = Math.Max(maxHeight, col.MeasureHeight(context, i) + col.GetBounds().Top + bottom);
            }
        }
        // When the height changes, this template is recorded as the context's template. The height
        // is assigned below in either case.
        if (context.Height != maxHeight)
        {
            if (context.Template == this)
                context.Height = maxHeight;
            context.Template = this;
        }
        context.Height = maxHeight;
        return context.Height;
    }

    /// <summary>
    /// Overflow is recomputed from all cells. A Refresh is sent, and true returned, only when the
    /// value flips.
    /// </summary>
    internal bool UpdateOverflow()
    {
        bool previous = hasOverflow;
        hasOverflow = false;
        for (int i = 0; i < GetItems().Count; i++)
            hasOverflow = hasOverflow || GetItems().GetItem(i).IsAutoHeight();
        if (previous != hasOverflow)
        {
            NotifyChanged(this, ChangeKind.Refresh, new CallList.ChangeArgs(this));
            return true;
        }
        return false;
    }

    /// <summary>
    /// Color of the space between cells
    /// </summary>
    public Color GetBackColor()
    {
        return _backColor;
    }

    /// <summary>
    /// An empty color is replaced with ControlLightLight, but only after the inequality check
    /// against the passed value.
    /// </summary>
    public void SetBackColor(Color value)
    {
        if (_backColor != value)
        {
            if (value.IsEmpty)
                value = System.Drawing.SystemColors.ControlLightLight;
            _backColor = value;
            NotifyChanged(this, ChangeKind.Repaint, null);
        }
    }

    /// <summary>
    /// Defines the foreground color of a list element.
    /// </summary>
    public Color GetForeColor()
    {
        return _foreColor;
    }

    public void SetForeColor(Color value)
    {
        if (_foreColor != value)
        {
            if (value.IsEmpty)
                value = System.Drawing.SystemColors.ControlText;
            _foreColor = value;
            NotifyChanged(this, ChangeKind.Repaint, null);
        }
    }

    private void OnAppearanceChanged(object sender, EventArgs e)
    {
        NotifyChanged(this, ChangeKind.Repaint, null);
    }

    /// <summary>
    /// Defines the row background colors.
    /// </summary>
    public BackgroundStyle2 GetBackground()
    {
        return _appearance;
    }

    /// <summary>
    /// The change handler moves from the old style to the new one. A null value throws when
    /// subscribing. Repaint is sent even when the same object is passed again.
    /// </summary>
    public void SetBackground(BackgroundStyle2 value)
    {
        if (_appearance != value)
        {
            _appearance.RemoveChangeHandler(new EventHandler(this.OnAppearanceChanged));
            _appearance = value;
            _appearance.AddChangeHandler(new EventHandler(this.OnAppearanceChanged));
        }
        NotifyChanged(this, ChangeKind.Repaint, null);
    }

    /// <summary>
    /// Reports true when any part of the background differs from the defaults: either back color
    /// differs from ControlLightLight by ARGB, a gradient end or middle color is not Transparent,
    /// or the direction is not Horizontal.
    /// </summary>
    protected bool UseHighlight()
    {
        bool flag = _appearance.GetBackColor().ToArgb() != System.Drawing.SystemColors.ControlLightLight.ToArgb();
        bool flag2 = _appearance.GetSecondBackColor().ToArgb() != System.Drawing.SystemColors.ControlLightLight.ToArgb();

        return (flag || flag2
            || _appearance.GetGradientEndColor() != System.Drawing.Color.Transparent || _appearance.GetGradientMiddleColor() != System.Drawing.Color.Transparent || _appearance.GetGradientDirection() != FillDirection.Horizontal);
    }

    public bool GetSelectable()
    {
        return _selectable;
    }

    public void SetSelectable(bool value)
    {
        if (_selectable != value)
        {
            _selectable = value;
            NotifyChanged(this, ChangeKind.Repaint, null);
        }
    }

    /// <summary>
    /// Does nothing when no handler is registered.
    /// </summary>
    internal void NotifyChanged(object sender, ChangeKind kind, object args)
    {
        if (_changed != null)
            _changed(sender, kind, args);
    }

    protected internal void HandleItemEvent(ItemEventArgs e)
    {
        CellBase cell = e.Account();
        GetItems().GetItem(e.CallId());
    }

    /// <summary>
    /// ItemDraw reaches handlers only through the renderer, so with no renderer it is not raised.
    /// </summary>
    protected void OnItemDraw(ItemDrawArgs e)
    {
        if (itemRenderer != null)
            itemRenderer.RaiseItemDraw(e);
    }

    /// <summary>
    /// Casting truncates toward zero: a height of 16 scaled by 1.5 becomes 24, and scaled by 0.9
    /// becomes 14.
    /// </summary>
    public void Scale(float scaleX, float scaleY)
    {
        SetItemHeight((int)(scaleY * GetItemHeight()));
        // The indent is assigned directly, so cells do not recapture offsets here; each cell is
        // scaled by its own Scale below.
        _indent = (int)(scaleX * GetIndent());
        foreach (CellBase cell in GetItems())
            cell.Scale(scaleX, scaleY);
    }
}
