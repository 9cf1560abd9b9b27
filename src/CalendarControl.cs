/*
 * Draws a drop-down month calendar into an off-screen bitmap and lets the user pick a day by mouse
 * or keyboard, change month with the header buttons or a month menu, change year in an inline
 * editor, and pick today or a time mode from the footer. The public get/set methods store settings
 * in private fields and call Invalidate, and OnPaint rebuilds the picture from those fields.
 * CalculateFirstVisibleDate fixes the first cell of a 6 by 7 grid, FillVisibleDates fills its 42
 * dates, and the Draw methods paint the header, grid, marks and footer. Mouse, menu, editor and
 * footer choices go through SetDate, which checks the min/max range and raises the date and
 * time-mode events, while arrow moves inside one month assign the date directly. ShowAt stores the
 * CalendarHost that gets focus back when the popup closes and hears about focus loss.
 */
#pragma warning disable 1591

using System;
using System.Collections;
using System.Drawing;
using System.Data;
using System.Windows.Forms;
using System.Globalization;

/// <summary>
/// Layout is kept in unscaled units (see CalendarLayout) and multiplied by the integer scale factor
/// wherever it is drawn or hit-tested.
/// </summary>
internal sealed class CalendarControl : UserControl {
    /// <summary>
    /// Brushes and fonts must exist before anything reads the color or font properties, so
    /// InitializeDrawingObjects runs first.
    /// </summary>
    internal CalendarControl() {
        InitializeDrawingObjects();

        // Integer division of the horizontal DPI by 96 truncates: 96 dpi gives 1, 192 dpi gives 2,
        // and 144 dpi also gives 1.
        this.scale = (int)(this.CreateGraphics().DpiX / 96);
        CreateMonthMenu();
        CreateYearEditor();

        this.Visible = true;
        this.Location = new Point(0, 0);
        // 164 by 152 (135 + 12 + 5) is the unscaled size with the date footer and without week
        // numbers or the time line; UpdateSize recomputes and scales it whenever the control is
        // resized.
        this.ClientSize = new Size(164, CalendarLayout.footerOrigin.Y + 12 + 5);
        this.gradientHeader = false;
        NativeMethods2.SetNativeFlags(this, NativeMethods2.ControlState.Normal);
    }

    #region Public Events

    /// <summary>
    /// The three delegates are plain fields, so these add/remove pairs stand in for public events;
    /// dismissed is raised by Dismiss, dateChanged by SetDate and arrow moves, timeModeChanged by
    /// SetDate.
    /// </summary>
    public void AddDismissedHandler(EventHandler handler) { this.dismissed += handler; }
    public void RemoveDismissedHandler(EventHandler handler) { this.dismissed -= handler; }
    public void AddDateChangedHandler(EventHandler handler) { this.dateChanged += handler; }
    public void RemoveDateChangedHandler(EventHandler handler) { this.dateChanged -= handler; }
    public void AddTimeModeChangedHandler(EventHandler handler) { this.timeModeChanged += handler; }
    public void RemoveTimeModeChangedHandler(EventHandler handler) { this.timeModeChanged -= handler; }

    #endregion

    #region Public Fields

    // for keyboard support
    public static System.Windows.Forms.Keys PreviousMonthKey = System.Windows.Forms.Keys.NumPad8;
    public static System.Windows.Forms.Keys NextMonthKey = System.Windows.Forms.Keys.NumPad9;
    /// <summary>
    /// These static keys are shared by every instance and are compared with the released key in
    /// OnKeyUp; MonthMenuKey there calls ShowYearEditor.
    /// </summary>
    public static System.Windows.Forms.Keys MonthMenuKey = System.Windows.Forms.Keys.D0;
    public static System.Windows.Forms.Keys TodayKey = System.Windows.Forms.Keys.D5;
    public static System.Windows.Forms.Keys YearEditKey = System.Windows.Forms.Keys.D2;
    /// <summary>
    /// Both suffixes are appended to the footer texts in DrawFooter, for every instance.
    /// </summary>
    public static string DateSuffix = string.Empty;
    public static string TimeSuffix = string.Empty;

    #endregion

    #region Public Properties, Fields, Events

    #region Overridden Properties

    /// <summary>
    /// Falls back to the system color while the brush is null, as it is before
    /// InitializeDrawingObjects and after Dispose; the setter only recolors backBrush.
    /// </summary>
    public override Color BackColor {
        get { return backBrush == null ? SystemColors.Window : backBrush.Color; }
        set {
            if (value != backBrush.Color) {
                backBrush.Color = value;
                Invalidate();
            }
        }
    }

    /// <summary>
    /// Setting a null font lets base.Font return the ambient font, and the bold font is then
    /// rebuilt from that value instead of from null.
    /// </summary>
    public override Font Font {
        get { return base.Font; }
        set {
            if (value != Font) {
                base.Font = value;
                // boldFont draws the title, day initials, footer and marked dates, so it follows
                // every font change with the same name and size.
                if (value == null) { boldFont = new Font(Font.Name, Font.Size, FontStyle.Bold); }
                else { boldFont = new Font(value.Name, value.Size, FontStyle.Bold); }
                Invalidate();
            }
        }
    }

    public override Color ForeColor {
        get { return foreBrush == null ? SystemColors.WindowText : foreBrush.Color; }
        set {
            if (value != foreBrush.Color) {
                foreBrush.Color = value;
                Invalidate();
            }
        }
    }

    #endregion

    #region Public Color Methods - Header, HeaderText

    public Color GetHeaderColor() { return this.headerBrush.Color; }
    public void SetHeaderColor(Color value) { if (value != this.headerBrush.Color) { this.headerBrush.Color = value; this.Invalidate(); } }

    public Color GetHeaderTextColor() { return this.headerTextBrush.Color; }
    public void SetHeaderTextColor(Color value) { if (value != this.headerTextBrush.Color) { this.headerTextBrush.Color = value; this.Invalidate(); } }

    #endregion

    #region Other Public Methods - GradientHeader, DisabledTextColor, DayInitials

    public bool GetGradientHeader() { return this.gradientHeader; }
    public void SetGradientHeader(bool value) { if (this.gradientHeader != value) { this.gradientHeader = value; this.Invalidate(); } }

    public Color GetDisabledTextColor() { return this.disabledTextBrush.Color; }
    public void SetDisabledTextColor(Color value) {
        if (value != this.disabledTextBrush.Color) {
            this.disabledTextBrush.Color = value;
            this.Invalidate();
        }
    }

    public string GetDayInitials() { return this.dayInitials; }
    public void SetDayInitials(string value) { if (this.dayInitials != value) { this.dayInitials = value; this.Invalidate(); } }

    #endregion

    #region Public Methods - WeekStart, WeekRule

    public WeekStartDay GetWeekStart() { return this.weekStart; }
    public void SetWeekStart(WeekStartDay value) {
        if (value != this.weekStart) {
            this.weekStart = value;
            // Changing the week start does not change the month, so the cachedMonth check in
            // DrawDays would keep the old grid; the first cell and the 42 dates are recomputed
            // here instead.
            this.CalculateFirstVisibleDate();
            this.FillVisibleDates();
            Invalidate();
        }
    }
    /// <summary>
    /// Reports a value worth persisting only when the week start differs from Default, which means
    /// the culture's first day of the week.
    /// </summary>
    protected bool ShouldSerializeWeekStart() { if (this.weekStart == WeekStartDay.Default) { return false; } return true; }

    public CalendarWeekRule GetWeekRule() { return this.weekRule; }
    /// <summary>
    /// The rule only feeds GetWeekOfYear in DrawWeekNumbers, so a repaint is enough and the grid is
    /// not rebuilt.
    /// </summary>
    public void SetWeekRule(CalendarWeekRule value) {
        if (value != this.weekRule) {
            this.weekRule = value;
            this.Invalidate();
        }
    }
    protected bool ShouldSerializeWeekRule() { if (this.weekRule == DateTimeFormatInfo.CurrentInfo.CalendarWeekRule) { return false; } return true; }

    #endregion

    #region Public Methods - MaxDate, MinDate, Today, Texts

    public DateTime GetMaxDate() { return this.maxDate; }
    /// <summary>
    /// Throws when the new maximum is below minDate or above CalendarHost.MaximumDate; the
    /// exception text comes from ResourceStrings.
    /// </summary>
    public void SetMaxDate(DateTime value) {
        if (value == this.maxDate) { return; }
        // Keeps minDate <= maxDate. The upper limit is CalendarHost.MaximumDate and the lower one
        // CalendarHost.MinimumDate.
        if (value < this.minDate) { throw new ArgumentException(ResourceStrings.GetString(410352894), value.ToString(ResourceStrings.GetString(410352860))); }
        if (value > CalendarHost.MaximumDate) { throw new ArgumentException(ResourceStrings.GetString(410352836), CalendarHost.MaximumDate.ToString(ResourceStrings.GetString(410352860))); }

        // maxDate is stored before the display date is pulled back, because SetDate checks against
        // GetMaxDate and would reject a date above the old limit otherwise.
        this.maxDate = value;
        if (maxDate < GetDisplayDate()) { SetDisplayDate(maxDate); }
    }

    /// <summary>
    /// A todayDate equal to the real date at the time it was set is not kept as custom, so GetToday
    /// keeps following DateTime.Today after midnight.
    /// </summary>
    public DateTime GetToday() { return this.hasCustomToday ? this.todayDate : DateTime.Today; }
    /// <summary>
    /// The custom flag and the stored date are updated separately: a value equal to DateTime.Today
    /// clears hasCustomToday but is still stored in todayDate.
    /// </summary>
    public void SetToday(DateTime value) { if (value != DateTime.Today) { this.hasCustomToday = true; } else { this.hasCustomToday = false; } if (value != todayDate) { this.todayDate = value; this.Invalidate(); } }
    protected bool ShouldSerializeToday() { if (this.todayDate == DateTime.Today) { return false; } return true; }

    public string GetTodayText() { return this.todayText; }
    public void SetTodayText(string value) { if (value != this.todayText) { this.todayText = value; this.Invalidate(); } }

    public string GetTimeText() { return this.timeText; }
    public void SetTimeText(string value) { if (value != this.timeText) { this.timeText = value; this.Invalidate(); } }

    public DateTime GetMinDate() { return this.minDate; }
    /// <summary>
    /// Mirror of SetMaxDate: throws when the value is above maxDate or below
    /// CalendarHost.MinimumDate, then moves the display date up if it now lies before the new
    /// minimum.
    /// </summary>
    public void SetMinDate(DateTime value) {
        if (value == this.minDate) { return; }
        if (value > maxDate) { throw new ArgumentException(ResourceStrings.GetString(410352824), value.ToString(ResourceStrings.GetString(410352860))); }
        if (value < CalendarHost.MinimumDate) { throw new ArgumentException(ResourceStrings.GetString(410352793), CalendarHost.MinimumDate.ToString(ResourceStrings.GetString(410352860))); }

        this.minDate = value;
        if (minDate > GetDisplayDate()) { SetDisplayDate(minDate); }
    }

    #endregion

    #region Public Methods - DateFooter, Time, HighlightToday, WeekNumbers

    public bool IsDateFooterShown() { return this.showDateFooter; }
    /// <summary>
    /// The date footer adds 12 unscaled pixels of height, so the control is resized before the
    /// repaint.
    /// </summary>
    public void SetDateFooterShown(bool value) {
        if (value != this.showDateFooter) {
            this.showDateFooter = value;
            UpdateSize();
            this.Invalidate();
        }
    }

    public bool IsTimeEnabled() { return this.timeEnabled; }
    public void SetTimeEnabled(bool value) {
        if (value != this.timeEnabled) {
            // Leaves time mode while time is still enabled, so SetTimeSelected does not return early.
            if (!value && this.IsTimeSelected()) {
                this.SetTimeSelected(false);
            }

            this.timeEnabled = value;
            UpdateSize();
            this.Invalidate();
        }
    }

    public bool IsHighlightingToday() { return this.highlightToday; }
    public void SetHighlightingToday(bool value) {
        if (value != this.highlightToday) {
            this.highlightToday = value;
            this.Invalidate();
        }
    }

    public bool IsShowingWeekNumbers() { return this.showWeekNumbers; }
    public void SetShowWeekNumbers(bool value) {
        if (value != this.showWeekNumbers) {
            this.showWeekNumbers = value;
            UpdateSize();
            this.Invalidate();
        }
    }

    #endregion

    #region DisplayDate and Text properties

    public DateTime GetDisplayDate() { return this.selectedDate; }
    /// <summary>
    /// An equal value is ignored, so setting the current date again does not leave time mode or
    /// raise dateChanged.
    /// </summary>
    public void SetDisplayDate(DateTime value) { if (value != this.selectedDate) { SelectDate(value); } }
    protected bool ShouldSerializeDisplayDate() { if (GetDisplayDate() == DateTime.Today) { return false; } return true; }

    public override string Text {
        get { return base.Text; }
        set { base.Text = value; }
    }

    #endregion

    #region TimeSelected

    public bool IsTimeSelected() { return this.timeSelected; }
    /// <summary>
    /// Has no effect while time is disabled; otherwise it reselects todayDate with the requested
    /// mode, which raises timeModeChanged when entering it and dateChanged when leaving it.
    /// </summary>
    public void SetTimeSelected(bool value) {
        if (!this.timeEnabled) { return; }
        if (this.timeSelected != value) { SetDate(this.todayDate, value); }
    }

    #endregion

    #region Size

    public Size GetControlSize() { return Size; }
    protected bool ShouldSerializeControlSize() { return false; }

    #endregion

    #region Marked dates - BoldDates, SpecificDates, MonthlyDates

    // The bolded dates are stored as a list of DateTime items for future development

    public DateTime[] GetBoldDates() {
        // Returns a new array each call; changing it does not touch the stored list.
        DateTime[] dates = new DateTime[this.boldDates.Count];
        for (int i = 0; i < this.boldDates.Count; i++) { dates[i] = (DateTime)this.boldDates[i]; }
        return dates;
    }
    /// <summary>
    /// Replaces the whole list; a null or empty array just clears it. No repaint happens here,
    /// RedrawCalendar requests one.
    /// </summary>
    public void SetBoldDates(DateTime[] value) {
        this.boldDates.Clear();
        if (value != null && value.Length > 0) { for (int i = 0; i < value.Length; i++) { this.boldDates.Add(value[i]); } }
    }
    protected bool ShouldSerializeBoldDates() { if (this.boldDates.Count > 0) { return true; } return false; }

    public DateTime[] GetSpecificDates() {
        DateTime[] dates = new DateTime[this.specificDates.Count];
        for (int i = 0; i < this.specificDates.Count; i++) { dates[i] = (DateTime)this.specificDates[i]; }
        return dates;
    }
    public void SetSpecificDates(DateTime[] value) {
        this.specificDates.Clear();
        if (value != null && value.Length > 0) { for (int i = 0; i < value.Length; i++) { this.specificDates.Add(value[i]); } }
    }
    protected bool ShouldSerializeSpecificDates() { if (this.specificDates.Count > 0) { return true; } return false; }

    public DateTime[] GetMonthlyDates() {
        DateTime[] dates = new DateTime[this.monthlyDates.Count];
        for (int i = 0; i < this.monthlyDates.Count; i++) { dates[i] = (DateTime)this.monthlyDates[i]; }
        return dates;
    }
    public void SetMonthlyDates(DateTime[] value) {
        this.monthlyDates.Clear();
        if (value != null && value.Length > 0) { for (int i = 0; i < value.Length; i++) { this.monthlyDates.Add(value[i]); } }
    }
    protected bool ShouldSerializeMonthlyDates() { if (this.monthlyDates.Count > 0) { return true; } return false; }

    #endregion

    #endregion

    #region Public Methods

    /// <summary>
    /// Releases the double-buffer bitmap, every GDI brush, pen and bold font, the month menu and
    /// the year editor, and drops the three date lists; IsBold checks the lists for null.
    /// </summary>
    protected override void Dispose(bool disposing) {
        if (disposing) {
            if (this.bufferBitmap != null) { this.bufferBitmap.Dispose(); } bufferBitmap = null;
            if (this.bufferGraphics != null) { this.bufferGraphics.Dispose(); } bufferGraphics = null;
            if (foreBrush != null) { foreBrush.Dispose(); } foreBrush = null;
            if (disabledTextBrush != null) { disabledTextBrush.Dispose(); } disabledTextBrush = null;
            if (highlightBrush != null) { highlightBrush.Dispose(); } highlightBrush = null;
            if (highlightTextBrush != null) { highlightTextBrush.Dispose(); } highlightTextBrush = null;
            if (hoverPen != null) { hoverPen.Dispose(); } hoverPen = null;
            if (boldFont != null) { boldFont.Dispose(); } boldFont = null;
            if (headerBrush != null) { headerBrush.Dispose(); } headerBrush = null;
            if (headerTextBrush != null) { headerTextBrush.Dispose(); } headerTextBrush = null;
            if (backBrush != null) { backBrush.Dispose(); } backBrush = null;
            if (backPen != null) { backPen.Dispose(); } backPen = null;
            if (frameBrush != null) { frameBrush.Dispose(); } frameBrush = null;
            if (framePen != null) { framePen.Dispose(); } framePen = null;
            if (monthMenu != null) { monthMenu.Dispose(); } monthMenu = null;
            if (yearEditor != null) { yearEditor.Dispose(); } yearEditor = null;
            if (this.boldDates != null) { boldDates.Clear(); } this.boldDates = null;
            if (this.specificDates != null) { specificDates.Clear(); } this.specificDates = null;
            if (this.monthlyDates != null) { monthlyDates.Clear(); } this.monthlyDates = null;
        }
        base.Dispose(disposing);
    }

    public void RedrawCalendar() {
        Invalidate();
    }

    #region Marked dates - Add, Clear, Remove

    public void AddBoldDate(DateTime date) { this.boldDates.Add(date); }

    public void AddSpecificDate(DateTime date) { this.specificDates.Add(date); }

    public void AddMonthlyDate(DateTime date) { this.monthlyDates.Add(date); }

    public void ClearBoldDates() { this.boldDates.Clear(); }
    public void ClearSpecificDates() { this.specificDates.Clear(); }
    public void ClearMonthlyDates() { this.monthlyDates.Clear(); }

    /// <summary>
    /// Removes only the first entry with the same day and month, whatever its year; n is read once,
    /// which is safe because the loop returns right after a removal.
    /// </summary>
    public void RemoveBoldDate(DateTime date) {
        for (int i = 0, n = this.boldDates.Count; i < n; i++) {
            DateTime stored = (DateTime)(this.boldDates[i]);
            if (date.Day == stored.Day && date.Month == stored.Month) {
                this.boldDates.RemoveAt(i);
                return;
            }
        }
    }

    /// <summary>
    /// Matches on day, month and year, so a stored date with a time of day is still removed by a
    /// date-only argument.
    /// </summary>
    public void RemoveSpecificDate(DateTime date) {
        for (int i = 0; i < this.specificDates.Count; i++) {
            DateTime stored = (DateTime)(this.specificDates[i]);
            if (date.Day == stored.Day && date.Month == stored.Month && date.Year == stored.Year) {
                this.specificDates.RemoveAt(i);
                return;
            }
        }
    }

    /// <summary>
    /// Matches on the day of the month alone and removes only the first such entry.
    /// </summary>
    public void RemoveMonthlyDate(DateTime date) {
        for (int i = 0, n = this.monthlyDates.Count; i < n; i++) {
            DateTime stored = (DateTime)(this.monthlyDates[i]);
            if (date.Day == stored.Day) {
                this.monthlyDates.RemoveAt(i);
                return;
            }
        }
    }

    #endregion

    #region internal methods

    /// <summary>
    /// Called by the host to open or close the popup; the host reference is stored even when
    /// hiding, and CloseAndRestoreFocus and OnLostFocus use it later.
    /// </summary>
    internal void ShowAt(bool visible, int left, int top, Color backColor, Color foreColor, CalendarHost owner) {
        host = owner;
        if (visible) {
            this.mouseSelecting = false;
            // editorShown must be true for a click, Enter or footer tap to close the popup through
            // CloseAndRestoreFocus and for focus loss to dismiss it.
            this.editorShown = true;
            this.yearEditor.Hide();
            ((Control)this).BackColor = backColor;
            ((Control)this).ForeColor = foreColor;

            this.Left = left;
            this.Top = top;

            this.BringToFront();

            // Resets the hover frame to the selected day so a stale hover from the last opening is
            // not drawn.
            this.hoverDate = this.selectedDate;
        }

        this.Visible = visible;

        // Focus is taken after Visible is set, since a hidden control cannot receive focus.
        if (this.Visible) { this.Focus(); }
    }

    #endregion

    #endregion

    #region Protected Methods

    /// <summary>
    /// Paint order matters: EnsureBuffer sets the button rectangles and arrows, DrawHeader sets the
    /// month and year hit rectangles, and DrawDays refreshes visibleDates before the selection,
    /// hover and today marks are placed on it.
    /// </summary>
    protected override void OnPaint(PaintEventArgs e) {
        this.EnsureBuffer();
        // Recomputed on every paint so the grid start follows the current selectedDate and week
        // start before FillVisibleDates can run.
        this.CalculateFirstVisibleDate();

        this.bufferGraphics.Clear(this.BackColor);

        this.DrawHeader(this.bufferGraphics);
        this.DrawDayNames(this.bufferGraphics);
        this.DrawDays(this.bufferGraphics);
        this.DrawWeekNumbers(this.bufferGraphics);
        // In time mode no day is highlighted and no hover frame is drawn.
        if (!this.timeSelected) { this.DrawSelection(this.bufferGraphics); this.DrawHoverFrame(this.bufferGraphics, this.hoverDate, true); }

        // Drawn after the selection so the today frame stays visible on a selected today cell.
        this.DrawTodayMark(this.bufferGraphics);
        this.DrawFooter(this.bufferGraphics);

        this.bufferGraphics.DrawRectangle(this.framePen, 0, 0, this.Width - 1, this.Height - 1);

        // The finished bitmap is copied in one call; together with the empty OnPaintBackground
        // this avoids a visible erase between frames.
        e.Graphics.DrawImage(this.bufferBitmap, 0, 0);
    }

    /// <summary>
    /// Every pixel comes from the buffer in OnPaint, so the background erase is skipped.
    /// </summary>
    protected override void OnPaintBackground(PaintEventArgs e) { } // this fixes flickering

    #region Input Events

    protected override void OnMouseDown(MouseEventArgs e) {
        base.OnMouseDown(e);

        // A click outside a visible year editor commits its value first; editorShown is cleared
        // while the editor hides and pending messages run, so focus-loss handlers do not dismiss
        // the popup, then it is set again.
        if (this.yearEditor.Visible) {
            if (!this.yearEditor.Bounds.Contains(e.X, e.Y)) {
                ApplyYearEditorValue(null, System.EventArgs.Empty);
                this.editorShown = false;
                this.yearEditor.Hide();
                this.Focus();
                Application.DoEvents();
                this.editorShown = true;
            }
        }

        // AddMonths keeps the day when possible and otherwise uses the last day of the target
        // month, e.g. 31 March minus one month gives 28 or 29 February.
        if (this.previousButtonRect.Contains(e.X, e.Y)) { SelectDate(this.selectedDate.AddMonths(-1)); return; }
        if (this.nextButtonRect.Contains(e.X, e.Y)) { SelectDate(this.selectedDate.AddMonths(1)); return; }
        if (this.monthTitleRect.Contains(e.X, e.Y)) { ShowMonthMenu(e.X, e.Y); return; }
        if (this.yearTitleRect.Contains(e.X, e.Y)) { ShowYearEditor(e.X, e.Y); return; }

        // Footer taps: the time line (below footerOrigin.Y + 12 + 5, or the whole footer when the
        // date footer is hidden) picks time mode with today's date, and the rest picks today.
        // Both close the popup.
        if (e.Y >= this.scale * CalendarLayout.footerOrigin.Y) {
            // Example at scale 1 with the date footer and time enabled: y = 140 is below 135 but
            // above 152, so it selects today; y = 155 enters time mode with today's date.
            if (this.timeEnabled && e.Y >= this.scale * (CalendarLayout.footerOrigin.Y + ((this.showDateFooter) ? 12 + 5 : 0))) {
                SetDate(GetToday(), true); if (this.editorShown) { CloseAndRestoreFocus(); }
            } else { SelectDate(GetToday()); if (this.editorShown) { CloseAndRestoreFocus(); } }


            return;
        }

        // A press inside the grid only starts tracking; the date is chosen in OnMouseUp from
        // wherever the hover frame ends.
        this.mouseSelecting = true;
        TrackMouse(e.X, e.Y);
    }

    protected override void OnMouseUp(MouseEventArgs e) {
        base.OnMouseUp(e);
        if (this.mouseSelecting) {
            this.mouseSelecting = false;

            int index = this.GetDateIndex(this.hoverDate);
            // Releasing outside the grid leaves hoverDate at DateTime.MinValue, whose index is far
            // below zero, so the current date is reselected instead; that repaints, resets the
            // hover frame and raises dateChanged only if time mode was on.
            if (index >= 0 && index < this.visibleDates.Length) { SelectDate(this.hoverDate); if (this.editorShown) { CloseAndRestoreFocus(); } } else { SelectDate(this.selectedDate); }
        }
    }

    protected override void OnMouseMove(MouseEventArgs e) {
        base.OnMouseMove(e);
        if (this.mouseSelecting) { TrackMouse(e.X, e.Y); }
    }

    /// <summary>
    /// Arrow keys are claimed as input keys so they reach OnKeyUp instead of moving focus to
    /// another control.
    /// </summary>
    protected override bool IsInputKey(Keys keyData) {
        return keyData == Keys.Left || keyData == Keys.Right || keyData == Keys.Up || keyData == Keys.Down || base.IsInputKey(keyData);
    }

    /// <summary>
    /// Left and Right move one day, Up and Down one week (7 cells in the same column); Enter closes
    /// the popup when editorShown is set.
    /// </summary>
    protected override void OnKeyUp(KeyEventArgs e) {
        int offset = 0;

        switch (e.KeyCode) {
            case System.Windows.Forms.Keys.Left: offset = -1; break;
            case System.Windows.Forms.Keys.Right: offset = 1; break;
            case System.Windows.Forms.Keys.Up: offset = -7; break;
            case System.Windows.Forms.Keys.Down: offset = 7; break;
            case System.Windows.Forms.Keys.Enter: { if (this.editorShown) { CloseAndRestoreFocus(); } } break;
        }

        // The previous-month, next-month and MonthMenuKey actions run only when
        // NativeMethods2.IsWindowsCE returns true; TodayKey and YearEditKey act on any platform.
        if (e.KeyCode == PreviousMonthKey) {
            if (NativeMethods2.IsWindowsCE()) {
                SelectDate(this.selectedDate.AddMonths(-1));
            }
        } else if (e.KeyCode == NextMonthKey) {
            if (NativeMethods2.IsWindowsCE()) {
                SelectDate(this.selectedDate.AddMonths(1));
            }
        } else if (e.KeyCode == MonthMenuKey) {
            if (NativeMethods2.IsWindowsCE()) {
                ShowYearEditor(0, 0);
            }
        } else if (e.KeyCode == TodayKey) {
            SelectDate(GetToday());
        } else if (e.KeyCode == YearEditKey) {
            // Selects today in time mode, the same result as tapping the time line of the footer.
            SetDate(GetToday(), true);
        }

        // Time mode is cleared before any move, so the day highlight returns with the next paint.
        if (offset != 0) {
            this.timeSelected = false;

            DateTime newDate = this.selectedDate.AddDays(offset);
            // Crossing into another month needs a new grid, so the full SetDate path runs; e.g.
            // Right on 31 January goes to 1 February, Up on 3 March to 24 February.
            if (this.selectedDate.Month != newDate.Month) { SelectDate(newDate); return; }
            // A move inside the month that falls outside minDate or maxDate leaves the selection
            // unchanged and only repaints.
            if (newDate < this.GetMinDate() || newDate > this.GetMaxDate()) { this.Invalidate(); return; }

            // Inside the same month only the two affected cells are redrawn straight onto the
            // screen instead of repainting the whole control.
            Graphics g = CreateGraphics();
            DrawDayCell(g, this.selectedDate, false);
            DrawDayCell(g, newDate, true);
            g.Dispose();

            // selectedDate is assigned directly without SetDate. minDate and maxDate were checked
            // above for moves inside the month.
            this.selectedDate = newDate;
            UpdateHover(GetDateIndex(this.selectedDate));

            if (dateChanged != null) { dateChanged(this, System.EventArgs.Empty); }
        }
    }


    #endregion

    #region Sizing Events

    /// <summary>
    /// The size is recomputed on each resize, so the control snaps back to the layout size times
    /// scale.
    /// </summary>
    protected override void OnResize(System.EventArgs e) {
        this.UpdateSize();
        this.Invalidate();

        base.OnResize(e);
    }

    #endregion

    #region Focus Events

    //Child Control LostFocus Event
    private void OnEditorLostFocus(object sender, EventArgs e) {
        // Only reacts on the Windows CE platform; elsewhere the editor's focus loss is ignored.
        if (System.Environment.OSVersion.Platform != PlatformID.WinCE) { return; }
        if (!this.Focused && this.editorShown) { Dismiss(); }
    }
    //Child Control KeyUp Event
    private void OnEditorKeyUp(object sender, KeyEventArgs e) {
        // Enter commits the year, hides the editor with editorShown cleared so the hide does not
        // dismiss the popup, then gives focus back to the calendar; the TextBox variant is
        // returned to the Normal native state it left in ShowYearEditor.
        if (e.KeyCode == System.Windows.Forms.Keys.Enter) { ApplyYearEditorValue(null, System.EventArgs.Empty); bool wasShown = this.editorShown; this.editorShown = false; this.yearEditor.Hide(); this.editorShown = wasShown; this.Focus(); if (!useNumericEditor) { NativeMethods2.SetNativeFlags(this.yearEditor, NativeMethods2.ControlState.Normal); } }
    }

    /// <summary>
    /// Returns at once on platforms other than Windows CE, so neither the host notification nor
    /// base.OnLostFocus runs there.
    /// </summary>
    protected override void OnLostFocus(System.EventArgs e) {
        if (System.Environment.OSVersion.Platform != PlatformID.WinCE) { return; }

        // Focus moving into the year editor is not a reason to close the popup; any other focus
        // loss dismisses it while editorShown is set.
        if (this.yearEditor != null && this.yearEditor.Focused) { /* Nothing to see here */ } else { if (this.editorShown) { Dismiss(); } }

        // During CloseAndRestoreFocus the flag is set, so the host is not told about a focus loss
        // the control caused itself and the base handler runs instead.
        if (!suppressLostFocus && host != null) {
            host.OnCalendarLostFocus(e);
        } else {
            base.OnLostFocus(e);
        }
    }
    /// <summary>
    /// The calendar counts as focused while its year editor has focus, which is what
    /// OnEditorLostFocus checks before dismissing.
    /// </summary>
    public override bool Focused { get { return ((base.Focused) || (this.yearEditor != null && this.yearEditor.Focused)); } }

    #endregion

    #endregion

    #region Private Methods and Event Handlers

    #region Drawing and Painting Methods

    /// <summary>
    /// Fills a 28-unit header band, plain or with a vertical gradient from the header color, then
    /// centers the title and places the navigation buttons.
    /// </summary>
    private void DrawHeader(Graphics graphics) {
        if (!gradientHeader) { graphics.FillRectangle(this.headerBrush, 0, 0, Width, 28 * scale); } else { DirectionalGradientPainter.DrawDirectionalGradient(graphics, this.headerBrush.Color, new Rectangle(0, 0, Width, 28 * scale), Renvaren.Controls.DetailView.FillDirection.Vertical); }

        string text = this.selectedDate.ToString(ResourceStrings.GetString(410352370));
        SizeF measured = graphics.MeasureString(text, boldFont);
        Size titleSize = measured.ToSize();
        // Centering example at scale 1: a 164-pixel width and a 90-pixel title give left = 37.
        int left = (Width - titleSize.Width) / 2;
        int top = (28 * scale - titleSize.Height) / 2;
        graphics.DrawString(text, boldFont, this.headerTextBrush, left, top);

        text = this.selectedDate.ToString(ResourceStrings.GetString(410352354));
        Size partSize = graphics.MeasureString(text, boldFont).ToSize();
        // The month hit area starts at the title's left edge and is as wide as the month part
        // alone; OnMouseDown tests clicks against it.
        this.monthTitleRect.X = left;
        this.monthTitleRect.Y = top;
        this.monthTitleRect.Width = partSize.Width;
        this.monthTitleRect.Height = partSize.Height;

        text = this.selectedDate.ToString(ResourceStrings.GetString(410352343));
        partSize = graphics.MeasureString(text, boldFont).ToSize();
        // The year hit area is right-aligned to the title's end, so it covers the last
        // partSize.Width pixels of the drawn title.
        this.yearTitleRect.X = left + titleSize.Width - partSize.Width;
        this.yearTitleRect.Y = top;
        this.yearTitleRect.Width = partSize.Width;
        this.yearTitleRect.Height = partSize.Height;

        // The button rectangles and arrow polygons come from EnsureBuffer and are only recomputed
        // when the buffer size changes.
        graphics.FillRectangle(this.backBrush, this.previousButtonRect);
        graphics.DrawRectangle(this.framePen, this.previousButtonRect);
        graphics.FillPolygon(this.frameBrush, this.previousArrow);

        graphics.FillRectangle(this.backBrush, this.nextButtonRect);
        graphics.DrawRectangle(this.framePen, this.nextButtonRect);
        graphics.FillPolygon(this.frameBrush, this.nextArrow);
    }

    //Builds the row of day initials, starting with the first day of the week
    private string GetDayInitialsRow() {
        // Custom initials shorter than 7 characters are padded with spaces and stored back into
        // dayInitials, so each weekday keeps a cell.
        string initials = string.Empty;
        if (this.dayInitials != null && this.dayInitials != string.Empty) {
            if (this.dayInitials.Length < 7) { this.dayInitials = this.dayInitials.PadRight(7, ' '); }
            initials = this.dayInitials;
        } else {
            int start = 0;
            // Without custom initials one character is taken from each culture day name, Sunday
            // first; for cultures whose name starts with the resource prefix the third character
            // is taken instead of the first.
            if (CultureInfo.CurrentCulture.Name.StartsWith(ResourceStrings.GetString(410352344))) { start = 2; }
            for (int day = 0; day < 7; day++) {
                initials += DateTimeFormatInfo.CurrentInfo.GetDayName((DayOfWeek)day).Substring(start, 1);
            }
        }

        // charsPerDay is the integer share per weekday: 7 characters give 1, 14 give 2, and 10
        // also give 1.
        int charsPerDay = initials.Length / 7;
        string row = string.Empty;
        for (int i = 0; i < initials.Length; i++) {
            // Rotates the Sunday-first string so the first day of the week leads; e.g. "SMTWTFS"
            // with a Monday start shifts by 1 to "MTWTFSS".
            row += initials[(i + (int)GetFirstDayOfWeek() * charsPerDay) % initials.Length];
        }
        return row;
    }

    //Paints weekdays in calendar
    private void DrawDayNames(Graphics graphics) {
        // Initials are drawn one per cell, 23 units apart, starting 3 units right of the grid and
        // moved 24 units further when week numbers are shown.
        string initials = GetDayInitialsRow();
        Point position = new Point(CalendarLayout.gridOrigin.X + 3 + (this.showWeekNumbers ? 24 : 0), 28);
        foreach (char initial in initials) {
            graphics.DrawString(initial.ToString(), boldFont, this.headerBrush, this.scale * position.X, this.scale * position.Y);
            position.X += CalendarLayout.cellSize.Width;
        }
        graphics.DrawLine(this.framePen, this.scale * (CalendarLayout.gridOrigin.X + (this.showWeekNumbers ? 24 : 0)), this.scale * CalendarLayout.gridOrigin.Y - 1, this.scale * (this.Width - CalendarLayout.gridOrigin.X), this.scale * (CalendarLayout.gridOrigin.Y - 1));
    }

    //Paints weeknumbers
    private void DrawWeekNumbers(Graphics graphics) {
        // Uses the same month/year cache as DrawDays, so whichever of the two runs first refreshes
        // the 42 dates for a new month.
        if (!showWeekNumbers) { return; }

        if (this.selectedDate.Month != this.cachedMonth || this.selectedDate.Year != this.cachedYear) {
            FillVisibleDates();
            this.cachedMonth = this.selectedDate.Month;
            this.cachedYear = this.selectedDate.Year;
        }

        Point position = CalendarLayout.weekNumberOrigin;
        for (int row = 0; row < 6; row++) {
            // Each row is numbered by its last cell (index row * 7 + 6), with the current rule and
            // first day of the week.
            DateTime lastDay = this.visibleDates[row * 7 + 6];
            int week = CultureInfo.CurrentCulture.Calendar.GetWeekOfYear(lastDay, GetWeekRule(), GetFirstDayOfWeek());
            // Numbers below 10 are shifted 4 units right so they line up with two-digit numbers;
            // rows whose last day belongs to another month use the disabled color.
            int indent = week < 10 ? 4 : 0;
            graphics.DrawString(week.ToString(), this.Font, lastDay.Month == this.cachedMonth ? this.foreBrush : this.disabledTextBrush, this.scale * (position.X + indent), this.scale * position.Y);
            position.Y += CalendarLayout.cellSize.Height + 1;
        }
        // Vertical separator at x = 24 between the week numbers and the day grid, from just below
        // the day names to just above the footer.
        graphics.DrawLine(this.framePen, this.scale * 24, this.scale * (CalendarLayout.weekNumberOrigin.Y + 3), this.scale * 24, this.scale * (CalendarLayout.footerOrigin.Y - 3));
    }

    /// <summary>
    /// A day is drawn bold if it equals a specific date exactly (time included), shares its day of
    /// month with a monthly date, or shares day and month with a bold date in any year.
    /// </summary>
    private bool IsBold(System.DateTime date) {
        //first the exact dates
        if (specificDates != null) {
            foreach (System.DateTime stored in specificDates) {
                if (date == stored) { return true; }
            }
        }

        //then just check for the day
        if (this.monthlyDates != null) {
            foreach (System.DateTime stored in monthlyDates) {
                if (date.Day == stored.Day) { return true; }
            }
        }

        //then the day and month
        if (this.boldDates != null) { foreach (System.DateTime stored in boldDates) { if (date.Day == stored.Day && date.Month == stored.Month) { return true; } } }

        return false;
    }

    //Paints days on calendar body, without selection and todays-circle
    private void DrawDays(Graphics graphics) {
        // The 42 dates are rebuilt only when the selected month or year differs from the cached
        // pair; this relies on OnPaint having recomputed firstVisibleDate just before.
        if (this.selectedDate.Month != this.cachedMonth || this.selectedDate.Year != this.cachedYear) {
            FillVisibleDates();
            this.cachedMonth = this.selectedDate.Month;
            this.cachedYear = this.selectedDate.Year;
        }

        Point position = CalendarLayout.gridOrigin;

        // With week numbers shown, the whole grid starts 24 units further right, matching
        // GetCellLocation.
        position.X += ((showWeekNumbers) ? 24 : 0);
        for (int row = 0; row < 6; row++) {
            for (int column = 0; column < 7; column++) {
                DateTime day = this.visibleDates[row * 7 + column];
                // Single-digit days are indented 4 units to right-align them with two-digit days;
                // days outside the selected month use the disabled brush.
                int indent = day.Day < 10 ? 4 : 0;
                graphics.DrawString(day.Day.ToString(), IsBold(day) ? this.boldFont : this.Font, day.Month == this.cachedMonth ? this.foreBrush : this.disabledTextBrush, (position.X + indent) * scale, position.Y * scale);
                position.X += CalendarLayout.cellSize.Width;
            }
            position.X = (CalendarLayout.gridOrigin.X + ((showWeekNumbers) ? 24 : 0));
            position.Y += CalendarLayout.cellSize.Height + 1;
        }
    }

    /// <summary>
    /// Paints one cell, highlighted or plain, on the given graphics; OnKeyUp uses it to repaint
    /// only the old and new selection.
    /// </summary>
    private void DrawDayCell(Graphics graphics, DateTime date, bool selected) {
        int index = GetDateIndex(date);
        Point location = GetCellLocation(index);

        // The fill starts 5 units left of the text position so the number sits inside a 23 by 14
        // cell.
        graphics.FillRectangle(selected ? this.highlightBrush : this.backBrush, this.scale * (location.X - 5), this.scale * location.Y, CalendarLayout.cellSize.Width * scale, CalendarLayout.cellSize.Height * scale);
        if (date.Day < 10) { location.X += 4; }
        graphics.DrawString(date.Day.ToString(), IsBold(date) ? this.boldFont : this.Font, selected ? this.highlightTextBrush : this.foreBrush, location.X * scale, location.Y * scale);
    }

    /// <summary>
    /// Paints the highlight on the buffer at the selected date's cell, with the same geometry as
    /// DrawDayCell.
    /// </summary>
    private void DrawSelection(Graphics graphics) {
        int index = GetDateIndex(this.selectedDate);
        Point location = GetCellLocation(index);

        this.bufferGraphics.FillRectangle(this.highlightBrush, this.scale * (location.X - 5), this.scale * location.Y, this.scale * CalendarLayout.cellSize.Width, this.scale * CalendarLayout.cellSize.Height);
        if (this.selectedDate.Day < 10) { location.X += 4; }
        this.bufferGraphics.DrawString(this.selectedDate.Day.ToString(), IsBold(this.selectedDate) ? this.boldFont : this.Font, this.highlightTextBrush, this.scale * location.X, this.scale * location.Y);
    }

    /// <summary>
    /// Indices outside 0 to 41 are skipped, which covers DateTime.MinValue used as "no hover".
    /// </summary>
    private void DrawHoverFrame(Graphics graphics, DateTime date, bool visible) {
        int index = GetDateIndex(date);
        if (index < 0 || index >= this.visibleDates.Length) { return; }
        Point location = GetCellLocation(index);

        // Passing visible = false redraws the frame with the background pen, which erases it.
        graphics.DrawRectangle(visible ? this.hoverPen : this.backPen, this.scale * (location.X - 5), this.scale * location.Y, this.scale * CalendarLayout.cellSize.Width, this.scale * CalendarLayout.cellSize.Height);
    }

    //Paints frame around date of "today"
    private void DrawTodayMark(Graphics graphics) {
        // Skipped when the highlight option is off, when today is outside the grid, or when today
        // lies in a leading or trailing day of another month.
        if (!this.highlightToday) { return; }

        int index = GetDateIndex(GetToday());
        if (index < 0 || index >= this.visibleDates.Length) { return; }

        if (this.GetToday().Month != this.selectedDate.Month) { return; }

        Point location = GetCellLocation(index);

        // Two nested rectangles one unit apart give a two-pixel frame; the outer one has the same
        // bounds as the hover frame.
        graphics.DrawRectangle(this.framePen, this.scale * (location.X - 5), this.scale * location.Y, this.scale * CalendarLayout.cellSize.Width, this.scale * CalendarLayout.cellSize.Height);
        graphics.DrawRectangle(this.framePen, this.scale * (location.X - 4), this.scale * (location.Y + 1), this.scale * (CalendarLayout.cellSize.Width - 2), this.scale * (CalendarLayout.cellSize.Height - 2));
    }

    /// <summary>
    /// The date line sits at footerOrigin; the time line goes 17 units lower when the date line is
    /// shown and takes its place otherwise, matching the hit test in OnMouseDown.
    /// </summary>
    private void DrawFooter(Graphics graphics) {
        if (this.showDateFooter) {
            string text = string.Format(ResourceStrings.GetString(410324359), this.todayText, this.GetToday().ToShortDateString());
            graphics.DrawString(text + DateSuffix, boldFont, this.foreBrush, CalendarLayout.footerOrigin.X * scale, CalendarLayout.footerOrigin.Y * scale);
        }

        if (this.timeEnabled) {
            float top = CalendarLayout.footerOrigin.Y + ((this.showDateFooter) ? 17 : 0);
            graphics.DrawString(this.timeText + TimeSuffix, boldFont, this.foreBrush, CalendarLayout.footerOrigin.X * scale, top * scale);
        }
    }

    #endregion

    #region Menu Handlers

    /// <summary>
    /// Checks the menu item of the cached month; before the first paint cachedMonth is -1 and no
    /// item is checked.
    /// </summary>
    private void OnMonthMenuPopup(object sender, EventArgs e) {
        foreach (MenuItem item in this.monthMenu.MenuItems) { item.Checked = false; }
        if (this.cachedMonth > 0 && this.cachedMonth <= 12) { this.monthMenu.MenuItems[this.cachedMonth - 1].Checked = true; }
    }

    private void OnMonthMenuItemClick(object sender, EventArgs e) {
        MenuItem item = sender as MenuItem;
        if (item != null) {
            // Rebuilds the date from the month name, keeping the day and year. A day past the end
            // of the target month is limited to its last day.
            DateTime date = DateTime.Parse(string.Format(ResourceStrings.GetString(410352323), item.Text, 1, this.selectedDate.Year));
            // Clamping example: 31 March with "February" chosen in 2023 parses to 1 February, adds
            // min(31, 28) - 1 = 27 days and gives 28 February.
            date = date.AddDays(Math.Min(this.selectedDate.Day, DateTime.DaysInMonth(date.Year, date.Month)) - 1);
            SelectDate(date);
        }
    }

    /// <summary>
    /// Runs from the NumericUpDown ValueChanged event and when the editor is closed; the Visible
    /// check makes changes made while it is hidden, such as SetDate resetting it, do nothing.
    /// </summary>
    private void ApplyYearEditorValue(object sender, EventArgs e) {
        try {
            if (this.yearEditor.Visible) {
                // Keeps month and day and swaps the year; an invalid result, such as 29 February
                // moved to 2023 or non-numeric TextBox text, throws and is handled below.
                DateTime date = new DateTime(Convert.ToInt32(this.useNumericEditor ? ((NumericUpDown)this.yearEditor).Value : Convert.ToInt32(this.yearEditor.Text)), this.selectedDate.Month, this.selectedDate.Day);
                SelectDate(date);
            }
        } catch { if (this.useNumericEditor) { ((NumericUpDown)this.yearEditor).Value = this.selectedDate.Year; } else { this.yearEditor.Text = Convert.ToString(this.selectedDate.Year); } }
    }

    #endregion

    #region Menu/TextBox Creators and Show Methods

    /// <summary>
    /// Tries a NumericUpDown first and falls back to a TextBox if constructing it throws;
    /// useNumericEditor records which one exists, and every later access casts by that flag.
    /// </summary>
    private void CreateYearEditor() {
        try {
            this.yearEditor = new NumericUpDown();
            this.useNumericEditor = true;
        } catch {
            this.yearEditor = new TextBox();
            this.useNumericEditor = false;
        }

        this.yearEditor.Visible = false;

        if (this.useNumericEditor) { ((NumericUpDown)this.yearEditor).ValueChanged += new EventHandler(this.ApplyYearEditorValue); }
        this.yearEditor.KeyUp += new KeyEventHandler(this.OnEditorKeyUp);
        this.yearEditor.LostFocus += new EventHandler(this.OnEditorLostFocus);

        if (this.useNumericEditor) {
            NumericUpDown numeric = this.yearEditor as NumericUpDown;
            // The spin range is years 1 to 9999, the range DateTime can hold; narrower min/max
            // dates are enforced later in SetDate.
            numeric.Minimum = DateTime.MinValue.Year;
            numeric.Maximum = DateTime.MaxValue.Year;
        }
    }

    /// <summary>
    /// The x and y arguments are not used; the editor is placed over the year part of the title
    /// measured in DrawHeader.
    /// </summary>
    private void ShowYearEditor(int x, int y) {
        if (!this.Controls.Contains(this.yearEditor)) {
            // The editor is added as a child lazily, on first use, and not while hosted in design
            // mode.
            if (Site == null || !Site.DesignMode) { this.Controls.Add(this.yearEditor); }
        }

        this.yearEditor.Text = this.selectedDate.Year.ToString();
        if (!this.useNumericEditor) { NativeMethods2.SetNativeFlags(this.yearEditor, NativeMethods2.ControlState.Editing); ((TextBox)this.yearEditor).SelectionStart = 0; ((TextBox)this.yearEditor).SelectionLength = this.yearEditor.Text.Length; }

        // The editor overlaps the year text by 3 scaled units on each side and is 40 units wider
        // to leave room for its spin buttons.
        this.yearEditor.Left = this.yearTitleRect.Left - this.scale * 3;
        this.yearEditor.Top = this.yearTitleRect.Top - this.scale * 3;
        this.yearEditor.Width = this.yearTitleRect.Width + this.scale * 40;
        this.yearEditor.Height = this.yearTitleRect.Height + this.scale * 6;
        this.yearEditor.Show();
        this.yearEditor.Focus();
    }

    //Menu creator
    private void CreateMonthMenu() {
        // One item per month, named from the current culture, so OnMonthMenuItemClick can parse
        // the clicked name back with the same culture.
        this.monthMenu = new ContextMenu();
        for (int month = 1; month <= 12; month++) {
            MenuItem item = new MenuItem();
            this.monthMenu.MenuItems.Add(item);
            item.Click += new EventHandler(this.OnMonthMenuItemClick);
            item.Text = DateTimeFormatInfo.CurrentInfo.GetMonthName(month);
        }
        this.monthMenu.Popup += new EventHandler(this.OnMonthMenuPopup);
    }

    /// <summary>
    /// A NotSupportedException from showing the menu is swallowed, so on such platforms a click on
    /// the month does nothing.
    /// </summary>
    private void ShowMonthMenu(int x, int y) {
        try {
            this.monthMenu.Show(this, new Point(x, y));
        } catch (NotSupportedException) { }
    }

    #endregion

    #region Date calculation methods

    /// <summary>
    /// Finds the date in the top-left cell so that the first row holds at least one day of the
    /// previous month.
    /// </summary>
    private void CalculateFirstVisibleDate() {
        firstVisibleDate = new DateTime(selectedDate.Year, selectedDate.Month, 1);

        // When the 1st already falls on the first day of the week, a whole previous week is shown
        // before it, putting the 1st at index 7.
        if (firstVisibleDate.DayOfWeek == this.GetFirstDayOfWeek()) { firstVisibleDate = firstVisibleDate.AddDays(-7); return; }
        // A Sunday 1st (DayOfWeek 0) goes back 7 minus the week-start number; with a Monday start
        // that is 6 days, to the previous Monday.
        if (firstVisibleDate.DayOfWeek == DayOfWeek.Sunday) { firstVisibleDate = firstVisibleDate.AddDays(-7 + (int)GetFirstDayOfWeek()); return; }
        // C# % keeps the dividend's sign, so the step is between -6 and 0: a Wednesday 1st (3)
        // with a Monday start (1) gives (-3 + 1 - 7) % 7 = -2.
        firstVisibleDate = firstVisibleDate.AddDays(((-(int)firstVisibleDate.DayOfWeek) + (int)GetFirstDayOfWeek() - 7) % 7);
    }

    //sets days in monthcalendar from first to last day
    private void FillVisibleDates() {
        // Fills all 42 cells with consecutive days from firstVisibleDate, so cell index equals
        // days since that date.
        for (int i = 0; i < this.visibleDates.Length; i++) { this.visibleDates[i] = this.firstVisibleDate.AddDays(i); }
    }

    //returns upper left corner of the day with the given index
    private Point GetCellLocation(int index) { return new Point(CalendarLayout.gridOrigin.X + ((showWeekNumbers) ? 24 : 0) + (index % 7) * CalendarLayout.cellSize.Width, CalendarLayout.gridOrigin.Y + (index / 7) * (CalendarLayout.cellSize.Height + 1)); }

    #endregion

    #region Colors and Bitmap

    /// <summary>
    /// Recreates the bitmap and its Graphics only when the control size differs from the buffer
    /// size, and recomputes the size-dependent button and arrow geometry at the same time.
    /// </summary>
    private void EnsureBuffer() {
        if (this.bufferBitmap == null || this.bufferBitmap.Width != this.Width || this.bufferBitmap.Height != this.Height) {
            if (this.bufferBitmap != null) { this.bufferBitmap.Dispose(); }
            this.bufferBitmap = null;

            if (this.bufferGraphics != null) { this.bufferGraphics.Dispose(); }
            this.bufferGraphics = null;

            this.bufferBitmap = new Bitmap(Width, Height);
            this.bufferGraphics = Graphics.FromImage(this.bufferBitmap);

            // At scale 1 the previous button is a 20 by 15 rectangle at (6, 6).
            this.previousButtonRect = new Rectangle(this.scale * CalendarLayout.buttonMargin.Width, this.scale * CalendarLayout.buttonMargin.Height, this.scale * CalendarLayout.buttonSize.Width, this.scale * CalendarLayout.buttonSize.Height);

            // The next button is mirrored from the right edge: for a 164-pixel width at scale 1
            // its left edge is 164 - 27 = 137.
            this.nextButtonRect = new Rectangle(this.ClientSize.Width - this.scale * (CalendarLayout.buttonMargin.Width + CalendarLayout.buttonSize.Width + 1), this.scale * CalendarLayout.buttonMargin.Height, this.scale * CalendarLayout.buttonSize.Width, this.scale * CalendarLayout.buttonSize.Height);


            // The previous arrow points left: tip at (13, 14), base from (18, 9) to (18, 19) at
            // scale 1.
            this.previousArrow[0].X = this.scale * CalendarLayout.arrowSize.Width;
            this.previousArrow[0].Y = this.scale * (CalendarLayout.arrowSize.Height + CalendarLayout.arrowTipSize.Height / 2);

            this.previousArrow[1].X = this.previousArrow[0].X + this.scale * CalendarLayout.arrowTipSize.Width;
            this.previousArrow[1].Y = this.scale * CalendarLayout.arrowSize.Height;

            this.previousArrow[2].X = this.previousArrow[1].X;
            this.previousArrow[2].Y = this.previousArrow[1].Y + this.scale * CalendarLayout.arrowTipSize.Height;

            // The cloned points keep their Y values, and only the X values are mirrored, so the
            // next arrow points right with its tip 13 scaled units from the right edge.
            this.nextArrow = (Point[])this.previousArrow.Clone();
            this.nextArrow[0].X = this.Width - this.scale * CalendarLayout.arrowSize.Width;
            this.nextArrow[1].X = this.nextArrow[2].X = this.nextArrow[0].X - this.scale * CalendarLayout.arrowTipSize.Width;
        }
    }

    private void InitializeDrawingObjects() {
        // Setting Font goes through the override, which builds a bold font too; the bold font is
        // then set again explicitly below.
        Font = new Font(ResourceStrings.GetString(410322382), 8, FontStyle.Regular);

        this.foreBrush = new SolidBrush(SystemColors.WindowText);
        this.disabledTextBrush = new SolidBrush(SystemColors.GrayText);
        this.highlightBrush = new SolidBrush(SystemColors.Highlight);
        this.highlightTextBrush = new SolidBrush(SystemColors.HighlightText);
        this.hoverPen = new Pen(SystemColors.GrayText);

        this.headerBrush = new SolidBrush(SystemColors.ActiveCaption);
        this.headerTextBrush = new SolidBrush(SystemColors.ActiveCaptionText);
        this.boldFont = new Font(ResourceStrings.GetString(410322382), 8, FontStyle.Bold);

        this.backBrush = new SolidBrush(SystemColors.Window);
        this.backPen = new Pen(SystemColors.Window);

        this.frameBrush = new SolidBrush(SystemColors.WindowFrame);
        this.framePen = new Pen(SystemColors.WindowFrame);
    }

    #endregion

    #region Event Raising (with boundaries checking) and Mouse Related

    // selects a date without the time mode
    private void SelectDate(DateTime date) { SetDate(date, false); }

    //sets new date, raises events, repaints
    //if this date is out of bounds, keeps the current date and resets the year editor
    private void SetDate(DateTime date, bool timeMode) {
        // Both event flags are decided before any field changes: dateChanged fires for a normal
        // selection of a different date or when leaving time mode, timeModeChanged only when
        // entering time mode.
        bool raiseDateChanged = !timeMode && (this.selectedDate != date || this.timeSelected);
        bool raiseTimeModeChanged = timeMode && !this.timeSelected;

        // The mode is stored even when the date below is rejected as out of range.
        this.timeSelected = timeMode;
        // An out-of-range date keeps the current one, and the year editor is reset to the current
        // year so it does not show the rejected value.
        if (date >= this.GetMinDate() && date <= this.GetMaxDate()) {
            this.selectedDate = date;
        } else if (this.useNumericEditor) { ((NumericUpDown)this.yearEditor).Value = this.selectedDate.Year; } else { this.yearEditor.Text = Convert.ToString(this.selectedDate.Year); }

        // The hover frame follows the selection, and the whole control is repainted.
        this.hoverDate = this.selectedDate;
        this.Invalidate();

        // Events are raised after the new state is stored, so handlers reading GetDisplayDate or
        // IsTimeSelected see the new values.
        if (raiseDateChanged) { if (dateChanged != null) { dateChanged(this, System.EventArgs.Empty); } }

        if (raiseTimeModeChanged) { if (timeModeChanged != null) { timeModeChanged(this, System.EventArgs.Empty); } }
    }

    //returns the index of the date in the visible month calendar
    private int GetDateIndex(DateTime date) { return (int)date.Subtract(this.firstVisibleDate).TotalDays; }

    //returns the index in the visible month calendar for the click at (x, y)
    private int GetIndexAt(int x, int y) {
        // The hit area starts at x = 0 and y = 43 scaled and is 7 cells wide; with week numbers
        // the x coordinate is shifted by 24 scaled units before testing.
        Rectangle grid = new Rectangle(0, this.scale * CalendarLayout.gridOrigin.Y, this.scale * (7 * CalendarLayout.cellSize.Width), this.scale * CalendarLayout.footerOrigin.Y);
        if (!grid.Contains(x - ((showWeekNumbers) ? this.scale * 24 : 0), y)) { return -1; }

        // Example at scale 1 without week numbers: x = 50, y = 80 gives column 50 / 23 = 2 and row
        // (80 - 43) / 15 = 2, so index 2 + 2 * 7 = 16.
        return (x - ((showWeekNumbers) ? this.scale * 24 : 0)) / (this.scale * CalendarLayout.cellSize.Width) + ((y - this.scale * CalendarLayout.gridOrigin.Y) / (this.scale * (CalendarLayout.cellSize.Height + 1))) * 7;
    }

    //returns actual first day of the week
    private DayOfWeek GetFirstDayOfWeek() {
        // WeekStartDay.Default defers to the current culture; other values are cast straight to
        // DayOfWeek.
        if (this.weekStart == WeekStartDay.Default) { return DateTimeFormatInfo.CurrentInfo.FirstDayOfWeek; }
        return (DayOfWeek)this.weekStart;
    }

    //calculates index from mouse position and updates the hover frame
    private void TrackMouse(int x, int y) {
        // Maps the pointer position to a cell index; UpdateHover handles indices outside the 42
        // cells.
        int index = GetIndexAt(x, y);
        UpdateHover(index);
    }

    //moves the hover frame to the cell with the given index, or removes it when out of range
    private void UpdateHover(int index) {
        // Outside the grid the old frame is erased and hoverDate becomes DateTime.MinValue, which
        // OnMouseUp reads as "no date chosen".
        if (index < 0 || index >= this.visibleDates.Length) { // out of range
            Graphics g = this.CreateGraphics();
            DrawHoverFrame(g, this.hoverDate, false);
            // Erasing the hover frame paints over the today frame's outer rectangle, which has the
            // same bounds, so the today mark is redrawn after it.
            DrawTodayMark(g);
            g.Dispose();
            this.hoverDate = DateTime.MinValue;
            return;
        }

        // Draws only when the hovered cell changes, directly on the screen rather than into the
        // buffer.
        if (this.hoverDate != visibleDates[index]) {  // in the range
            Graphics g = this.CreateGraphics();

            DrawHoverFrame(g, this.hoverDate, false);
            DrawHoverFrame(g, visibleDates[index], true);
            DrawTodayMark(g);
            g.Dispose();

            this.hoverDate = visibleDates[index];
        }
    }

    #endregion

    #region Realign Control

    //hides the control and raises the dismissed event
    private void Dismiss() {
        // Hides the popup and raises dismissed; used on focus loss on Windows CE.
        Hide();
        if (dismissed != null) { dismissed(this, System.EventArgs.Empty); }
    }

    public void CloseAndRestoreFocus() {
        // The flag makes OnLostFocus skip the host notification while the calendar hides and hands
        // focus back to the host.
        suppressLostFocus = true;
        Hide();
        if (host != null) { host.Focus(); }
        suppressLostFocus = false;
    }

    /// <summary>
    /// Recomputes the client size from the shown parts: 164 units wide plus 24 for week numbers;
    /// 135 high plus 12 for the date footer, 17 for the time line and a 5-unit margin.
    /// </summary>
    private void UpdateSize() {
        int width = 164 + ((this.showWeekNumbers) ? 24 : 0);
        int height = CalendarLayout.footerOrigin.Y + ((this.showDateFooter) ? 12 : 0) + ((this.timeEnabled) ? 17 : 0) + 5;

        // Hack to get it working after deserializing
        if (this.Site != null && this.Site.DesignMode) { this.scale = (this.ClientSize.Width <= width && this.ClientSize.Height <= height) ? 1 : 2; }
        // Example at scale 2 with week numbers, date footer and time line: 376 by 338 pixels.
        this.ClientSize = new Size(this.scale * width, this.scale * height);

    }

    #endregion

    #endregion

    #region Private Fields

    #region Drawing

    /// <summary>
    /// Holds the last rendered frame; sized to the control in EnsureBuffer and copied to the screen
    /// in OnPaint.
    /// </summary>
    private Bitmap bufferBitmap = null; // double buffer
    private Graphics bufferGraphics = null;

    private SolidBrush foreBrush;
    private SolidBrush disabledTextBrush;
    private SolidBrush highlightBrush;
    private SolidBrush highlightTextBrush;
    private Pen hoverPen;

    private Font boldFont;
    private SolidBrush headerBrush;
    private SolidBrush headerTextBrush;

    private SolidBrush backBrush;
    private Pen backPen;

    private SolidBrush frameBrush;
    private Pen framePen;

    #endregion

    /// <summary>
    /// Invoked directly by Dismiss, SetDate and OnKeyUp after a null check.
    /// </summary>
    private EventHandler dismissed;
    private EventHandler dateChanged;
    private EventHandler timeModeChanged;

    // whether a custom today date was set
    private bool hasCustomToday = false;

    //todayDate
    private DateTime todayDate = System.DateTime.Today;

    //calculated in CalculateFirstVisibleDate() shows first day in the month calendar
    private DateTime firstVisibleDate;

    //selected date (displayed in titlebar)
    private DateTime selectedDate = System.DateTime.Today;

    //date which would be selected by clicking down the mouse
    private DateTime hoverDate = System.DateTime.Today;

    //stored value of current year or month - to reduce generation of new items
    private int cachedMonth = -1;
    /// <summary>
    /// Month and year of the grid currently in visibleDates; -1 forces a rebuild on the first
    /// paint.
    /// </summary>
    private int cachedYear = -1;

    //filled in FillVisibleDates() and used in DrawDays() to draw calendar body
    private DateTime[] visibleDates = new DateTime[42];

    /// <summary>
    /// True between a press in the grid and the next mouse up; while set, mouse moves drive the
    /// hover frame.
    /// </summary>
    private bool mouseSelecting = false;

    /// <summary>
    /// Tells which editor type was created, so casts to NumericUpDown or TextBox follow it.
    /// </summary>
    private bool useNumericEditor = true;

    private ContextMenu monthMenu = null;
    private Control yearEditor = null;

    /// <summary>
    /// Hit rectangles in scaled pixels; the buttons are set in EnsureBuffer, the month and year
    /// titles in DrawHeader.
    /// </summary>
    private Rectangle previousButtonRect = Rectangle.Empty;
    private Rectangle nextButtonRect = Rectangle.Empty;
    private Rectangle monthTitleRect = Rectangle.Empty;
    private Rectangle yearTitleRect = Rectangle.Empty;

    private Point[] previousArrow = new Point[3];
    private Point[] nextArrow = new Point[3];

    /// <summary>
    /// Default means the culture's first day; see GetFirstDayOfWeek.
    /// </summary>
    private WeekStartDay weekStart = WeekStartDay.Default;

    private CalendarWeekRule weekRule = DateTimeFormatInfo.CurrentInfo.CalendarWeekRule;

    /// <summary>
    /// The allowed selection range, kept inside CalendarHost.MinimumDate and
    /// CalendarHost.MaximumDate by the setters.
    /// </summary>
    private DateTime minDate = CalendarHost.MinimumDate;
    private DateTime maxDate = CalendarHost.MaximumDate;

    private bool showDateFooter = true;
    private bool highlightToday = true;
    private bool showWeekNumbers = false;
    private bool timeEnabled = false;
    /// <summary>
    /// True while time mode is chosen; set in SetDate and cleared by arrow moves in OnKeyUp.
    /// </summary>
    private bool timeSelected = false;

    private bool gradientHeader = false;
    /// <summary>
    /// Empty means initials are taken from the culture's day names in GetDayInitialsRow.
    /// </summary>
    private string dayInitials = string.Empty;

    /// <summary>
    /// Each list holds boxed DateTime values; see IsBold for how each list is matched.
    /// </summary>
    private ArrayList boldDates = new ArrayList();
    private ArrayList specificDates = new ArrayList();
    private ArrayList monthlyDates = new ArrayList();

    private string todayText = ResourceStrings.GetString(410352143);
    private string timeText = ResourceStrings.GetString(410352660);

    /// <summary>
    /// Set only for the duration of CloseAndRestoreFocus.
    /// </summary>
    private bool suppressLostFocus;

    #endregion

    #region Layout

    /// <summary>
    /// Layout constants in unscaled pixels, multiplied by scale when drawing and hit-testing.
    /// </summary>
    private sealed class CalendarLayout {
        public static Point gridOrigin = new Point(6, 43);
        /// <summary>
        /// Cells are 23 by 14 units, and rows are placed 15 units apart, so six rows from y = 43
        /// end at 133, above the footer at 135.
        /// </summary>
        public static Size cellSize = new Size(23, 14);
        public static Size buttonMargin = new Size(6, 6);
        public static Size buttonSize = new Size(20, 15);
        public static Size arrowSize = new Size(13, 9);
        public static Size arrowTipSize = new Size(5, 10);
        public static Point footerOrigin = new Point(6, 135);
        public static Point weekNumberOrigin = new Point(6, 43);
    }

    /// <summary>
    /// Gates closing the popup after a selection and dismissing it on focus loss; cleared briefly
    /// while the year editor is hidden in code.
    /// </summary>
    internal bool editorShown = false;
    private CalendarHost host = null;
    /// <summary>
    /// Integer factor from the constructor's DPI check; in design mode UpdateSize picks 1 or 2 from
    /// the current client size.
    /// </summary>
    private int scale = 1;

    #endregion

}
