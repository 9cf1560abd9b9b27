/*
 * A user control that shows a row of page wheels from an ItemCollection and keeps the date in
 * pudDate in step with them in both directions. ArrangeItems centres the wheels horizontally
 * before each render, and painting goes through a back bitmap that OnResize drops so the next
 * paint rebuilds it at the new size. Mouse presses are routed to the wheel under the pointer until
 * release. SetCurrentDate pushes the date into the wheels, and OnWheelPageChanged reads the wheels
 * back and raises the edited handlers. AttachItems, run by the constructor and SetItems, wires the
 * collection's events to this panel.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using System.Globalization;
using System.Runtime.CompilerServices;

internal sealed class CalendarPanel : UserControl, ICalendarHost
{
    /// <summary>
    /// Fed by AddChanged and RemoveChanged. It is invoked only from OnWheelPageChanged, when the
    /// date read back from the wheels differs from pudDate.
    /// </summary>
    private EventHandler OnEdited;
    internal static SizeF LastScale;
    private Bitmap backBuffer;
    private Graphics backGraphics;
    /// <summary>
    /// Index of the wheel that received the last press, kept until mouse up so moves and the
    /// release reach the same wheel; -1 means no wheel was hit.
    /// </summary>
    private int pressedIndex = -1;
    /// <summary>
    /// The date the wheels display. The wheel page indexes are derived from it in UpdateWheels and
    /// read back into it in OnWheelPageChanged.
    /// </summary>
    private DateTime pudDate;
    public ItemSource Source;
    public bool Editable;
    public DateTime StartDate;
    public string CaptionText;
    public string ToolTipText;
    public bool IsReadOnly;
    private IContainer components;
    private ItemCollection g_ControlParams = new ItemCollection();
    private LayoutState layout = new LayoutState();
    public DateTime MaxDate = new DateTime(2900, 12, 31);
    public DateTime MinDate = new DateTime(1900, 1, 1);

    public CalendarPanel()
    {
        InitializeComponent();
        AttachItems();
    }

    /// <summary>
    /// Synchronized locks on this instance, so concurrent add and remove calls run one at a time.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void AddChanged(System.EventHandler reqevent)
    {
        OnEdited += reqevent;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void RemoveChanged(System.EventHandler reqevent)
    {
        OnEdited -= reqevent;
    }

    internal Int32 GetSpacing()
    {
        return layout.GetSpacing();
    }

    internal void SetSpacing(Int32 size)
    {
        layout.SetSpacing(size);
    }

    internal Int32 GetPadding()
    {
        return layout.GetPadding();
    }

    internal void SetPadding(Int32 pos)
    {
        layout.SetPadding(pos);
        Invalidate();
    }

    /// <summary>
    /// Default position flag for edit control
    /// </summary>
   public Boolean HasBorder()
   {
       return layout.HasBorder();
   }
   public void SetBorder(Boolean pos) { layout.SetBorder(pos); Invalidate(); }


    internal String GetTitle()
    {
        return layout.GetTitle();
    }
    internal void SetTitle(String text)
    {
        layout.SetTitle(text);
        Invalidate();
    }


    public ItemCollection GetItems()
    {
        return g_ControlParams;
    }
    /// <summary>
    /// Replacing the collection goes through AttachItems so the new items report changes to this
    /// panel and the layout renders them.
    /// </summary>
    public void SetItems(ItemCollection vippieparams)
    {
        g_ControlParams = vippieparams;
        AttachItems();
    }



    private void AttachItems()
    {
        g_ControlParams.AddChanged(new ChangedHandler(OnItemsChanged));
        g_ControlParams.AddPageChanged(new PageScroller.PageChangedHandler(OnWheelPageChanged));
        g_ControlParams.Owner = this;
        layout.SetOwner(this);
        layout.SetItems(g_ControlParams);
    }

    #region ICalendarHost Members
    public void RefreshView() { Refresh(); }
    #endregion

    private void OnItemsChanged(object source, PageEventArgs before)
    {
        Refresh();
    }

    protected override void ScaleControl(SizeF factor, BoundsSpecified specified)
    {
        // Both targets are static, so every panel and every PageScroller shares the factor from
        // the most recent scaling.
        LastScale = factor;
        PageScroller.ScaleFactor = factor;
        base.ScaleControl(factor, specified);
    }

    /// <summary>
    /// Left empty so the background is not erased. RenderFrame fills the whole client area into the
    /// buffer, which is then copied over.
    /// </summary>
    protected override void OnPaintBackground(PaintEventArgs PaintEvent)
    {
        // Do not paint background. DisplayRender do it.
    }

    protected override void OnResize(System.EventArgs e)
    {
        Size size = ClientSize;
        // With a zero dimension the existing buffer and layout are kept. EnsureBuffer would
        // otherwise try to build a bitmap with no area on the next paint.
        if ((size.Width == 0) || (ClientSize.Height == 0))
        {
            base.OnResize(e);
            return;
        }
        // Dropping the bitmap makes EnsureBuffer create one at the new ClientSize on the next
        // paint, along with a fresh Graphics for it.
        if (backBuffer != null)
        {
            backBuffer.Dispose();
            backBuffer = null;
        }
        if (layout != null)
        {
            layout.ResetLayout();
        }
        base.OnResize(e);
    }

    protected override void OnPaint(PaintEventArgs pe)
    {
        EnsureBuffer();           // This part for fast redraw
        // In design mode the frame is drawn straight onto the designer's Graphics instead of the
        // back bitmap.
        if (Site != null && Site.DesignMode)
            backGraphics = pe.Graphics;                    // Desiner graphics in designer mode

        RenderFrame(this.backGraphics);
        pe.Graphics.DrawImage(backBuffer, 0, 0);
        base.OnPaint(pe);
        PaintTracker.EndPaint();
    }

    private void RenderFrame(System.Drawing.Graphics g)
    {
        ArrangeItems();
        layout.Render(g, ClientRectangle);
    }
    /// <summary>
    /// Item heights become Height minus the border inset, and each item is placed at y = inset.
    /// Example: widths 40 and 60 with spacing 4 and Width 120 give totwidth 108 and a start x of
    /// (120-108)/2+4 = 10. The items then land at x 10 and 54.
    /// </summary>
    private void ArrangeItems()
    {
        Int32 totwidth = 0;
        Int32 sidewidth = 0;
        if (layout.HasBorder())
        {
            // With a border, the inset is the padding plus 2. A padding of 3 gives an inset of 5.
            sidewidth = layout.GetPadding() + 2; // +2 wierd workaround
        }
        // sum gui element panels
        for (var i = 0; i < g_ControlParams.Count; i++)
        {
            totwidth += g_ControlParams.GetItem(i).GetWidth() + layout.GetSpacing();
            g_ControlParams.GetItem(i).SetHeight( Height -sidewidth);
        }
        // Start position for rendering
        var ypos = sidewidth;
        // If the items are wider than the control, xpos goes negative and the row starts left of
        // the visible area.
        var xpos = (Width - totwidth);

        xpos /= 2;
        xpos += layout.GetSpacing();

        for (var i = 0; i < g_ControlParams.Count; i++)
        {
            g_ControlParams.GetItem(i).SetLocation(new Point(xpos, ypos));
            xpos += (g_ControlParams.GetItem(i).GetWidth() + layout.GetSpacing());
        }

    }

private void EnsureBuffer()
{
    if (backBuffer==null)
    {
        backBuffer = new Bitmap(ClientSize.Width, ClientSize.Height);
        if (backGraphics != null) { backGraphics.Dispose(); backGraphics = null; }
        backGraphics = Graphics.FromImage(backBuffer);
    }
}

protected override void OnMouseDown(MouseEventArgs e)
{
    // Capture keeps mouse moves and the release coming here even when the pointer leaves the
    // control during a drag.
    Capture = true;                   // So that it does not stop listening until mouseup
    pressedIndex = FindItemAt(e);
    if(pressedIndex >= 0)
    {
        g_ControlParams.GetItem(pressedIndex).BeginMouseDrag(e);
    }
    base.OnMouseDown(e);
}

protected override void OnMouseMove(MouseEventArgs e)
{
    if(pressedIndex >= 0)
    {
        g_ControlParams.GetItem(pressedIndex).UpdateMouseDrag(e);
    }

    base.OnMouseMove(e);

}

    protected override void OnMouseUp(MouseEventArgs e)
    {
        Capture = false;

        if(pressedIndex >= 0)
        {
            g_ControlParams.GetItem(pressedIndex).EndMouseDrag(e);
        }
        pressedIndex = -1;
        base.OnMouseUp(e);
    }

/// <summary>
/// Returns the first wheel whose scaled bounds contain the point, so a press in a gap between
/// wheels starts no drag.
/// </summary>
private int FindItemAt(MouseEventArgs e)
{
    for (var i = 0; i < g_ControlParams.Count; i++)
    {
        if (g_ControlParams.GetItem(i).GetScaledBounds().Contains( e.X, e.Y))
        {
            return i;
        }
    }
    return -1;
}

internal void ShowAt(Boolean visible, int x, int y)
{
// Hiding leaves Left and Top unchanged, and only showing takes focus.
if(visible)
{
    Left = x;
    Top = y;
    BringToFront();
    Focus();
}
Visible = visible;
}

protected override void OnLostFocus(System.EventArgs e)
{
base.OnLostFocus (e);
}


    #region Date Wheel
    public DateTime GetCurrentDate()
{
    return pudDate;
}
/// <summary>
/// The title becomes the culture's name for the weekday. OnEdited is not raised on this path.
/// </summary>
public void SetCurrentDate(DateTime date)
{
    pudDate = date;
    SetTitle(DateTimeFormatInfo.CurrentInfo.DayNames[(int)date.DayOfWeek]);

    UpdateWheels();

}

/// <summary>
/// Each wheel's page index is computed from pudDate by its column kind. Day and Month are
/// zero-based, and Year counts from 1900, matching MinDate. Minute uses five-minute steps, so 37
/// maps to page 7.
/// </summary>
private void UpdateWheels()
{
    for (var i = 0; i < g_ControlParams.Count; i++)
    {
        PageScroller jbi = g_ControlParams.GetItem(i);
        ColumnKind jgh = jbi.GetProvider();
        switch (jgh)
        {
            case ColumnKind.Day:
            {
                jbi.SetPageIndexSilently(pudDate.Day - 1);
                break;
            }
            case ColumnKind.Month:
            {
                jbi.SetPageIndexSilently(pudDate.Month - 1);
                break;
            }
            case ColumnKind.Year:
            {
                jbi.SetPageIndexSilently(pudDate.Year - 1900);
                break;
            }
            case ColumnKind.Hour:
            {
                String format = System.Globalization.DateTimeFormatInfo.CurrentInfo.ShortTimePattern;
                // A short time pattern beginning with "h" means a 12-hour clock, so 15 maps to 15
                // % 12 = 3 while 12 stays 12. With 23, no valid hour exceeds it, so the hour is
                // used as is.
                int hourratio = format.StartsWith("h") ? 12 : 23;
                int hours = pudDate.Hour > hourratio ? pudDate.Hour % hourratio : pudDate.Hour;           
                jbi.SetPageIndexSilently(hours);
                break;
            }
            case ColumnKind.Minute:
            {
                jbi.SetPageIndexSilently(pudDate.Minute/5);
                break;
            }
            case ColumnKind.AmPm:
            {
                // Only hours 13 to 23 select page 1, so 12 lands on page 0.
                jbi.SetPageIndexSilently( (pudDate.Hour>12) ? 1 : 0 );
                break;
            }
        }
    }
}        

/// <summary>
/// A wheel turned by the user: the date is read back from the wheels, the reverse of
/// UpdateWheels. A day past the end of the month gives the month's last day.
/// </summary>
private void OnWheelPageChanged(object sender, PageEventArgs e)
{
    // Starting from pudDate lets columns missing from the row keep their current values.
    int year = pudDate.Year, month = pudDate.Month, day = pudDate.Day, hour = pudDate.Hour, minute = pudDate.Minute;
    bool pm = false;
    for (var i = 0; i < g_ControlParams.Count; i++)
    {
        PageScroller jbi = g_ControlParams.GetItem(i);
        switch (jbi.GetProvider())
        {
            case ColumnKind.Day: day = jbi.GetPageIndex() + 1; break;
            case ColumnKind.Month: month = jbi.GetPageIndex() + 1; break;
            case ColumnKind.Year: year = jbi.GetPageIndex() + 1900; break;
            case ColumnKind.Hour: hour = jbi.GetPageIndex(); break;
            case ColumnKind.Minute: minute = jbi.GetPageIndex() * 5; break;
            case ColumnKind.AmPm: pm = jbi.GetPageIndex() == 1; break;
        }
    }
    // For PM, hours below 12 are moved up by 12, so 3 becomes 15.
    if (pm && hour < 12)
        hour += 12;
    // The day is clamped to the month length. A day wheel at 31 with February 2023 gives 28.
    day = Math.Min(day, DateTime.DaysInMonth(year, month));
    // The wheels carry no seconds, so the old seconds and sub-second ticks are added back from
    // pudDate.
    DateTime date = new DateTime(year, month, day, hour, minute, 0).AddTicks(pudDate.Ticks % TimeSpan.TicksPerMinute);
    // When nothing changed, the title update and the handler call are skipped.
    if (date == pudDate)
        return;
    pudDate = date;
    SetTitle(DateTimeFormatInfo.CurrentInfo.DayNames[(int)date.DayOfWeek]);
    if (OnEdited != null)
        OnEdited(this, EventArgs.Empty);
}
    #endregion //Date Wheel

    #region Dispose
    protected override void Dispose(bool disposing)
    {
        // components is always created in InitializeComponent, so with disposing true each item
        // releases its resources and the collection is emptied.
        if (disposing && (components != null))
        {
            components.Dispose();

            if (g_ControlParams != null)
            {
                for (int i = 0; i < g_ControlParams.Count; i++)
                    g_ControlParams.GetItem(i).ReleaseResources();

                g_ControlParams.Clear();
            }
        }
        base.Dispose(disposing);
    }
    #endregion

    #region Component Designer generated code

    private void InitializeComponent()
    {
        components = new System.ComponentModel.Container();
        AutoScaleMode = AutoScaleMode.Dpi;
    }



    #endregion
}
