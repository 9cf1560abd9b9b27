/*
 * Draws a single-selection list of objects as text rows into an off-screen bitmap and copies that
 * bitmap to the screen. Row height is measured from the font with a sample string whenever it is
 * needed, and the visible row count is the client height divided by it. Clicks and the Up and Down
 * keys set the selection through SetSelectedIndex, which clamps it and notifies subscribers. A
 * child VScrollBar, shown only when items outnumber visible rows, holds the first row drawn.
 */
using System;
using System.Drawing;
using System.Collections;
using System.Windows.Forms;

internal sealed class ItemListControl : System.Windows.Forms.UserControl
{
    /// <summary>
    /// Selected row, or -1 for none.
    /// </summary>
    private int iIndex = -1;

    private Bitmap backBuffer;
    private Graphics bufferGraphics;
    private System.Collections.ArrayList items;
    private VScrollBar scrollBar;
    private SolidBrush sbBackground;
    private SolidBrush sbForeground;
    private SolidBrush sbSelectedForeground;
    private EventHandler evtHandler;

    public ItemListControl()
    {
        items = new System.Collections.ArrayList();
        scrollBar = new VScrollBar();
        scrollBar.Visible = false;
        scrollBar.ValueChanged += new EventHandler(scrollBar_ValueChanged);
        scrollBar.Value = 0;
        Controls.Add(scrollBar);

        sbForeground = new SolidBrush(ForeColor);
        sbSelectedForeground = new SolidBrush(SystemColors.HighlightText);
        sbBackground = new SolidBrush(SystemColors.Highlight);
        BorderStyle = BorderStyle.FixedSingle;
    }

    #region Events

    public void AddSelectionChanged(EventHandler value)
    {
        evtHandler = (EventHandler)Delegate.Combine(evtHandler, value);
    }

    public void RemoveSelectionChanged(EventHandler value)
    {
        evtHandler = (EventHandler)Delegate.Remove(evtHandler, value);
    }

    #endregion

    #region Public Methods

    public void ClearItems()
    {
        items.Clear();
        iIndex = -1;
    }

    /// <summary>
    /// A row below the view becomes the bottom row, and a row above it becomes the top row. For
    /// example, Value 0, five visible rows and iRow 7 give Value 0 + 7 - 4 = 3, showing rows 3 to
    /// 7.
    /// </summary>
    public void EnsureVisible(int iRow)
    {
        SizeF sizef = CreateGraphics().MeasureString("Kalum", Font);
        Size size = sizef.ToSize();
        int iFontHeight = size.Height;
        Size size2 = ClientSize;
        int num = size2.Height / iFontHeight;
        if (iRow >= scrollBar.Value + num)
        {
            // Raising Maximum first keeps the new Value inside the range the scroll bar accepts.
            scrollBar.Maximum = Math.Max(scrollBar.Maximum, items.Count - 1);
            scrollBar.Value += iRow - (scrollBar.Value + num - 1);
        }
        if (iRow >= 0 && iRow < scrollBar.Value)
        {
            scrollBar.Value += iRow - scrollBar.Value;
        }
        Invalidate();
    }

    public ArrayList GetItems()
    {
        return items;
    }

    public int GetSelectedIndex()
    {
        return iIndex;
    }

    /// <summary>
    /// Clamps to 0..Count-1, so an empty list yields -1. Only a real change stores the index,
    /// raises the event and repaints.
    /// </summary>
    public void SetSelectedIndex(int iIndex)
    {
        if (iIndex < 0)
        {
            iIndex = 0;
        }
        if (iIndex >= items.Count)
        {
            iIndex = items.Count - 1;
        }
        if (this.iIndex != iIndex)
        {
            this.iIndex = iIndex;
            OnSelectedIndexChanged(this, new EventArgs());
            Invalidate();
        }
    }
    #endregion

    #region Private Methods

    protected void OnSelectedIndexChanged(object sender, EventArgs e)
    {
        if (evtHandler != null)
        {
            evtHandler(sender, e);
        }
    }

    /// <summary>
    /// Empty because OnPaint covers the whole client area from the back buffer.
    /// </summary>
    protected override void OnPaintBackground(PaintEventArgs e)
    {
    }

    protected override void OnPaint(PaintEventArgs e)
    {
        // The buffer is sized to ClientSize and rebuilt only when that size changes.
        if (backBuffer == null || backBuffer.Width != ClientSize.Width || backBuffer.Height != ClientSize.Height)
        {
            if (bufferGraphics != null) bufferGraphics.Dispose();
            if (backBuffer != null) backBuffer.Dispose();
            backBuffer = new Bitmap(ClientSize.Width, ClientSize.Height);
            bufferGraphics = Graphics.FromImage(backBuffer);
        }

        // The brush was made from ForeColor at construction, so later ForeColor changes are copied
        // here.
        if (sbForeground.Color != ForeColor)
        {
            sbForeground.Color = ForeColor;
        }

        bufferGraphics.Clear(this.BackColor);
        SizeF sizef = bufferGraphics.MeasureString("Kalum", Font);
        Size size = sizef.ToSize();
        int iFontHeight = size.Height;
        Size size2 = ClientSize;
        int iNumberOfItems = size2.Height / iFontHeight;
        int num = items.Count;
        if (iNumberOfItems < num)
        {
            // 13 pixels at 96 DPI, scaled by DPI; 144 DPI gives 19.5, truncated to 19.
            scrollBar.Width = (int)(13f * CreateGraphics().DpiX / 96f);
            scrollBar.Height = ClientSize.Height;
            scrollBar.Top = 0;
            scrollBar.Left = ClientSize.Width - scrollBar.Width;
            scrollBar.Minimum = 0;
            // With LargeChange set to the visible rows, the highest reachable Value is Maximum -
            // LargeChange + 1. So 20 items and 6 rows allow Values 0 to 14, with the last page
            // ending on the last item.
            scrollBar.Maximum = num - 1;
            scrollBar.SmallChange = 1;
            scrollBar.LargeChange = iNumberOfItems;
            scrollBar.Visible = true;
        }
        else
        {
            scrollBar.Visible = false;
            // If Value was non-zero, this raises ValueChanged and so another repaint.
            scrollBar.Value = 0;
        }
        int y = 0;
        // Draws one row beyond the whole rows that fit, so a partly visible bottom row still
        // shows.
        for (int i = scrollBar.Value; i < scrollBar.Value + iNumberOfItems + 1 && i < items.Count; i++)
        {
            object o = items[i];
            if (iIndex == i)
            {
                bufferGraphics.FillRectangle(sbBackground, 0, y, ClientSize.Width - 1, iFontHeight);
            }
            bufferGraphics.DrawString(o.ToString(), Font, (iIndex == i) ? sbSelectedForeground : sbForeground, 3f, (float)y);
            y += iFontHeight;
        }
        e.Graphics.DrawImage(backBuffer, 0, 0);
    }

    protected override void OnMouseDown(MouseEventArgs e)
    {
        SizeF sizef = CreateGraphics().MeasureString("Kalum", Font);
        Size size = sizef.ToSize();
        int num = size.Height;
        // For example, Y 40, row height 15 and Value 3 give row 2 + 3 = 5; clicks below the last
        // item are clamped to it.
        int num2 = e.Y / num + scrollBar.Value;
        SetSelectedIndex(num2);
        base.OnMouseDown(e);
    }

    protected override bool IsInputKey(Keys keyData)
    {
        // Up and Down count as input keys so they reach OnKeyDown rather than moving focus.
        return keyData == Keys.Up || keyData == Keys.Down || base.IsInputKey(keyData);
    }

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
        // Runs for every key, so any key press brings the selection into view.
        EnsureVisible(GetSelectedIndex());
        base.OnKeyDown(e);
    }

    private void scrollBar_ValueChanged(object sender, EventArgs e)
    {
        Invalidate();
    }

    #endregion
}
