/*
 * Keeps a list of OptionValue rows and a pixel offset into it, with five rows per visible height,
 * and scrolls that offset by drag and by timed animation. The offset (top) and current row
 * (topRow) move together: SetOffset derives the row from the offset, while SetPageIndex,
 * ClampPageIndex and SetHeight derive the offset from the row. Drags go to a ScrollBehavior whose
 * deltas move the offset directly. On release, or when a pan completes, StartScroll animates the
 * remainder to a row boundary on a one-millisecond timer. Redraws go through Changed subscribers,
 * or to Owner while panning, and row changes through PageChanged subscribers.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using System.Drawing;

internal sealed class PageScroller
{
    private ChangedHandler evtHandler;
    private PageScroller.PageChangedHandler onBarChanged;
    internal ICalendarHost Owner;

    // Mono calls ScaleControl only when a form scales by a factor other than 1, so the factor
    // starts at 1.
    internal static SizeF ScaleFactor = new SizeF(1f, 1f);

    private ColumnKind elemKind;
    private List<OptionValue> elements = new List<OptionValue>();
    private int topRow;
    private int top;
    private Font elementFont;
    /// <summary>
    /// Overwritten from elements.Count by every GetItemCount call.
    /// </summary>
    private int totalElementCount;
    /// <summary>
    /// Wrapping flag, exposed as IsWrapping and SetWrapping; when set, offsets and indexes wrap
    /// instead of clamping.
    /// </summary>
    private bool rendered;
    private Rectangle rect;
    private int topMargin;
    private Timer moveTimer;
    /// <summary>
    /// Pixels left in the current animation; animDir holds its direction, 1 or -1.
    /// </summary>
    private int animDist;
    private int animDir;
    private ScrollBehavior scrollBehavior;
    private bool IsExecuted;
    /// <summary>
    /// Row height in pixels; SetHeight resets it to a fifth of the height.
    /// </summary>
    private int elementHeight = 20;

    public PageScroller()
    {
        topRow = 0;
        top = 0;
        elementFont = new Font(ResourceStrings.GetString(410322382), 11f, FontStyle.Bold);
        moveTimer = new Timer();
        moveTimer.Interval = 1;
        moveTimer.Tick += new EventHandler(scrollTimerTick);
        // Creates the ScrollBehavior that the drag methods call into.
        constructor();
    }

    #region Events

    internal void AddChanged(ChangedHandler value)
    {
        evtHandler = (ChangedHandler)Delegate.Combine(evtHandler, value);
    }

    internal void RemoveChanged(ChangedHandler value)
    {
        evtHandler = (ChangedHandler)Delegate.Remove(evtHandler, value);
    }

    protected void RaiseChanged()
    {
        if (evtHandler != null)
        {
            evtHandler(this, new PageEventArgs(this));
        }
    }

    internal void AddPageChanged(PageScroller.PageChangedHandler value)
    {
        onBarChanged = (PageScroller.PageChangedHandler)Delegate.Combine(onBarChanged, value);
    }

    internal void RemovePageChanged(PageScroller.PageChangedHandler value)
    {
        onBarChanged = (PageScroller.PageChangedHandler)Delegate.Remove(onBarChanged, value);
    }

    internal void RaisePageChanged()
    {
        if (onBarChanged != null)
        {
            onBarChanged(this, new PageEventArgs(this));
        }
    }

    #endregion

    /// <summary>
    /// Only the width is scaled by ScaleFactor; location and height stay as set.
    /// </summary>
    internal Rectangle GetScaledBounds()
    {
        Rectangle rect = this.rect;
        rect.Width = (int)((float)rect.Width * ScaleFactor.Width);
        return rect;
    }

    internal void SetBounds(Rectangle value)
    {
        this.rect = value;
    }

    internal int GetTopMargin()
    {
        return topMargin;
    }

    internal void SetTopMargin(int value)
    {
        topMargin = value;
    }

    internal bool IsReady()
    {
        return IsExecuted;
    }

    internal ColumnKind GetProvider()
    {
        return elemKind;
    }

    internal void SetProvider(ColumnKind value)
    {
        elemKind = value;
    }

    internal int GetOffset()
    {
        return top;
    }

    /// <summary>
    /// Without wrapping, the value is clamped to 0..(count-1) x row height. With wrapping,
    /// out-of-range values are reduced modulo count x row height - 1. With 10 rows of 20 pixels,
    /// unwrapped -5 gives 0 and 200 gives 180, while wrapped -30 gives 169 and 210 gives 11. A
    /// changed offset sets the row to offset / row height and raises PageChanged.
    /// </summary>
    internal void SetOffset(int value)
    {
        int maxValue;
        if (rendered)
        {
            maxValue = GetItemCount() * elementHeight - 1;
        }
        else
        {
            maxValue = (GetItemCount() - 1) * elementHeight;
        }
        if (value < 0)
        {
            if (!rendered)
            {
                value = 0;
            }
            else
            {
                value %= maxValue;
                if (value < 0)
                {
                    value += maxValue;
                }
            }
        }
        if (value > maxValue)
        {
            if (!rendered)
            {
                value = maxValue;
            }
            else
            {
                value %= maxValue;
            }
        }

        if (top == value) return;

        top = value;
        topRow = top / elementHeight;

        RaisePageChanged();
    }

    public bool IsWrapping()
    {
        return rendered;
    }

    public void SetWrapping(bool value)
    {
        rendered = value;
    }

    public int GetPageIndex()
    {
        return topRow;
    }

    /// <summary>
    /// Moves the row to an enabled row in range and raises both Changed and PageChanged.
    /// SetPageIndexSilently does the same without events.
    /// </summary>
    public void SetPageIndex(int value)
    {
        if (topRow == value) return;

        topRow = value;
        ClampPageIndex();
        InvalidateView();
        RaisePageChanged();
    }

    internal void SetPageIndexSilently(int value)
    {
        if (topRow == value) return;

        topRow = value;
        ClampPageIndex();
    }

    /// <summary>
    /// Walks back from the current row past disabled rows, then clamps to 0..count-1 and sets the
    /// offset to that row's start. For example, with rows 3 and 4 disabled, a request for row 4
    /// gives row 2 and offset 40 at 20 pixels. Returns true when any correction applied; with an
    /// empty list the row ends as -1.
    /// </summary>
    internal bool ClampPageIndex()
    {
        bool changed = false;
        while (topRow >= 0 && topRow < elements.Count && !elements[topRow].IsEnabled())
        {
            topRow--;
            top = topRow * elementHeight;
            changed = true;
        }
        if (topRow < 0)
        {
            topRow = 0;
            changed = true;
        }
        if (topRow >= GetItemCount())
        {
            topRow = GetItemCount() - 1;
            changed = true;
        }
        // The offset follows the row set by SetPageIndex, so a drag starts from the row shown.
        top = topRow * elementHeight;
        return changed;
    }

    public string GetCurrentText()
    {
        // Empty when the row is out of range, as after ClampPageIndex on an empty list.
        if (elements == null || topRow >= elements.Count || topRow < 0)
        {
            return string.Empty;
        }
        return elements[topRow].GetValue();
    }

    internal List<OptionValue> GetItems()
    {
        return elements;
    }

    public Font GetFont()
    {
        return elementFont;
    }

    public void SetFont(Font value)
    {
        elementFont = value;
        InvalidateView();
    }

    public int GetWidth()
    {
        return (int)((float)rect.Width * ScaleFactor.Width);
    }

    public void SetWidth(int value)
    {
        rect.Width = value;
        InvalidateView();
    }

    public int GetHeight()
    {
        return rect.Height;
    }

    /// <summary>
    /// Five rows fill the height and the margin centres them: height 103 gives rows of 20 and a
    /// margin of (103 - 100) / 2 = 1. The offset is recomputed so the current row stays in place.
    /// </summary>
    internal void SetHeight(int value)
    {
        if (rect.Height != value)
        {
            rect.Height = value;
            elementHeight = value / 5;
            top = topRow * elementHeight;
            topMargin = (rect.Height - GetPageSize() * 5) / 2;
        }
    }

    public Point GetLocation()
    {
        return rect.Location;
    }

    internal void SetLocation(Point value)
    {
        rect.Location = value;
    }

    public int GetPageSize()
    {
        return elementHeight;
    }

    /// <summary>
    /// Unlike SetHeight, this leaves the offset and margin as they are.
    /// </summary>
    public void SetPageSize(int value)
    {
        elementHeight = value;
    }

    public int GetItemCount()
    {
        totalElementCount = elements.Count;
        return totalElementCount;
    }

    internal void SetItemCount(int value)
    {
        totalElementCount = value;
    }

    internal void InvalidateView()
    {
        RaiseChanged();
    }

    /// <summary>
    /// While Owner is set, it repaints instead of the Changed subscribers being raised.
    /// </summary>
    private void RefreshOwner()
    {
        if (Owner != null)
        {
            Owner.RefreshView();
            return;
        }
        InvalidateView();
    }

    /// <summary>
    /// With wrapping, an index up to one count outside the range is shifted by one count; with 5
    /// rows, -1 reads row 4 and 6 reads row 1. Without wrapping, an out-of-range index returns an
    /// empty string with both flags false.
    /// </summary>
    public string GetItemText(int iIndex, out bool readOnly, out bool enabled)
    {
        readOnly = false;
        enabled = false;
        if (rendered && GetItemCount() > 0)
        {
            if (iIndex < 0)
            {
                iIndex += GetItemCount();
            }
            if (iIndex >= GetItemCount())
            {
                iIndex -= GetItemCount();
            }
        }
        else
        {
            if (iIndex < 0 || iIndex >= elements.Count)
            {
                return string.Empty;
            }
        }
        readOnly = elements[iIndex].IsReadOnly();
        enabled = elements[iIndex].IsEnabled();
        return elements[iIndex].GetValue();
    }

    /// <summary>
    /// Returns iCount entries for a non-negative iCount. With wrapping, indexes wrap fully by
    /// modulo; otherwise out-of-range positions get a blank OptionValue. With 5 rows, start -2 and
    /// count 4 give rows 3, 4, 0, 1 when wrapped, or two blanks then rows 0 and 1 when not.
    /// </summary>
    public List<OptionValue> GetItemRange(int iStartIndex, int iCount)
    {
        List<OptionValue> list = new List<OptionValue>();
        int num = iStartIndex + iCount;
        for (int index = iStartIndex; index < num; index++)
        {
            int index2 = index;
            if (rendered && GetItemCount() > 0)
            {
                if (index2 < 0)
                {
                    index2 %= GetItemCount();
                    if (index2 < 0)
                    {
                        index2 += GetItemCount();
                    }
                }
                else if (index2 >= GetItemCount())
                {
                    index2 %= GetItemCount();
                }
            }
            else if (index2 < 0 || index2 >= elements.Count)
            {
                list.Add(new OptionValue());
                continue;
            }
            list.Add(elements[index2]);
        }
        return list;
    }

    internal void ReleaseResources()
    {
        if (elementFont != null)
        {
            elementFont.Dispose();
            elementFont = null;
        }
        if (elements != null)
        {
            elements.Clear();
        }
    }

    /// <summary>
    /// Sets animDist to the distance to the next row boundary in the movement direction; any
    /// movement other than 1 goes backward. With snap, a distance over half a row reverses to the
    /// nearer boundary: rows of 20, offset 45 and movement 1 give 15, reversed to 5 back to 40.
    /// Without snap, an offset already on a boundary still moves one full row forward.
    /// </summary>
    internal void StartScroll(int movement, bool snap)
    {
        animDir = movement;
        int num = GetPageSize();
        int num2 = GetOffset();
        int num3 = GetPageIndex();
        if (animDir == 1)
        {
            animDist = Math.Abs((num3 + 1) * num - num2);
            if (snap && animDist > num / 2)
            {
                animDir = -1;
                animDist = num - animDist;
            }
        }
        else
        {
            animDist = Math.Abs(num3 * num - num2);
            if (snap && animDist > num / 2)
            {
                animDir = 1;
                animDist = num - animDist;
            }
        }
        moveTimer.Enabled = true;
    }

    private void scrollTimerTick(object sender, EventArgs e)
    {
        // Moves 2 pixels per tick at a scale factor of 1, or 3 at 1.5, never past the remaining
        // distance.
        int num = (int)(2f * ScaleFactor.Height);
        if (num > animDist)
        {
            num = animDist;
        }
        SetOffset(GetOffset() + animDir * num);
        InvalidateView();
        animDist -= num;
        // At the end the timer stops and the row is corrected to an enabled row; events fire again
        // only if that correction moved it.
        if (animDist <= 0)
        {
            moveTimer.Enabled = false;
            if (ClampPageIndex())
            {
                InvalidateView();
                RaisePageChanged();
            }
        }
    }

    private void stopScrollTimer()
    {
        moveTimer.Enabled = false;
        animDist = 0;
    }

    #region Scrolling and events

    private void constructor()
    {
        // Created once; disconnected() removes the handlers with new delegate instances, which
        // Delegate.Remove matches by target and method.
        if (scrollBehavior == null)
        {
            scrollBehavior = new ScrollBehavior(this);
            scrollBehavior.AddCompleted(new EventHandler(onPanCompleted));
            scrollBehavior.AddScrolled(new ScrollBehavior.ScrollHandler(onBarPanned));
        }
    }

    private void disconnected()
    {
        if (scrollBehavior != null)
        {
            scrollBehavior.RemoveCompleted(new EventHandler(onPanCompleted));
            scrollBehavior.RemoveScrolled(new ScrollBehavior.ScrollHandler(onBarPanned));
            scrollBehavior.SetOwner((PageScroller)null);
            scrollBehavior.Close();
            scrollBehavior = null;
        }
    }

    private void onBarPanned(object sender, ScrollBehavior.ScrollArgs e)
    {
        SetOffset(GetOffset() + e.GetDelta());
        // A zero delta counts as forward; the later animation continues in this direction.
        animDir = e.GetDelta() >= 0 ? 1 : -1;
        RefreshOwner();
    }

    private void onPanCompleted(object sender, EventArgs e)
    {
        // Continues in the last pan direction to the next row boundary, without snapping back.
        StartScroll(animDir, false);
    }

    internal void BeginMouseDrag(MouseEventArgs e)
    {
        // Stops any running animation so the drag starts from the current offset.
        stopScrollTimer();
        scrollBehavior.TouchDown(e.X, e.Y);
    }

    internal void UpdateMouseDrag(MouseEventArgs e)
    {
        scrollBehavior.TouchMove(e.X, e.Y);
    }

    internal void EndMouseDrag(MouseEventArgs e)
    {
        bool panned = false;
        // If TouchUp returns false, the offset is snapped to the nearer row boundary here.
        panned = scrollBehavior.TouchUp(e.X, e.Y);
        if (!panned)
        {
            initScrollTimer(e);
        }
    }

    private void initScrollTimer(MouseEventArgs e)
    {
        StartScroll(animDir, true);
    }

    #endregion

    public delegate void PageChangedHandler(object sender, PageEventArgs e);
}
