using System;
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

    static void Mouse(Control control, string handler, int x, int y)
    {
        control.GetType().GetMethod(handler, BindingFlags.NonPublic | BindingFlags.Instance)
            .Invoke(control, new object[] { new MouseEventArgs(MouseButtons.Left, 1, x, y, 0) });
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
}
