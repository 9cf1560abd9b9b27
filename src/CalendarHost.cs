using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;

/// <summary>
/// The date or time picker part of DateTimeInput (one for the date, one for the time of day),
/// built on the desktop DateTimePicker. The check box stands for "has a value" when null is
/// allowed. CalendarControl reads its date range and reports the drop-down's focus loss to it.
/// </summary>
internal class CalendarHost : DateTimePicker
{
    /// <summary>Earliest and latest date a picker takes.</summary>
    public static DateTime MinimumDate = DateTimePicker.MinimumDateTime;
    public static DateTime MaximumDate = DateTimePicker.MaximumDateTime;

    /// <summary>Cell sizes of the drop-down calendar, rescaled with the display DPI.</summary>
    internal static class CellMetrics
    {
        public static Size CellSpacing = new Size(2, 2);
        public static int TitleWidth = 30;
    }

    /// <summary>The "now" button of the drop-down; pressing it sets the value to now.</summary>
    internal sealed class NowButton
    {
        private bool visible;
        public void SetVisible(bool value) { visible = value; }
    }

    private EventHandler checkedChanged;
    private DateTime startTime;
    private DateTime endTime;
    private double timeStep;
    private bool editing;
    private string nullText = string.Empty;
    private NowButton nowButton = new NowButton();
    private CalendarControl calendar;

    public void SetFormatStyle(DateFormatKind2 style)
    {
        switch (style)
        {
            case DateFormatKind2.Long: Format = DateTimePickerFormat.Long; break;
            case DateFormatKind2.Short: Format = DateTimePickerFormat.Short; break;
            case DateFormatKind2.Time: Format = DateTimePickerFormat.Time; break;
            case DateFormatKind2.CustomTime:
                Format = DateTimePickerFormat.Custom;
                CustomFormat = DateTimeFormatInfo.CurrentInfo.ShortTimePattern;
                ShowUpDown = true;
                break;
            default: Format = DateTimePickerFormat.Custom; break;
        }
    }

    public void SetCustomFormat(string format) { CustomFormat = format; }

    /// <summary>The time list runs from start to end in steps of step minutes.</summary>
    public void SetStartTime(DateTime value) { startTime = value; }
    public void SetEndTime(DateTime value) { endTime = value; }
    public void SetTimeStep(double minutes) { timeStep = minutes; }

    public void AddValueChanged(EventHandler handler) { ValueChanged += handler; }
    public void AddCheckedChanged(EventHandler handler) { checkedChanged += handler; }

    public void SelectFirstField() { Focus(); }
    public void SelectLastField() { Focus(); }

    /// <summary>True while a field of the picker is being edited (its drop-down is open).</summary>
    public bool IsEditing() { return editing; }
    public void SetEditing(bool value) { editing = value; }

    protected override void OnDropDown(EventArgs e) { editing = true; base.OnDropDown(e); }
    protected override void OnCloseUp(EventArgs e) { editing = false; base.OnCloseUp(e); }

    /// <summary>
    /// The drop-down button opens the project's calendar just below the picker, in place of the
    /// desktop one. It is added to the form only now that the form is shown: Mono keeps a control
    /// added and hidden before its form had a window off-screen.
    /// </summary>
    protected override void OnMouseDown(MouseEventArgs e)
    {
        if (ShowUpDown || e.X < ClientSize.Width - SystemInformation.VerticalScrollBarWidth - 2) { base.OnMouseDown(e); return; }
        if (calendar == null)
        {
            calendar = new CalendarControl();
            calendar.AddDateChangedHandler(delegate { SetValue(calendar.GetDisplayDate()); SetChecked(true); });
            calendar.VisibleChanged += delegate { if (!calendar.Visible) OnCloseUp(EventArgs.Empty); };
            FindForm().Controls.Add(calendar);
        }
        Point below = calendar.Parent.PointToClient(PointToScreen(new Point(0, Height)));
        calendar.SetDisplayDate(Value.Date);
        OnDropDown(EventArgs.Empty);
        calendar.ShowAt(true, below.X, below.Y, CalendarMonthBackground, CalendarForeColor, this);
    }

    /// <summary>Without the check box (null not allowed) a picker always has a value.</summary>
    public bool IsChecked() { return !ShowCheckBox || Checked; }

    public void SetChecked(bool value)
    {
        if (ShowCheckBox && Checked != value)
        {
            Checked = value;
            if (checkedChanged != null) checkedChanged(this, EventArgs.Empty);
        }
    }

    public void SetHasValue(bool value) { SetChecked(value); }

    public void SetAllowNull(bool value) { ShowCheckBox = value; }

    public void SetNullText(string value) { nullText = value; }

    public DateTime GetValue() { return Value; }

    /// <summary>The value is kept inside the picker's range.</summary>
    public void SetValue(DateTime value)
    {
        if (value < MinDate) value = MinDate;
        if (value > MaxDate) value = MaxDate;
        Value = value;
    }

    public void HidePicker() { Hide(); }

    public NowButton GetNowButton() { return nowButton; }

    public void SetMinDate(DateTime value) { MinDate = value; }
    public void SetMaxDate(DateTime value) { MaxDate = value; }

    public void SetShowUpDown(bool value) { ShowUpDown = value; }

    /// <summary>The drop-down button is the picker's; the up-down look replaces it when hidden.</summary>
    public void SetShowButton(bool value) { if (!value) ShowUpDown = true; }

    /// <summary>The drop-down calendar lost the focus: the picker reports its own focus loss.</summary>
    internal void OnCalendarLostFocus(EventArgs e) { OnLostFocus(e); }
}
