using System;
using System.Globalization;
using System.Linq;
using System.Drawing;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;

public class CalendarTests
{
    static void Pump(Func<bool> done)
    {
        for (int i = 0; i < 400 && !done(); i++) { Application.DoEvents(); Thread.Sleep(5); }
    }

    static void Raise(Control control, string handler, EventArgs e)
    {
        control.GetType().GetMethod(handler, BindingFlags.NonPublic | BindingFlags.Instance)
            .Invoke(control, new object[] { e });
    }

    static void Mouse(Control control, string handler, int x, int y)
    {
        Raise(control, handler, new MouseEventArgs(MouseButtons.Left, 1, x, y, 0));
    }

    static void Key(Control control, Keys key)
    {
        Raise(control, "OnKeyUp", new KeyEventArgs(key));
    }

    // A calendar dropped down below its picker, the way the picker opens it; weeks start on Sunday.
    static CalendarControl DropDown(Form form, DateTime date)
    {
        var host = new CalendarHost { Bounds = new Rectangle(10, 10, 150, 20) };
        var calendar = new CalendarControl();
        form.Controls.Add(host);
        form.Controls.Add(calendar);
        form.Show();
        calendar.SetWeekStart(WeekStartDay.Sunday);
        calendar.SetDisplayDate(date);
        calendar.ShowAt(true, host.Left, host.Bottom, Color.White, Color.Black, host);
        Application.DoEvents();
        return calendar;
    }

    // The grid cell of a day of March 2024 (the grid starts on Sunday 25 February).
    static Point MarchCell(int day)
    {
        int index = day + 4;
        return new Point(6 + (index % 7) * 23 + 5, 43 + (index / 7) * 15 + 4);
    }

    [Fact]
    public void CalendarDropsDownBelowItsPickerAndEnterClosesIt()
    {
        var form = new Form { ClientSize = new Size(240, 320) };
        CalendarControl calendar = DropDown(form, new DateTime(2024, 3, 10));

        Assert.True(calendar.Visible);
        Assert.Equal(new Point(10, 30), calendar.Location);
        Key(calendar, Keys.Enter);
        Assert.False(calendar.Visible);
        form.Dispose();
    }

    [Fact]
    public void ThePickersDropDownButtonOpensTheCalendarBelowItAndAPickedDayBecomesItsValue()
    {
        var form = new Form { ClientSize = new Size(240, 320) };
        var host = new CalendarHost { Bounds = new Rectangle(10, 10, 150, 20), Value = new DateTime(2024, 3, 10) };
        form.Controls.Add(host);
        form.Show();
        Application.DoEvents();

        Mouse(host, "OnMouseDown", host.Width - 5, 10);
        CalendarControl calendar = form.Controls.OfType<CalendarControl>().Single();
        calendar.SetWeekStart(WeekStartDay.Sunday);
        Assert.True(calendar.Visible);
        Assert.Equal(new Point(10, 30), calendar.Location);
        Point cell = MarchCell(20);
        Mouse(calendar, "OnMouseDown", cell.X, cell.Y);
        Mouse(calendar, "OnMouseUp", cell.X, cell.Y);

        Assert.Equal(new DateTime(2024, 3, 20), host.Value);
        form.Dispose();
    }

    [Fact]
    public void ArrowKeysMoveIntoTheNextMonthWhileTheDeviceMonthKeyDoesNothingOffTheDevice()
    {
        var form = new Form { ClientSize = new Size(240, 320) };
        CalendarControl calendar = DropDown(form, new DateTime(2024, 1, 29));
        int changes = 0;
        calendar.AddDateChangedHandler((s, e) => changes++);

        Key(calendar, Keys.Down);
        Assert.Equal(new DateTime(2024, 2, 5), calendar.GetDisplayDate());
        Key(calendar, CalendarControl.NextMonthKey);
        Assert.Equal(new DateTime(2024, 2, 5), calendar.GetDisplayDate());
        Key(calendar, Keys.Up);
        Assert.Equal(new DateTime(2024, 1, 29), calendar.GetDisplayDate());
        Assert.Equal(2, changes);
        form.Dispose();
    }

    [Fact]
    public void APickedDayRaisesDateChangedWithThatDayAndCloses()
    {
        var form = new Form { ClientSize = new Size(240, 320) };
        CalendarControl calendar = DropDown(form, new DateTime(2024, 3, 10));
        var picked = DateTime.MinValue;
        calendar.AddDateChangedHandler((s, e) => picked = ((CalendarControl)s).GetDisplayDate());

        Point cell = MarchCell(20);
        Mouse(calendar, "OnMouseDown", cell.X, cell.Y);
        Mouse(calendar, "OnMouseUp", cell.X, cell.Y);

        Assert.Equal(new DateTime(2024, 3, 20), picked);
        Assert.False(calendar.Visible);

        // Weeks starting on Saturday: Friday 1 March ends the first row.
        calendar = DropDown(form, new DateTime(2024, 3, 10));
        calendar.SetWeekStart(WeekStartDay.Saturday);
        Mouse(calendar, "OnMouseDown", 6 + 6 * 23 + 5, 43 + 4);
        Mouse(calendar, "OnMouseUp", 6 + 6 * 23 + 5, 43 + 4);
        Assert.Equal(new DateTime(2024, 3, 1), calendar.GetDisplayDate());
        form.Dispose();
    }

    [Fact]
    public void ADayPastTheMaximumIsRefusedAndTheRangeMustStayInsideThePickersRange()
    {
        var form = new Form { ClientSize = new Size(240, 320) };
        CalendarControl calendar = DropDown(form, new DateTime(2024, 3, 10));
        calendar.SetMaxDate(new DateTime(2024, 3, 15));

        Point cell = MarchCell(20);
        Mouse(calendar, "OnMouseDown", cell.X, cell.Y);
        Mouse(calendar, "OnMouseUp", cell.X, cell.Y);

        Assert.Equal(new DateTime(2024, 3, 10), calendar.GetDisplayDate());
        Key(calendar, Keys.Down);
        Assert.Equal(new DateTime(2024, 3, 10), calendar.GetDisplayDate());
        Assert.Throws<ArgumentException>(() => calendar.SetMinDate(new DateTime(2024, 3, 16)));
        Assert.Throws<ArgumentException>(() => calendar.SetMinDate(CalendarHost.MinimumDate.AddDays(-1)));
        form.Dispose();
    }

    [Fact]
    public void WheelPickerSnapsADragToTheNearestPageAndRaisesPageChanged()
    {
        var form = new Form { ClientSize = new Size(240, 200) };
        var panel = new CalendarPanel { Bounds = new Rectangle(0, 0, 240, 100) };
        form.Controls.Add(panel);
        var columns = new DateTimeColumns();
        columns.FillMinutes();
        PageScroller minutes = columns.MinuteList();
        panel.GetItems().Add(minutes);
        form.Show();
        Application.DoEvents();
        minutes.SetPageIndex(0);
        int changes = 0;
        minutes.AddPageChanged((s, e) => changes++);

        // A slow drag up by 27 px (1.35 rows of 20) is released: the wheel snaps to row 1.
        Rectangle r = minutes.GetScaledBounds();
        Mouse(panel, "OnMouseDown", r.X + 5, 50);
        Mouse(panel, "OnMouseMove", r.X + 5, 23);
        Thread.Sleep(150);
        Mouse(panel, "OnMouseUp", r.X + 5, 23);
        Pump(() => minutes.GetOffset() == 20);

        Assert.Equal(20, minutes.GetOffset());
        Assert.Equal(1, minutes.GetPageIndex());
        Assert.True(changes > 0);
        form.Dispose();
    }

    [Fact]
    public void WheelPickerTakesItsDateAndTitleFromTheTurnedWheels()
    {
        var panel = new CalendarPanel();
        var columns = new DateTimeColumns();
        columns.FillDays();
        columns.FillMonths();
        columns.FillYears();
        panel.GetItems().Add(columns.DayList());
        panel.GetItems().Add(columns.MonthList());
        panel.GetItems().Add(columns.YearList());
        panel.SetCurrentDate(new DateTime(2026, 1, 13));
        int changes = 0;
        panel.AddChanged((s, e) => changes++);

        columns.DayList().SetPageIndex(30);
        Assert.Equal(new DateTime(2026, 1, 31), panel.GetCurrentDate());
        Assert.Equal(DateTimeFormatInfo.CurrentInfo.DayNames[(int)DayOfWeek.Saturday], panel.GetTitle());

        // Turning 31 January to February gives the month's last day.
        columns.MonthList().SetPageIndex(1);
        Assert.Equal(new DateTime(2026, 2, 28), panel.GetCurrentDate());
        Assert.Equal(2, changes);
    }

    [Fact]
    public void DayWheelDisablesDaysPastTheMonthAndStepsBackToTheLastDay()
    {
        var columns = new DateTimeColumns();
        columns.FillDays();
        columns.FillYears();
        columns.FillMonths();
        columns.YearList().SetPageIndex(2023 - 1900);
        columns.DayList().SetPageIndex(30);

        columns.MonthList().SetPageIndex(1);

        Assert.False(columns.DayList().GetItems()[28].IsEnabled());
        Assert.True(columns.DayList().GetItems()[27].IsEnabled());
        Assert.Equal(27, columns.DayList().GetPageIndex());
    }

    [Fact]
    public void DataRowRecordRefusesAValueSetOfAnotherLength()
    {
        var table = new System.Data.DataTable();
        table.Columns.Add("Name", typeof(string));
        table.Columns.Add("Number", typeof(string));
        var record = new DataRowRecord(table.Rows.Add("Ann", "100"));

        Assert.Throws<ArgumentException>(() => record.LoadFromCollection(new[] { "only one" }));
    }
}
