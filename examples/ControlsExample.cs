// The control library on one form: what a caller writes to create, feed and show each control.
// Build and start: see README ("Controls example").
using System;
using System.Drawing;
using System.Windows.Forms;

static class ControlsExample
{
    [STAThread]
    static void Main()
    {
        Form form = new Form { Text = "Controls example", ClientSize = new Size(240, 300) };
        TabControl tabs = new TabControl { Dock = DockStyle.Fill };
        form.Controls.Add(tabs);

        // A property list: items in two sections, each closed by a TabStrip2.
        GroupedListControl properties = new GroupedListControl { Dock = DockStyle.Fill };
        properties.SetItemLayout(ItemLayout.Large);
        TextEditor name = new TextEditor();
        name.SetCaption("Name");
        name.SetValue("Ann");
        NumericPropertyItem count = new NumericPropertyItem();
        count.SetCaption("Count");
        count.SetValue(3m);
        TabStrip2 first = new TabStrip2();
        first.SetCaption("Person");
        DateTimeCell when = new DateTimeCell();
        when.SetCaption("When");
        when.SetValue(DateTime.Today);
        BindableComboBox route = new BindableComboBox();
        route.SetCaption("Route");
        route.SetStringItems(new string[] { "gsm", "sip", "auto" });
        route.SetValue("sip");
        CheckBox active = new CheckBox();
        active.SetCaption("Active");
        active.ThreeState(false);
        active.CheckState(CheckState.Checked);
        TabStrip2 second = new TabStrip2();
        second.SetCaption("Options");
        foreach (BarItem item in new BarItem[] { name, count, first, when, route, active, second })
            properties.GetItems().Add(item);
        AddPage(tabs, "Properties", properties);

        // A date picker that drops down the calendar, and a wheel picker of day, month and year.
        CalendarHost picker = new CalendarHost { Bounds = new Rectangle(10, 10, 200, 20) };
        picker.SetFormatStyle(DateFormatKind2.Short);
        CalendarPanel wheels = new CalendarPanel { Bounds = new Rectangle(0, 40, 232, 130) };
        wheels.SetBorder(true);
        wheels.SetPadding(16);
        DateTimeColumns columns = new DateTimeColumns();
        columns.FillDays();
        columns.FillMonths();
        columns.FillYears();
        wheels.GetItems().Add(columns.DayList());
        wheels.GetItems().Add(columns.MonthList());
        wheels.GetItems().Add(columns.YearList());
        wheels.SetCurrentDate(DateTime.Today);
        wheels.AddChanged((s, e) => form.Text = wheels.GetCurrentDate().ToLongDateString());
        AddPage(tabs, "Dates", picker, wheels);

        // An image strip with a few blank-image items, and a simple list.
        ScrollingImageView strip = new ScrollingImageView { Bounds = new Rectangle(0, 0, 232, 60) };
        for (int i = 0; i < 6; i++)
        {
            LayoutItem image = new LayoutItem();
            image.Image(new Bitmap(50, 40));
            image.ImageScaling(ItemKind.Label);
            image.Text((i + 1).ToString());
            strip.GetItems().Add(image);
        }
        ItemListControl list = new ItemListControl { Bounds = new Rectangle(0, 70, 232, 150) };
        foreach (string entry in new string[] { "Ann", "Bob", "Carl", "Dora", "Eve" })
            list.GetItems().Add(entry);
        AddPage(tabs, "Lists", strip, list);

        Application.Run(form);
    }

    static void AddPage(TabControl tabs, string title, params Control[] controls)
    {
        TabPage page = new TabPage(title);
        page.Controls.AddRange(controls);
        tabs.TabPages.Add(page);
    }
}
