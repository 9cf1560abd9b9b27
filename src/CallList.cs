using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

/// <summary>
/// List control of rows (DrawContext) drawn with row templates (ItemListView). A row's effective
/// template index picks its template; a selected row is set fixed size, so with ShowSelection it
/// is drawn with its view template. A tap selects the row under it and raises the selection event;
/// dragging scrolls.
/// </summary>
public class CallList : Control
{
	/// <summary>Colour of a cell that takes its row's colour.</summary>
	public static readonly Color NoColor = Color.Empty;
	/// <summary>Colour that means "draw nothing".</summary>
	public static readonly Color TransparentColor = Color.Transparent;
	/// <summary>The overflow marker: a triangle in the trailing bottom corner of a cell.</summary>
	public static readonly int MarkerSize = 4;
	public static readonly Point MarkerPoint1 = new Point(0, -4);
	public static readonly Point MarkerPoint2 = new Point(0, 0);
	public static readonly Point MarkerPoint3 = new Point(-4, 0);
	private static Hashtable brushes = new Hashtable();
	private static Hashtable pens = new Hashtable();

	public readonly Color DesignerBackgroundColor = SystemColors.Control;

	private FieldDescriptorCollection fields;
	private ExcludedCollection rows;
	private ArrayList imageLists = new ArrayList();
	private BackgroundStyle2 background = new BackgroundStyle2();
	private DrawContext selectedRow;
	private ChangeHandler2 selectionChanged;
	private ResultHandler itemDraw;
	private Hashtable tooltipAreas = new Hashtable();
	private Rectangle contentBounds;
	private Graphics graphics;
	private RowSelectionMode selectionMode = RowSelectionMode.Single;
	private int scrollBarWidth = 13;
	private int scrollStep = 1;
	private bool scrollBarVisible = true;
	private bool showSelection;
	private int updateCount;
	private int scrollOffset;
	private int dragY = -1;
	private bool dragged;
	private BorderStyle borderStyle = BorderStyle.None;

	public CallList()
	{
		fields = new FieldDescriptorCollection(this);
		rows = new ExcludedCollection(this);
		SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
	}

	public BorderStyle BorderStyle
	{
		get { return borderStyle; }
		set { borderStyle = value; Invalidate(); }
	}

	public static SolidBrush GetSolidBrush(Color color)
	{
		SolidBrush brush = (SolidBrush)brushes[color];
		if (brush == null)
			brushes[color] = brush = new SolidBrush(color);
		return brush;
	}

	public static Pen GetPen(Color color)
	{
		Pen pen = (Pen)pens[color];
		if (pen == null)
			pens[color] = pen = new Pen(color);
		return pen;
	}

	/// <summary>The row templates.</summary>
	internal FieldDescriptorCollection GetFields()
	{
		return fields;
	}

	public ExcludedCollection GetRows()
	{
		return rows;
	}

	public ArrayList GetImageLists()
	{
		return imageLists;
	}

	public BackgroundStyle2 GetBackground()
	{
		return background;
	}

	public void InsertRow(DrawContext row, int index)
	{
		rows.Insert(index, row);
	}

	public DrawContext GetSelectedRow()
	{
		return selectedRow;
	}

	public void AddSelectionChanged(ChangeHandler2 handler)
	{
		selectionChanged += handler;
	}

	internal void RaiseItemDraw(ItemDrawArgs e)
	{
		if (itemDraw != null)
			itemDraw(this, e);
	}

	public void SetSelectionMode(RowSelectionMode value)
	{
		selectionMode = value;
	}

	public void SetScrollBarWidth(int value)
	{
		scrollBarWidth = value;
		Invalidate();
	}

	public int GetScrollBarWidth()
	{
		return scrollBarWidth;
	}

	/// <summary>Rows moved by one Up/Down key press.</summary>
	public void SetScrollStep(int value)
	{
		scrollStep = value;
	}

	public void SetScrollBarVisible(bool value)
	{
		scrollBarVisible = value;
		Invalidate();
	}

	/// <summary>True when scroll bars are allowed and the rows are taller than the list.</summary>
	public bool IsScrollBarVisible()
	{
		return scrollBarVisible && GetContentHeight() > Height;
	}

	public void SetShowSelection(bool value)
	{
		showSelection = value;
		if (selectedRow != null)
			selectedRow.IsFixedSize(value);
		Invalidate();
	}

	public bool IsScaled()
	{
		return false;
	}

	public bool IsHighlightScaled()
	{
		return false;
	}

	public int GetHighlightOffset()
	{
		return 0;
	}

	public bool IsDesignerBackground()
	{
		return DesignMode;
	}

	public bool UseGradient()
	{
		return background.GetGradientEndColor() != Color.Transparent;
	}

	public bool IsRightToLeft()
	{
		return RightToLeft == RightToLeft.Yes;
	}

	public CellBase GetFocusedCell()
	{
		return null;
	}

	public DrawContext GetActiveContext()
	{
		return selectedRow;
	}

	internal Graphics GetGraphics()
	{
		if (graphics == null)
			graphics = CreateGraphics();
		return graphics;
	}

	/// <summary>Text of a cell cut short, shown as a tooltip over its marker.</summary>
	public void AddTooltipArea(Rectangle area, string text)
	{
		tooltipAreas[area] = text;
	}

	internal void SetContentBounds(Rectangle bounds)
	{
		contentBounds = bounds;
	}

	internal CallList GetRenderer()
	{
		return this;
	}

	/// <summary>Repaints the rows drawn with the template.</summary>
	internal void Invalidate(ItemListView template)
	{
		Invalidate();
	}

	public void BeginUpdate()
	{
		updateCount++;
	}

	public void EndUpdate()
	{
		if (updateCount > 0)
			updateCount--;
		if (updateCount == 0)
			Invalidate();
	}

	internal void HandleTemplateChanged(object sender, ChangeKind kind, object args)
	{
		if (kind != ChangeKind.Repaint)
		{
			foreach (DrawContext row in rows)
				row.ClearCaches();
		}
		if (updateCount == 0)
			Invalidate();
	}

	internal void HandleRowsChanged()
	{
		if (updateCount == 0)
			Invalidate();
	}

	/// <summary>A removed selected row (null: all rows) clears the selection.</summary>
	internal void HandleRowRemoved(DrawContext row)
	{
		if (selectedRow != null && (row == null || row == selectedRow))
			Select(null);
		HandleRowsChanged();
	}

	private ItemListView GetTemplate(DrawContext row)
	{
		ItemListView template = row.GetField(fields);
		if (template.itemRenderer == null)
			template.itemRenderer = this;
		return template;
	}

	private int GetContentHeight()
	{
		int height = 0;
		foreach (DrawContext row in rows)
			height += GetTemplate(row).ComputeHeight(row);
		return height;
	}

	/// <summary>The row at a point of the list, or null.</summary>
	public DrawContext HitTest(int x, int y)
	{
		int top = -scrollOffset;
		foreach (DrawContext row in rows)
		{
			int height = GetTemplate(row).ComputeHeight(row);
			if (y >= top && y < top + height)
				return row;
			top += height;
		}
		return null;
	}

	private void Select(DrawContext row)
	{
		if (row == selectedRow)
			return;
		if (selectedRow != null)
			selectedRow.IsFixedSize(false);
		selectedRow = row;
		if (row != null && showSelection)
			row.IsFixedSize(true);
		Invalidate();
		if (selectionChanged != null)
			selectionChanged(this, new ItemEventArgs2());
	}

	private void ScrollTo(int offset)
	{
		int max = Math.Max(0, GetContentHeight() - Height);
		offset = Math.Max(0, Math.Min(offset, max));
		if (offset != scrollOffset)
		{
			scrollOffset = offset;
			Invalidate();
		}
	}

	protected override void OnPaint(PaintEventArgs e)
	{
		Graphics g = e.Graphics;
		g.FillRectangle(GetSolidBrush(BackColor), ClientRectangle);
		tooltipAreas.Clear();
		int width = Width - (IsScrollBarVisible() ? scrollBarWidth : 0);
		int top = -scrollOffset;
		foreach (DrawContext row in rows)
		{
			ItemListView template = GetTemplate(row);
			int height = template.ComputeHeight(row);
			if (top + height > 0 && top < Height)
				template.Paint(g, 0, top, row, width);
			top += height;
		}
		if (IsScrollBarVisible())
		{
			int content = GetContentHeight();
			Rectangle bar = new Rectangle(width, 0, scrollBarWidth, Height);
			g.FillRectangle(GetSolidBrush(SystemColors.ScrollBar), bar);
			int thumb = Math.Max(8, Height * Height / content);
			g.FillRectangle(GetSolidBrush(SystemColors.ControlDark), width + 1, (Height - thumb) * scrollOffset / Math.Max(1, content - Height), scrollBarWidth - 2, thumb);
		}
		if (borderStyle != BorderStyle.None)
			ControlPaint.DrawBorder(g, ClientRectangle, SystemColors.WindowFrame, borderStyle == BorderStyle.FixedSingle ? ButtonBorderStyle.Solid : ButtonBorderStyle.Inset);
		base.OnPaint(e);
	}

	protected override void OnResize(EventArgs e)
	{
		foreach (DrawContext row in rows)
			row.ClearCaches();
		ScrollTo(scrollOffset);
		Invalidate();
		base.OnResize(e);
	}

	protected override void OnMouseDown(MouseEventArgs e)
	{
		dragY = e.Y;
		dragged = false;
		base.OnMouseDown(e);
	}

	protected override void OnMouseMove(MouseEventArgs e)
	{
		if (dragY >= 0 && (dragged || Math.Abs(e.Y - dragY) > 4))
		{
			dragged = true;
			ScrollTo(scrollOffset + dragY - e.Y);
			dragY = e.Y;
		}
		base.OnMouseMove(e);
	}

	/// <summary>A tap that did not scroll selects the row under it.</summary>
	protected override void OnMouseUp(MouseEventArgs e)
	{
		if (dragY >= 0 && !dragged)
		{
			DrawContext row = HitTest(e.X, e.Y);
			if (row != null)
				Select(row);
		}
		dragY = -1;
		base.OnMouseUp(e);
	}

	protected override bool IsInputKey(Keys keyData)
	{
		return keyData == Keys.Up || keyData == Keys.Down || base.IsInputKey(keyData);
	}

	/// <summary>Up and Down move the selection by the scroll step.</summary>
	protected override void OnKeyDown(KeyEventArgs e)
	{
		if ((e.KeyCode == Keys.Up || e.KeyCode == Keys.Down) && rows.Count > 0)
		{
			int index = selectedRow == null ? -1 : rows.IndexOf(selectedRow);
			index += e.KeyCode == Keys.Down ? scrollStep : -scrollStep;
			Select(rows.GetItem(Math.Max(0, Math.Min(rows.Count - 1, index))));
			e.Handled = true;
		}
		base.OnKeyDown(e);
	}

	/// <summary>
	/// Change payload of a template or cell: the template that changed.
	/// </summary>
	public sealed class ChangeArgs : EventArgs
	{
		private ItemListView template;

		public ChangeArgs(ItemListView template)
		{
			this.template = template;
		}

		public ItemListView GetTemplate()
		{
			return template;
		}
	}

	public delegate void CreatedHandler(object sender, object created);
}
