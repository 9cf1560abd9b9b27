/*
 * Builds and refreshes six scrolling picker columns for a date and time: day, month, year, hour,
 * minute and AM/PM. Each Fill method creates its PageScroller on first use, clears and refills its
 * items, then moves the page index to today's or the current time's value. The day column depends
 * on the other two date columns: a month page change calls UpdateDaysInMonth, which reads the
 * selected month and year and disables day entries past that month's length. UpdateDaysInMonth
 * returns early while days, months or years is still null, so all three must be filled before it
 * has any effect.
 */
using System;
using System.Text;
using System.Globalization;

internal sealed class DateTimeColumns
{
    public DateTimeColumns()
    {
    }

    private PageScroller days;
    public PageScroller DayList()
    {
        return days;
    }
    public void DayList(PageScroller value)
    {
        days = value;
    }
    private PageScroller months;
    public PageScroller MonthList()
    {
        return months;
    }
    public void MonthList(PageScroller value)
    {
        months = value;
    }
    private PageScroller years;
    public PageScroller YearList()
    {
        return years;
    }
    public void YearList(PageScroller value)
    {
        years = value;
    }
    private PageScroller hours;
    public PageScroller HourList()
    {
        return hours;
    }
    public void HourList(PageScroller value)
    {
        hours = value;
    }
    private PageScroller minutes;
    public PageScroller MinuteList()
    {
        return minutes;
    }
    public void MinuteList(PageScroller value)
    {
        minutes = value;
    }
    private PageScroller amPm;
    public PageScroller AmPmList()
    {
        return amPm;
    }
    public void AmPmList(PageScroller value)
    {
        amPm = value;
    }
    /// <summary>
    /// Number of valid days for the selected month and year; it starts at 31 so a first FillDays
    /// enables every entry, and UpdateDaysInMonth replaces it later.
    /// </summary>
    private int daysInMonth = 31;

    public void FillDays()
    {
        if (days == null)
        {
            days = new PageScroller();
            days.SetWidth(40);
            days.SetProvider(ColumnKind.Day);
        }
        days.GetItems().Clear();
        bool enabled = true;
        bool selected = false;
        Int32 today = System.DateTime.Today.Day;
        // Always 31 items, so day n sits at index n - 1, which is why the page index is today - 1;
        // once day passes daysInMonth, enabled stays false for the rest of the loop.
        for (Int32 day = 1; day <= 31; day++)
        {
            if (today == day)
            {
                selected = true;
            }
            else
            {
                selected = false;
            }
            if (day > daysInMonth)
            {
                enabled = false;
            }
            days.GetItems().Add(new OptionValue(day.ToString(), enabled, selected));
        }
        days.SetPageIndex(today - 1);
        days.SetWrapping(true);
    }

    public void FillMonths()
    {
        if (months == null)
        {
            months = new PageScroller();
            months.SetWidth(100);
            months.SetProvider(ColumnKind.Month);
        }
        months.GetItems().Clear();
        bool enabled = true;
        bool selected = false;
        Int32 currentMonth = System.DateTime.Today.Month - 1;
        // In .NET, MonthNames holds thirteen entries, the last empty for twelve-month calendars,
        // so Length - 1 yields twelve names with index 0 as January, matching Month - 1.
        for (Int32 month = 0; month < DateTimeFormatInfo.CurrentInfo.MonthNames.Length - 1; month++)
        {
            string monthName = DateTimeFormatInfo.CurrentInfo.MonthNames[month];
            if (currentMonth == month)
            {
                selected = true;
            }
            else
            {
                selected = false;
            }
            months.GetItems().Add(new OptionValue(monthName, enabled, selected));
        }
        months.SetPageIndex(currentMonth);
        months.SetWrapping(true);
        // From here on, each month page change recalculates which days are valid.
        months.AddPageChanged(new PageScroller.PageChangedHandler(OnMonthChanged));
    }

    private void OnMonthChanged(object sender, PageEventArgs e)
    {
        UpdateDaysInMonth();
    }

    public void UpdateDaysInMonth()
    {
        if (days == null || months == null || years == null)
            return;
        
        // The page index is zero-based while calendar months are one-based, so page 1 becomes
        // month 2.
        Int32 monthIndex = months.GetPageIndex() + 1;
        // The year is parsed from the year column's current text, which relies on that text being
        // a plain number as FillYears writes it.
        Int32 year = Convert.ToInt32(years.GetCurrentText());
        daysInMonth = DateTimeFormatInfo.CurrentInfo.Calendar.GetDaysInMonth(year, monthIndex);
        Int32 count = days.GetItems().Count;
        for (Int32 index = 0; index < count; index++)
        {
            // Enabled only when index < daysInMonth; for February 2023, daysInMonth is 28, so
            // indexes 28 to 30 (days 29 to 31) are disabled.
            days.GetItems()[index].SetEnabled(((index >= daysInMonth) ? 0 : 1) != 0);
        }
        // When ClampPageIndex reports true, the view is redrawn and PageChanged listeners are told
        // of the new day.
        if (days.ClampPageIndex())
        {
            days.InvalidateView();
            days.RaisePageChanged();
        }
    }

    public void FillYears()
    {
        if (years == null)
        {
            years = new PageScroller();
            years.SetWidth(60);
            years.SetProvider(ColumnKind.Year);
        }
        years.GetItems().Clear();
        bool enabled = true;
        bool selected = false;
        Int32 currentYear = System.DateTime.Today.Year;
        // 201 entries from 1900 through 2100; the index is the year minus 1900, so 2024 selects
        // index 124.
        for (Int32 year = 1900; year <= 2100; year++)
        {
            if (currentYear == year)
            {
                selected = true;
            }
            else
            {
                selected = false;
            }
            years.GetItems().Add(new OptionValue(year.ToString(), enabled, selected));
        }
        years.SetPageIndex(currentYear - 1900);
    }

    public void FillHours()
    {
        if (hours == null)
        {
            hours = new PageScroller();
            hours.SetWidth(50);
            hours.SetProvider(ColumnKind.Hour);
        }
        hours.GetItems().Clear();
        string pattern = System.Globalization.DateTimeFormatInfo.CurrentInfo.ShortTimePattern;
        // num is the highest hour listed, 12 or 23, chosen by whether the short time pattern
        // starts with the resource string.
        int num = pattern.StartsWith(ResourceStrings.GetString(410357181)) ? 12 : 23;
        for (int i = 0; i <= num; i++)
        {
            String s = string.Format(ResourceStrings.GetString(410357156), i);
            hours.GetItems().Add(new OptionValue(s));
        }
        hours.SetWrapping(true);
        // Hours above num are reduced modulo num: with num 12, hour 15 gives index 3, while hour
        // 12 stays at 12.
        int value = System.DateTime.Now.Hour <= num ? System.DateTime.Now.Hour : System.DateTime.Now.Hour % num;
        hours.SetPageIndex(value);
    }

    public void FillMinutes()
    {
        if (minutes == null)
        {
            minutes = new PageScroller();
            minutes.SetWidth(50);
            minutes.SetProvider(ColumnKind.Minute);
        }
        minutes.GetItems().Clear();
        // Twelve entries in five-minute steps, 0 through 55.
        for (int j = 0; j < 60; j += 5)
        {
            String s = string.Format(ResourceStrings.GetString(410357156), j);
            minutes.GetItems().Add(new OptionValue(s));
        }
        // Integer division rounds down to the listed step: minute 37 gives index 7, the entry for
        // 35.
        minutes.SetPageIndex(System.DateTime.Now.Minute / 5);
        minutes.SetWrapping(true);
    }

    public void FillAmPm()
    {
        if (amPm == null)
        {
            amPm = new PageScroller();
            amPm.SetWidth(50);
            amPm.SetProvider(ColumnKind.AmPm);
        }
        amPm.GetItems().Clear();
        
        string am = DateTimeFormatInfo.CurrentInfo.AMDesignator;
        string pm = DateTimeFormatInfo.CurrentInfo.PMDesignator;

        amPm.GetItems().Add(new OptionValue(am));
        amPm.GetItems().Add(new OptionValue(pm));

        // Index 0 holds the AM designator, so any hour before 12 selects it.
        amPm.SetPageIndex(System.DateTime.Now.Hour < 12 ? 0 : 1);
    }
}
