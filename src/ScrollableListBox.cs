/*
 * Owner-drawn list that paints the string form of each ArrayList item, one row per item, into an
 * off-screen bitmap and copies that bitmap to the screen. Row height comes from measuring a sample
 * string in the control's font. A vertical scroll bar appears only when the items outnumber the
 * whole rows that fit, and its Value is the index of the first drawn row. Clicks and Up/Down keys
 * select items through SetSelectedIndex, which clamps the index, raises the selection event on a
 * change and repaints; after a key press, EnsureVisible scrolls the selection into view.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using System.Drawing;

internal sealed class ScrollableListBox : UserControl
{
    internal ScrollableListBox()
    {
        container = new ArrayList();

        vScrollBar1 = new VScrollBar();
        vScrollBar1.Visible = false;
        vScrollBar1.ValueChanged += new EventHandler(vScrollBar1_ValueChanged);
        vScrollBar1.Value = 0;
        this.Controls.Add(vScrollBar1);

        this.BackColor = System.Drawing.SystemColors.Window;
        this.ForeColor = System.Drawing.SystemColors.WindowText;
        this.fgBrush = new System.Drawing.SolidBrush(this.ForeColor);
        this.fgSelBrush = new System.Drawing.SolidBrush(System.Drawing.SystemColors.HighlightText);
        this.bgSelBrush = new System.Drawing.SolidBrush(System.Drawing.SystemColors.Highlight);
        this.BorderStyle = BorderStyle.FixedSingle;
        this.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
    }

    private EventHandler selectedIndexChanged;
    /// <summary>
    /// -1 means no selection.
    /// </summary>
    private int selectedIndex = -1;
    private Bitmap bufferBitmap;
    private System.Drawing.Graphics bufferGraphics;
    private ArrayList container;
    private VScrollBar vScrollBar1;
    private System.Drawing.SolidBrush fgBrush;
    private System.Drawing.SolidBrush fgSelBrush;
    private System.Drawing.SolidBrush bgSelBrush;

    #region Events

    public void AddSelectionChanged(EventHandler handler)
    {
        selectedIndexChanged += handler;
    }

    public void RemoveSelectionChanged(EventHandler handler)
    {
        selectedIndexChanged -= handler;
    }

    #endregion

    #region Overrides

    protected override void Dispose(bool disposing)
    {
        if (disposing)
        {
            if (bufferBitmap != null)
            {
                bufferBitmap.Dispose();
            }
            bufferBitmap = null;

            if (bufferGraphics != null)
            {
                bufferGraphics.Dispose();
            }
            bufferGraphics = null;

            if (container != null)
            {
                container.Clear();
            }
            container = null;

            if (vScrollBar1 != null)
            {
                vScrollBar1.Dispose();
            }
            vScrollBar1 = null;

            if (fgBrush != null)
            {
                fgBrush.Dispose();
            }
            if (fgSelBrush != null)
            {
                fgSelBrush.Dispose();
            }
            fgSelBrush = null;
            if (bgSelBrush != null)
            {
                bgSelBrush.Dispose();
            }
            bgSelBrush = null;
        }

        base.Dispose(disposing);
    }

    /// <summary>
    /// Left empty so the background is not erased before OnPaint, which covers the whole client
    /// area from the buffer. This avoids flicker.
    /// </summary>
    protected override void OnPaintBackground(PaintEventArgs e)
    {
    }

    protected override void OnPaint(PaintEventArgs e)
    {
        // Rebuilds the buffer when it is missing or the client size has changed, disposing the old
        // Graphics before its bitmap.
        if ((bufferBitmap == null) ||
            (bufferBitmap.Width != ClientSize.Width) ||
            (bufferBitmap.Height != ClientSize.Height))
        {

            if (bufferGraphics != null)
            {
                bufferGraphics.Dispose();
            }
            bufferGraphics = null;

            if (bufferBitmap != null)
            {
                bufferBitmap.Dispose();
            }
            bufferBitmap = null;
            bufferBitmap = new Bitmap(this.ClientSize.Width, this.ClientSize.Height);
            bufferGraphics = Graphics.FromImage(bufferBitmap);
        }

        // if the forecolor changed we must update the brush
        if (this.fgBrush.Color != this.ForeColor)
        {
            this.fgBrush.Color = this.ForeColor;
        }

        bufferGraphics.Clear(this.BackColor);
        // numPossible counts whole rows; for example, client height 100 and row height 14 give 7.
        SizeF size = bufferGraphics.MeasureString("Hj", this.Font);
        Size dim = size.ToSize();
        int stringHeight = dim.Height;
        int numPossible = this.ClientSize.Height / stringHeight;
        int numVisible = container.Count;

        // Maximum is the last index and LargeChange the page size, so the user can scroll to at
        // most Count - numPossible. With 20 items and 7 rows, Value ranges from 0 to 13, and at 13
        // the rows shown are 13 to 19.
        if (numPossible < numVisible)
        {
            int width = 13;

            if (NativeMethods2.IsWindowsCE())
            {
                width = 5;
            }

            // The width is 13, or 5 on Windows CE, scaled by horizontal DPI relative to 96; at 192
            // DPI, 13 becomes 26.
            vScrollBar1.Width = (int)(width * this.CreateGraphics().DpiX / 96f);
            vScrollBar1.Height = this.ClientSize.Height;
            vScrollBar1.Top = 0;
            vScrollBar1.Left = (this.ClientSize.Width) - vScrollBar1.Width;
            vScrollBar1.Minimum = 0;
            vScrollBar1.Maximum = numVisible - 1;
            vScrollBar1.SmallChange = 1;
            vScrollBar1.LargeChange = numPossible;
            vScrollBar1.Visible = true;
        }
        else
        {
            vScrollBar1.Visible = false;
            vScrollBar1.Value = 0;
        }

        int yPos = 0;

        // Draws one row beyond the whole rows so that a partly visible last row is also painted,
        // and stops at the end of the list.
        for (int i = vScrollBar1.Value; i < vScrollBar1.Value + numPossible + 1 && i < container.Count; i++)
        {
            object item = container[i];
            if (selectedIndex == i)
            {
                bufferGraphics.FillRectangle(this.bgSelBrush, 0, yPos, this.ClientSize.Width - 1, stringHeight);
            }
            bufferGraphics.DrawString(item.ToString(), this.Font, (selectedIndex == i) ? fgSelBrush : fgBrush, 3, yPos);
            yPos += stringHeight;
        }

        e.Graphics.DrawImage(bufferBitmap, 0, 0);
    }

    /// <summary>
    /// Maps the click's Y to a row using the scroll offset: row height 14, Y 30 and Value 5 select
    /// index 7. Because SetSelectedIndex clamps, a click below the last item selects the last item.
    /// </summary>
    protected override void OnMouseDown(MouseEventArgs e)
    {
        SizeF size = this.CreateGraphics().MeasureString("Hj", this.Font);
        Size dim = size.ToSize();
        int stringHeight = dim.Height;
        Int32 newSelIndex = e.Y / stringHeight + vScrollBar1.Value;
        SetSelectedIndex(newSelIndex);

        base.OnMouseDown(e);
    }

    /// <summary>
    /// Up and Down are reported as input keys so that they reach OnKeyDown instead of moving focus.
    /// </summary>
    protected override bool IsInputKey(Keys keyData)
    {
        return keyData == Keys.Up || keyData == Keys.Down || base.IsInputKey(keyData);
    }

    /// <summary>
    /// With no selection, either key selects index 0, because of clamping. EnsureVisible runs after
    /// every key, not only arrows.
    /// </summary>
    protected override void OnKeyDown(KeyEventArgs e)
    {
        if (e.KeyCode == Keys.Up)
        {
            SetSelectedIndex(GetSelectedIndex() - 1);
        }
        if (e.KeyCode == Keys.Down)
        {
            SetSelectedIndex(GetSelectedIndex() + 1);
        }

        EnsureVisible(GetSelectedIndex());
        base.OnKeyDown(e);
    }

    void vScrollBar1_ValueChanged(object sender, EventArgs e)
    {
        this.Invalidate();
    }

    #endregion

    #region Public Methods

    /// <summary>
    /// The selection event is not raised and no repaint is requested here.
    /// </summary>
    public void ClearItems()
    {
        container.Clear();
        selectedIndex = -1;
    }

    public void EnsureVisible(int id)
    {
        SizeF size = this.CreateGraphics().MeasureString("Hj", this.Font);
        Size dim = size.ToSize();
        int stringHeight = dim.Height;
        int numVisible = (this.ClientSize.Height / stringHeight);

        // When the item is below the window, it becomes the last visible row: Value 0, 7 rows and
        // id 9 give Value 3, showing rows 3 to 9. Maximum is raised first so the new Value stays
        // in range even if OnPaint never set it.
        if (id >= (vScrollBar1.Value + numVisible))
        {
            vScrollBar1.Maximum = Math.Max(vScrollBar1.Maximum, container.Count - 1);
            vScrollBar1.Value += (id - (vScrollBar1.Value + numVisible - 1));
        }

        // When the item is above the window, it becomes the first visible row. A negative id
        // leaves the scroll position unchanged.
        if (id >= 0 && id < vScrollBar1.Value)
        {
            vScrollBar1.Value += (id - vScrollBar1.Value);
        }

        this.Invalidate();
    }

    #endregion

    #region Item Access

    /// <summary>
    /// Returns the live list, so changes made to it appear at the next repaint.
    /// </summary>
    public ArrayList GetItems()
    {
        return container;
    }

    public int GetSelectedIndex()
    {
        return this.selectedIndex;
    }

    /// <summary>
    /// Clamps value to 0 through Count - 1, so an empty list yields -1. The event is raised and a
    /// repaint requested only when the index actually changes.
    /// </summary>
    public void SetSelectedIndex(int value)
    {
        if (value < 0)
        {
            value = 0;
        }
        if (value >= container.Count)
        {
            value = container.Count - 1;
        }

        if (this.selectedIndex != value)
        {
            this.selectedIndex = value;
            this.OnSelectionChanged(new EventArgs());
            this.Invalidate();
        }
    }
    #endregion

    #region Protected Methods

    protected void OnSelectionChanged(EventArgs e)
    {
        if (selectedIndexChanged != null)
        {
            this.selectedIndexChanged(this, e);
        }
    }

    #endregion
}
