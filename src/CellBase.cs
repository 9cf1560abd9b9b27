/*
 * Models a rectangular cell inside one item of an ItemListView: the cell paints itself, lays
 * itself out against the item's width and height, and reads or writes a value through its
 * CellBinding. Paint asks LayoutBounds for a rectangle shifted to the draw position, then draws
 * the background, the content (empty here, filled in by subclasses), the border and the focus
 * rectangle, in that order. Layout results and measured heights are cached per cell in the
 * DrawContext's bounds and cell-height tables, and a cached rectangle is reused instead of being
 * recomputed. Setters report edits through RaiseChanged to the handler that SetGrid wires to the
 * grid's NotifyChanged. SetBounds fills in -1 coordinates from the previous cell, and
 * CaptureOffsets then records the edge distances that anchoring uses.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Runtime.CompilerServices;

/// <summary>
/// Deriving from MarshalByRefObject lets instances be used by proxy across application domain
/// boundaries.
/// </summary>
public class CellBase : MarshalByRefObject
{
    private ItemListView grid;
    private ChangeHandler changed;
    private ActionHandler action;
    private CellBinding binding;
    /// <summary>
    /// Rectangle relative to the item, where -1 marks an unset part. SetBounds resolves X and Y. A
    /// Width of -1 stretches to the available width in LayoutHorizontal. A Height of -1 is filled
    /// from the item height.
    /// </summary>
    private Rectangle bounds;
    /// <summary>
    /// Last factors passed to Scale; bounds and offsets are already multiplied by them.
    /// </summary>
    private SizeF scale;
    private bool autoHeight = false;
	/// <summary>
	/// Distances from the cell to the item's edges. CaptureOffsets records them, anchoring in
	/// LayoutHorizontal and LayoutBounds reads them, and Scale multiplies them along with the
	/// bounds.
	/// </summary>
	internal int TopOffset;
	internal int LeftOffset;
	internal int RightOffset;
	internal int BottomOffset;

	private AnchorStyles anchor = AnchorStyles.Left | AnchorStyles.Top;

    private string name = string.Empty;
    private bool focused;

    private Color backColor;
    private Color foreColor;
    private BorderMode borderMode;
    private bool pinned;

    /// <summary>
    /// Holds the tag only while Paint runs, so overrides called from Paint can read it; it is null
    /// at any other time.
    /// </summary>
    protected object	paintData;

    public CellBase()
    {
        changed = null;
        anchor = AnchorStyles.Left | AnchorStyles.Top;
        backColor = CallList.NoColor;
        foreColor = CallList.NoColor;
        // All four parts start at -1 so that position and size are resolved later by SetBounds or
        // by layout.
        bounds =  new Rectangle(-1,-1,-1,-1);
        binding = new CellBinding();
        binding.Listener = this;
        borderMode = BorderMode.None;
        autoHeight = false;
        pinned = false;
        scale = new SizeF(1,1);
    }

	/// <summary>
	/// The binding is cloned rather than shared, so editing the copy's binding leaves the source
	/// untouched. The grid and the change and action handlers are not copied, so the clone raises
	/// no notifications until SetGrid attaches it.
	/// </summary>
	public CellBase(CellBase source)
	{
        changed = null;
        anchor = source.anchor;
        backColor = source.backColor;
        foreColor = source.foreColor;
        bounds = source.bounds;
		binding = source.binding.Clone();
        borderMode = source.borderMode;
        pinned = source.pinned;
        SetName(source.GetName());
		autoHeight = source.autoHeight;
        focused = source.focused;
        scale = source.scale;
	}

    public virtual CellBase Clone()
	{
		return new CellBase(this);
	}

    /// <summary>
    /// Focus is drawn only when three conditions hold: the cell's own flag is set, the host names
    /// this cell as focused, and the grid's context is the host's active context.
    /// </summary>
    protected internal virtual void Paint(Graphics g, int x, int y, int ydbcount, object tag)
    {
        paintData = tag;
        Rectangle rect = LayoutBounds(x, y, GetGrid().drawContext, ydbcount);
        PaintBackground(g, rect);

        PaintContent(g, rect, tag);
        PaintBorder(g, rect);
		if (IsFocused() && (GetHost().GetFocusedCell() == this) && (GetGrid().drawContext == GetHost().GetActiveContext()))
		{
			PaintFocusRect(g, rect);
		}

        paintData = null;
    }

    /// <summary>
    /// Back and Fore fall back to the grid's colors when the cell's own color is NoColor. The three
    /// border roles map to fixed system colors, and any other role yields NoColor.
    /// </summary>
    protected virtual Color GetColor(ColorRole colortype)
    {
        ColorRole t = colortype;
        Color c;
		switch (t)
        {
            case ColorRole.Back:
                c = GetBackColor();
                if (c == CallList.NoColor)
				{
                    c = grid.GetBackColor();
                }
                break;
            case ColorRole.Fore:
                c = GetForeColor();
                if (c == CallList.NoColor)
				{
                    c = grid.GetForeColor();
                }
                break;
            case ColorRole.Shadow:
                c = SystemColors.ControlDark;
                break;
            case ColorRole.Light:
                c = SystemColors.ControlLightLight;
                break;
            case ColorRole.DarkShadow:
                c = SystemColors.ControlDarkDark;
                break;
            default:
                c = CallList.NoColor;
                break;
        }
        return c;
    }

    /// <summary>
    /// Uses the cell's own back color rather than GetColor, so a cell left at NoColor fills nothing
    /// and whatever lies beneath stays visible.
    /// </summary>
    protected virtual void PaintBackground(Graphics g, Rectangle rect)
    {
        Color c = GetBackColor();

        if (c != CallList.NoColor)
        {
    		g.FillRectangle(CallList.GetSolidBrush(c),rect);
        }
    }

    protected virtual void PaintFocusRect(Graphics g, Rectangle rect)
    {
		// Inset by 2 pixels on every side, so a 20x10 cell gets a 16x6 rectangle at (X+2, Y+2); a
		// cell 4 pixels or less in either dimension gets none.
		if ((rect.Height > 4) && (rect.Width > 4))
		{
    		Rectangle r = new Rectangle(rect.X+2, rect.Y+2, rect.Width-4, rect.Height-4);
    		g.DrawRectangle(CallList.GetPen(Color.Gray), r);
		}
    }

    protected virtual void PaintContent(Graphics g, Rectangle rect, object tag)
    {
    }

    /// <summary>
    /// The top and left edges are drawn first, then the bottom and right. Sunken switches to the
    /// light color and Raised to the dark shadow for the second pair, while Single keeps the shadow
    /// color on all four edges.
    /// </summary>
    protected virtual void PaintBorder(Graphics g, Rectangle rect)
    {
        BorderMode part = GetBorderMode();
        Pen p;

		switch (part)
		{
			case BorderMode.None:
				return;
			case BorderMode.Single:
                p = CallList.GetPen(GetColor(ColorRole.Shadow));
				break;
			case BorderMode.Sunken:
                p = CallList.GetPen(GetColor(ColorRole.DarkShadow));
				break;
			case BorderMode.Raised:
                p = CallList.GetPen(GetColor(ColorRole.Light));
				break;
			default:
				return;
		}

        if (rect.Height > 0 && rect.Width>0)   {
            // Lines end at Right-1 and Bottom-1 so the border stays inside the rectangle; a width
            // of 10 at left 0 covers pixels 0 through 9.
            g.DrawLine(p, rect.Left, rect.Top, rect.Right-1, rect.Top);
            g.DrawLine(p, rect.Left, rect.Top, rect.Left, rect.Bottom-1);
            // A rectangle only one pixel high or wide gets just its top and left lines.
            if (rect.Height > 1 && rect.Width>1)  {
                if (part == BorderMode.Sunken)
                	p = CallList.GetPen(GetColor(ColorRole.Light));
                else if (part == BorderMode.Raised)
                	p = CallList.GetPen(GetColor(ColorRole.DarkShadow));
                g.DrawLine(p, rect.Left, rect.Bottom-1, rect.Right-1, rect.Bottom-1);
                g.DrawLine(p, rect.Right-1, rect.Bottom-1, rect.Right-1, rect.Top);
			}
        }
    }

    /// <summary>
    /// Stores the current design height in the context's height table, where LayoutBounds picks it
    /// up as the measured height.
    /// </summary>
    public virtual int MeasureHeight(DrawContext window, int relativeBottom)
    {
		if (window != null)
		{
			window.GetCellHeights()[this]=bounds.Height;
		}
        return bounds.Height;
    }

    /// <summary>
    /// A rectangle already cached in the window's bounds table is reused as it is. Otherwise
    /// ydbcount serves as the available width for horizontal layout, vertical anchoring is applied
    /// against window.Height, and the result is cached. The draw offset (x, y) is added only after
    /// caching.
    /// </summary>
    protected internal virtual Rectangle LayoutBounds(int x, int y, DrawContext window, int ydbcount)
 {
        Rectangle r;

        if (window != null && window.GetBounds()[this] != null)
        {
          r = (Rectangle)window.GetBounds()[this];
        }
        else
        {
		  int legacyheight = 0;
          if (window != null && window.GetCellHeights()[this] != null)
          {
            legacyheight=(int)window.GetCellHeights()[this];
          }
            r = LayoutHorizontal(ydbcount);

            // For auto-height cells, a measured height larger than the design height stretches the
            // rectangle: a bounds height of 16 with a measured 40 gives 40. A smaller measurement
            // is ignored.
            if (IsAutoHeight() && legacyheight > bounds.Height)
            {
                r.Height = legacyheight;
            }

            // Top+Bottom stretches the cell between the two offsets: a window height of 100 with
            // TopOffset 10 and BottomOffset 5 gives a height of 85. Bottom alone keeps the cell
            // BottomOffset above the bottom edge. Otherwise the cell is clipped at the window
            // height.
            if ((GetAnchor() & AnchorStyles.Bottom) == AnchorStyles.Bottom)
            {
                if ((GetAnchor() & AnchorStyles.Top) == AnchorStyles.Top)
                {
                    // Top+Bottom
                    r.Height = window.Height - (TopOffset + BottomOffset);
                    if (r.Height < 0)
                        r.Height = 0;
                }
                else
                {
                    // Bottom
                    r.Y = window.Height - (BottomOffset + r.Height);
                    if (r.Y < 0)
                        r.Y = 0;
                }
            }
            else
            {
                if (r.Bottom > window.Height)
                    r.Height = window.Height - r.Y;
            }

            // Right-to-left mirrors X within the host width: with a host width of 200, a cell
            // spanning 10..60 moves to X 140.
            bool rta = GetHost() != null ? GetHost().IsRightToLeft() : false;
            if (rta)
            {
                r.X = ((Control)GetHost()).Width - r.Right;
            }

            // The rectangle is cached before the offset is added, so the table holds positions
            // relative to the item.
            if (window != null)
                window.GetBounds()[this] = r;
        }
        // In right-to-left mode the horizontal draw offset is negated before it is applied.
        if (GetHost() != null && GetHost().IsRightToLeft())
            x *= -1;
        r.Offset(x, y);
        return r;
    }

    /// <summary>
    /// Fits the design bounds into realWidth, treating a Width of -1 as "fill". With Left+Right,
    /// realWidth 300, LeftOffset 10 and RightOffset 20, the width becomes 270. With Right alone,
    /// width 50 and RightOffset 20, X becomes 230. With Left only, a -1 width at X 40 becomes 260.
    /// </summary>
    protected Rectangle LayoutHorizontal(int realWidth)
    {
        Rectangle r = GetBounds();
        if ((GetAnchor() & AnchorStyles.Right) == AnchorStyles.Right)
        {
            if (((GetAnchor() & AnchorStyles.Left) == AnchorStyles.Left)
                    || (r.Width == -1))
            {
                // Left+Right or full width auto (-1) anchored to right
                r.Width = realWidth - (LeftOffset + RightOffset);
                if (r.Width < 0)
                    r.Width = 0;
            }
            else
            {
                // Right
                r.X = realWidth - (r.Width + RightOffset);
                if (r.X < 0)
                    r.X = 0;
                if (r.Right > realWidth)
                    r.Width = realWidth - r.X;
            }
        }
        else
        {
            if (r.Width == -1 || r.Right > realWidth)
            {
                // Left
                r.Width = realWidth - r.X;
            }
        }
        return r;
    }

    /// <summary>
    /// Does nothing while detached from a grid. A -1 width gives a right offset of 0. Otherwise the
    /// right offset is measured from the grid's GetIndent value: indent 300 with a cell spanning
    /// 10..110 gives 190. The bottom offset is measured from the item height.
    /// </summary>
    internal void CaptureOffsets()
    {
        if (GetGrid() == null)
        {
            return;
        }
        TopOffset = bounds.Top;
        LeftOffset = bounds.Left;
        RightOffset = ((bounds.Width == (-1))?0:(GetGrid().GetIndent() - bounds.Right));
        BottomOffset = (GetGrid().GetItemHeight() - bounds.Bottom);
    }

    /// <summary>
    /// A -1 width or height stays -1 so the sentinel survives scaling. The int casts truncate, so X
    /// 15 at a factor of 1.5 becomes 22.
    /// </summary>
    internal virtual void Scale(float xFactor, float yFactor)
    {
        scale.Width = xFactor;
        scale.Height = yFactor;

        bounds = new Rectangle(
            (int)(bounds.X * xFactor),
            (int)(bounds.Y * yFactor),
            (bounds.Width == (-1)? (-1) : (int)(bounds.Width * xFactor)),
            (bounds.Height == (-1)? (-1) : (int)(bounds.Height * yFactor)));

        LeftOffset = (int)(LeftOffset * xFactor);
        RightOffset = (int)(RightOffset * xFactor);
        TopOffset = (int)(TopOffset * yFactor);
        BottomOffset = (int)(BottomOffset * yFactor);
    }

    protected virtual void OnAction(MessageEventArgs e)
    {
        if (action != null)
        {
            action(this, e);
        }
    }

    public Rectangle GetBounds()
    {
        return bounds;
    }
    /// <summary>
    /// Resolves -1 parts only while attached to a grid. The first cell starts at (0, 0). A cell
    /// after a full-width (-1) neighbour starts a new row below it at X 0 and takes its height. Any
    /// other cell sits to the right of its neighbour at the same top. Offsets are captured
    /// afterwards and a Refresh change is raised.
    /// </summary>
    public void SetBounds(Rectangle value)
    {
        bounds = value;
		if (grid != null)
		{
            if (bounds.X == -1 || bounds.Y == -1)
            {
    			int i = grid.GetItems().IndexOf(this);
    			if (i == 0)
    			{
                    // first item
                    if (bounds.X == -1)
                        bounds.X = 0;
                    if (bounds.Y == -1)
                        bounds.Y = 0;
    			}
    			else
    			{
    				CellBase previous = grid.GetItems().GetItem(i-1);
    				Rectangle prev = previous.GetBounds();
                    if (prev.Width == -1)
                    {
                        if (bounds.X == -1)
                            bounds.X = 0;
                        if (bounds.Y == -1)
                            bounds.Y = previous.GetBounds().Bottom;
                        if (bounds.Height == -1)
                            bounds.Height = previous.GetBounds().Height;
                    }
                    else
                    {
                        if (bounds.X == -1)
                            bounds.X = previous.GetBounds().Right;
                        if (bounds.Y == -1)
                            bounds.Y = prev.Top;
                    }
    	        }
	        }
            // A remaining -1 height fills the item below Y: an item height of 40 with Y 16 gives
            // 24.
            if (bounds.Height == -1)
            {
                bounds.Height = grid.GetItemHeight() - bounds.Y;
            }
		}
        CaptureOffsets();
        RaiseChanged(this, ChangeKind.Refresh, new CallList.ChangeArgs(GetGrid()));
    }
    public Point GetLocation()
    {
        return new Point(bounds.X, bounds.Y);
    }
    public void SetLocation(Point value)
    {
        SetBounds(new Rectangle(value.X, value.Y, bounds.Width, bounds.Height));
    }
    public Size GetSize()
    {
        return new Size(bounds.Width, bounds.Height);
    }
    public void SetSize(Size value)
    {
        SetBounds(new Rectangle(bounds.X, bounds.Y, value.Width, value.Height));
    }
    internal SizeF GetScale()
    {
        return scale;
    }
    internal void SetScale(SizeF value)
    {
        scale = value;
    }
    public virtual Color GetBackColor()
    {
        return backColor;
    }
    /// <summary>
    /// An empty Color is stored as Transparent. The inequality check runs before this substitution,
    /// so passing an empty value when the color is already Transparent still raises Repaint.
    /// </summary>
    public virtual void SetBackColor(Color value)
    {
        if (backColor != value)
        {
            if (value.IsEmpty)
            {
                value = Color.Transparent;
            }
            backColor = value;
            RaiseChanged(this, ChangeKind.Repaint, null);
        }
    }
    public virtual Color GetForeColor()
    {
        return foreColor;
    }
    public virtual void SetForeColor(Color value)
    {
        if (foreColor != value)
        {
            if (value.IsEmpty)
            {
                value = Color.Transparent;
            }
            foreColor = value;
            RaiseChanged(this, ChangeKind.Repaint, null);
        }
    }
    public bool IsAutoHeight()
    {
        return autoHeight;
    }
    /// <summary>
    /// When the grid's UpdateOverflow returns true, the Refresh notification is not raised here.
    /// </summary>
    public void SetAutoHeight(bool value)
    {
        if (autoHeight != value)
        {
            bool stop = false;
            autoHeight = value;
            if (grid != null)
                stop = grid.UpdateOverflow();
            if (!stop)
                RaiseChanged(this, ChangeKind.Refresh, new CallList.ChangeArgs(GetGrid()));
        }
    }

    protected internal ItemListView GetGrid()
    {
        return grid;
    }
    /// <summary>
    /// Attaching replaces any handlers added through AddChanged with the grid's NotifyChanged.
    /// Detaching clears the handler and the binding's listener. Offsets are re-captured against the
    /// new grid.
    /// </summary>
    protected internal void SetGrid(ItemListView value)
    {
        if (grid != value)
        {
            grid = value;
            changed = (grid == null)?null:new ChangeHandler(grid.NotifyChanged);
			GetBinding().Listener = (grid==null)?null:this;
            CaptureOffsets();
        }
    }
    public CellBinding GetBinding()
    {
        return binding;
    }
    /// <summary>
    /// The values are copied into the existing binding instead of replacing it, so the Listener link
    /// is kept. Kinds not listed in the switch are ignored.
    /// </summary>
    public void SetBinding(CellBinding value)
    {
        if (binding != value)
        {
            switch (value.Kind)
            {
                case BindingKind.Literal:
                    binding.SetLiteral(value.AsLiteral());
                    break;
                case BindingKind.Identifier:
                    binding.SetIdentifier(value.AsIdentifier());
                    break;
                case BindingKind.Integer:
                    binding.SetInteger(value.AsInteger());
                    break;
            }
            RaiseChanged(this, IsAutoHeight() ? ChangeKind.RowChange : ChangeKind.Resize, new CallList.ChangeArgs(GetGrid()));
        }
    }

    /// <summary>
    /// An Integer binding of -1 counts as unbound here, even though GetValue maps any negative
    /// index to the row number.
    /// </summary>
    protected virtual bool HasBinding()
    {
        if (binding.Kind == BindingKind.Integer && binding.AsInteger() == -1)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// An Integer binding indexes the context directly, and a negative index reads the current row:
    /// binding -1 with rownum 7 reads index 7. Kinds not listed return null.
    /// </summary>
    public object GetValue(DrawContext window, int rownum)
    {
        BindingKind t = binding.Kind;
        switch (t)
        {
            case BindingKind.Literal:
                return binding.AsLiteral();
            case BindingKind.Integer:
                int r = binding.AsInteger();
                if (r < 0)
                {
                    r = rownum;
                }
                return window.GetValue(r);
            case BindingKind.Identifier:
                return window.GetValue(binding.AsIdentifier());
            default:
                return null;
        }
    }

    /// <summary>
    /// Literal and Computed bindings, and kinds not listed, ignore the write.
    /// </summary>
    public void SetValue(DrawContext window, int rownum, object value)
    {
        BindingKind t = binding.Kind;
        switch (t)
        {
            case BindingKind.None:
                return;
            case BindingKind.Integer:
                int r = binding.AsInteger();
                if (r < 0)
                {
                    r = rownum;
                }
                window.SetValue(r, value);
                return;
            case BindingKind.Identifier:
                window.SetValue(binding.AsIdentifier(), value);
                return;
            case BindingKind.Computed:
                break;
        }
    }
    public AnchorStyles GetAnchor()
    {
        return anchor;
    }
    public void SetAnchor(AnchorStyles value)
    {
        if (anchor != value)
        {
            anchor = value;
            RaiseChanged(this, ChangeKind.Refresh, new CallList.ChangeArgs(GetGrid()));
        }
    }
        public virtual BorderMode GetBorderMode()
        {
            return borderMode;
        }
        public virtual void SetBorderMode(BorderMode value)
        {
            if (borderMode != value)
            {
                borderMode = value;
                RaiseChanged(this, ChangeKind.Repaint, null);
            }
        }
        public bool IsPinned()
        {
            return pinned;
        }
        public void SetPinned(bool value)
        {
            if (pinned != value)
            {
                pinned = value;
            }
        }


    protected virtual bool HasBorder()
    {
        return borderMode != BorderMode.None;
    }

    public virtual string GetName()
    {
        return name;
    }

    public virtual void SetName(string value)
{
        name = value;
    }
    public bool IsFocused()
    {
        return focused;
    }
    public void SetFocused(bool value)
    {
        focused = value;
    }

    /// <summary>
    /// Synchronized locks the instance, so concurrent subscribe and unsubscribe calls do not
    /// overwrite each other's delegate chain.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    internal void AddChanged(ChangeHandler value)
    {
        changed = (ChangeHandler)System.Delegate.Combine(changed, value);
    }
    [MethodImpl(MethodImplOptions.Synchronized)]
    internal void RemoveChanged(ChangeHandler value)
    {
        changed = (ChangeHandler)System.Delegate.Remove(changed, value);
    }


    /// <summary>
    /// Handlers always receive this cell and null event data, whatever sender and objEventArgs are
    /// passed.
    /// </summary>
    internal void RaiseChanged(object sender, ChangeKind e, object objEventArgs)
    {
        if (changed != null)
            changed(this, e, null);
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void AddAction(ActionHandler value)
    {
        action = (ActionHandler)Delegate.Combine(action, value);
    }
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void RemoveAction(ActionHandler value)
    {
        action = (ActionHandler)Delegate.Remove(action, value);
    }

    protected DrawContext GetContext()
    {
        if (grid != null)
        {
            return grid.drawContext;
        }
        return null;
    }

    /// <summary>
    /// The host is the grid's itemRenderer; the result is null while the cell is detached.
    /// </summary>
    public CallList GetHost()
    {
        if (grid == null)
        {
            return null;
        }
        return grid.itemRenderer;
    }

    internal void RaiseAction(MessageEventArgs e)
    {
        OnAction(e);
    }
    /// <summary>
    /// Returns null when either the grid or its renderer is missing, so callers must handle a null
    /// Graphics.
    /// </summary>
    protected internal Graphics GetGraphics()
    {
        if (grid == null || grid.itemRenderer == null)
        {
            return null;
        }
        return grid.itemRenderer.GetGraphics();
    }
}
