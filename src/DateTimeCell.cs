/*
 * A list cell that stores a DateTime in its base item, paints it as formatted text with an
 * optional drop-down arrow, and on tap borrows a DateTimeInput editor from its owning list.
 * HandleTap configures that editor from the cell's settings and registers ApplyValue with its
 * value-changed hook; Deactivate commits, hides and releases it. DateTimeCell.NullDate stands for
 * "no date" unless AllowNull and clearOnNull let a real null be stored. The display text always
 * uses the format field, which FormatString fills with a culture short pattern whenever no
 * explicit format is given.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.Windows.Forms;
internal sealed class DateTimeCell : BarItem
{
  /// <summary>
  /// Static defaults are shared by every instance; changing them affects only cells constructed
  /// afterwards.
  /// </summary>
  public static DateTime NullDate = DateTime.MinValue;
  public static bool clearOnNull = true;
  /// <summary>
  /// Only the hour, minute and second are used; the constructor turns them into a TimeSpan.
  /// </summary>
  public static DateTime defaultStartTime = new DateTime(1, 1, 1, 0, 0, 0);
  public static DateTime defaultEndTime = new DateTime(1, 1, 1, 23, 30, 0);
  /// <summary>
  /// Copied into timeStep and handed to the time part's SetTimeStep when the editor opens.
  /// </summary>
  public static double defaultTimeStep = 30.0;
  public static int defaultWidth = 90;
  /// <summary>
  /// Set after a paint failure so that the next successful paint clears the error text.
  /// </summary>
  private bool errorShown;
  /// <summary>
  /// Non-null only while an editor is attached, from HandleTap until Deactivate.
  /// </summary>
  private DateTimeInput editor;
  private DateFormatKind formatKind;
  /// <summary>
  /// While true, FormatString reports empty even though format holds the derived culture pattern.
  /// </summary>
  private bool useDefaultFormat = true;
  private string format = string.Empty;
  /// <summary>
  /// The colour key makes white pixels of the arrow image transparent.
  /// </summary>
  private ImageAttributes imageAttributes;
  private bool allowNull;
  private string nullText;
  private bool showUpDown;
  private bool showButton = true;
  private DateTime minDate = CalendarHost.MinimumDate;
  private DateTime maxDate = CalendarHost.MaximumDate;
  private bool showNowButton;
  private TimeSpan startTime;
  private TimeSpan endTime;
  private double timeStep;
  public DateTimeCell()
  {
    this.FormatKind = DateFormatKind.DateAndTime;
    this.SetValue((object) DateTimeCell.NullDate);
    this.imageAttributes = new ImageAttributes();
    this.imageAttributes.SetColorKey(Color.White, Color.White);
    this.allowNull = false;
    this.nullText = ResourceStrings.GetString(410352660);
    // Assigning empty marks the format as default and derives the culture pattern for the kind
    // just set.
    this.FormatString = string.Empty;
    this.showNowButton = false;
    this.startTime = new TimeSpan(DateTimeCell.defaultStartTime.Hour, DateTimeCell.defaultStartTime.Minute, DateTimeCell.defaultStartTime.Second);
    this.endTime = new TimeSpan(DateTimeCell.defaultEndTime.Hour, DateTimeCell.defaultEndTime.Minute, DateTimeCell.defaultEndTime.Second);
    this.timeStep = DateTimeCell.defaultTimeStep;
  }
  public DateTimeCell(string text, DateFormatKind kind)
  {
    this.useDefaultFormat = true;
    this.format = string.Empty;
    this.showButton = true;
    this.minDate = CalendarHost.MinimumDate;
    this.maxDate = CalendarHost.MaximumDate;
    this.SetName(text);
    this.FormatKind = kind;
    this.SetValue((object) DateTimeCell.NullDate);
    this.imageAttributes = new ImageAttributes();
    this.imageAttributes.SetColorKey(Color.White, Color.White);
    this.allowNull = false;
    this.nullText = ResourceStrings.GetString(410352660);
    this.FormatString = string.Empty;
    this.showNowButton = false;
  }
  /// <summary>
  /// Copies only AllowNull, FormatKind, FormatString, NullText and ShowNowButton; the value itself
  /// is copied by Clone. FormatKind is set before FormatString so that an empty format is derived
  /// for the copied kind.
  /// </summary>
  public DateTimeCell(BarItem item)
    : base(item)
  {
    if (item is DateTimeCell)
    {
      DateTimeCell cell = (DateTimeCell) item;
      this.AllowNull = cell.AllowNull;
      this.FormatKind = cell.FormatKind;
      this.FormatString = cell.FormatString;
      this.NullText = cell.NullText;
      this.ShowNowButton = cell.ShowNowButton;
    }
    this.imageAttributes = new ImageAttributes();
    this.imageAttributes.SetColorKey(Color.White, Color.White);
  }
  /// <summary>
  /// Repeatedly deletes one character at the first match of eight resource strings, tried in a
  /// fixed order, until none matches. A match at index 0 counts as no match, so a leading
  /// occurrence is kept.
  /// </summary>
  internal string StripFormatChars(string text)
  {
    string str = text;
    bool flag = true;
    while (flag)
    {
      int num = str.IndexOf(ResourceStrings.GetString(410352724));
      if (num > 0)
        str = str.Remove(num, 1);
      else if ((num = str.IndexOf(ResourceStrings.GetString(410352732))) > 0)
        str = str.Remove(num, 1);
      else if ((num = str.IndexOf(ResourceStrings.GetString(410352708))) > 0)
        str = str.Remove(num, 1);
      else if ((num = str.IndexOf(ResourceStrings.GetString(410352676))) > 0)
        str = str.Remove(num, 1);
      else if ((num = str.IndexOf(ResourceStrings.GetString(410352665))) > 0)
        str = str.Remove(num, 1);
      else if ((num = str.IndexOf(ResourceStrings.GetString(410352684))) > 0)
        str = str.Remove(num, 1);
      else if ((num = str.IndexOf(ResourceStrings.GetString(410352641))) > 0)
        str = str.Remove(num, 1);
      else if ((num = str.IndexOf(ResourceStrings.GetString(410322850))) > 0)
        str = str.Remove(num, 1);
      else
        flag = false;
    }
    return str;
  }
  protected override void PaintContent(Graphics graphics, ref Rectangle bounds)
  {
    // Reserves a strip three base units wide on the right; the arrow is later placed at the new
    // right edge, inside that strip.
    bounds.Width -= 3 * GroupedListControl.BaseUnit;
    try
    {
      this.DrawText(graphics, this.GetText(), this.GetFont(), (Brush) this.foreBrush, bounds, this.GetTextAlign(), false);
      if (this.errorShown)
        this.SetError(string.Empty);
    }
    catch (Exception ex)
    {
      // SetError resets errorShown to false, so the flag must be set after this call.
      this.SetError(ex.Message);
      this.errorShown = true;
    }
    if (!this.showButton)
      return;
    Image arrow = GroupedListControl.GetMoreArrowImage();
    Rectangle arrowBounds = GroupedListControl.ArrowBounds;
    arrowBounds.Offset(bounds.Right, bounds.Y);
    graphics.DrawImage(arrow, arrowBounds, 0, 0, arrow.Width, arrow.Height, GraphicsUnit.Pixel, this.imageAttributes);
  }
  private void SetError(string message)
  {
    this.SetErrorText(message);
    this.errorShown = false;
  }
  /// <summary>
  /// A second tap with an editor already attached only refocuses it and raises Selected.
  /// </summary>
  protected internal override void HandleTap(int top, int right)
  {
    if (this.IsEnabled())
    {
      if (this.editor != null)
      {
        this.editor.Focus();
        this.RaiseSelected((object) this, new ItemChangedEventArgs((BarItem) this, 0, this.GetName()));
      }
      else
      {
        // Updating stays true while the editor is configured, except around RaiseSelected, where
        // it is briefly false.
        this.Updating = true;
        GroupedListControl list = this.GetOwner();
        if (list.GetOrCreateControl(typeof (DateTimeInput)) is DateTimeInput input)
        {
          input.SetOwner(this);
          input.Enabled = true;
          input.SetSection(this.FormatKind);
          input.SetDisplayFormat(this.format);
          input.SetNullable(this.AllowNull);
          input.GetDatePart().GetNowButton().SetVisible(this.ShowNowButton);
          input.GetDatePart().SetMaxDate(this.MaxDate);
          input.GetDatePart().SetMinDate(this.MinDate);
          input.GetTimePart().SetShowUpDown(this.ShowUpDown);
          input.GetDatePart().SetShowButton(this.showButton);
          input.GetTimePart().SetShowButton(this.showButton);
          input.GetTimePart().SetStartTime(new DateTime(1, 1, 1, this.startTime.Hours, this.startTime.Minutes, this.startTime.Seconds));
          input.GetTimePart().SetEndTime(new DateTime(1, 1, 1, this.endTime.Hours, this.endTime.Minutes, this.endTime.Seconds));
          input.GetTimePart().SetTimeStep(this.timeStep);
          try
          {
            // A NullDate value still seeds the editor with the current time; with AllowNull both
            // parts are then marked as having no value.
            if (this.CurrentDate == DateTimeCell.NullDate)
            {
              input.SetValueSilently((object) DateTime.Now);
              if (this.AllowNull)
              {
                input.GetDatePart().SetHasValue(false);
                input.GetTimePart().SetHasValue(false);
              }
            }
            else
              input.SetValueSilently((object) this.CurrentDate);
          }
          catch
          {
            // Any failure while seeding the value falls back to the current time.
            input.SetValueSilently((object) DateTime.Now);
          }
          this.editor = input;
          this.editor.AddValueChanged(new DateTimeInput.ValueSetter(this.ApplyValue));
          input.Bounds = this.GetEditorBounds(top);
          this.Updating = false;
          this.RaiseSelected((object) this, new ItemChangedEventArgs((BarItem) this, 0, this.GetName()));
          this.Updating = true;
          // The field is checked again because Selected handlers have run in between.
          if (this.editor != null)
          {
            this.editor.ShowEditor();
            // A tap that lands on the arrow's hit area also enables the drop-down part.
            if (this.IsOnArrow(right, top))
              this.editor.SetPartEnabled(true);
          }
        }
        // Click and the base handling run even if the owner returned no DateTimeInput.
        this.Updating = false;
        this.RaiseClick((object) this, new ItemChangedEventArgs((BarItem) this, 0, this.GetName()));
        base.HandleTap(top, right);
      }
    }
  }
  public bool IsEditorOpen()
  {
    return this.editor != null && this.editor.IsEditingPart();
  }
  public void SetEditorVisible(bool visible)
  {
    if (this.editor == null)
      return;
    this.editor.SetPartEnabled(visible);
  }
  /// <summary>
  /// Return is always consumed; Up and Down only while the editor's part is open.
  /// </summary>
  protected internal override bool ProcessKey(Keys keys)
  {
    if (keys == Keys.Return)
      return true;
    switch (keys)
    {
      case Keys.Up:
      case Keys.Down:
        return this.IsEditorOpen();
    }
    return false;
  }
  protected internal override bool ProcessKeyUp(Keys keys)
  {
    switch (keys)
    {
      case Keys.Up:
      case Keys.Down:
      case Keys.Return:
        return this.IsEditorOpen();
    }
    return false;
  }
  /// <summary>
  /// Tests the owner's last mouse point, not the tap coordinates, against a hit box four base units
  /// wide and one pixel shorter than the cell. In the default case, with BaseUnit 5,
  /// DefaultCellPadding 2 and right 200, the box starts at X 178 and is 20 wide.
  /// </summary>
  private bool IsOnArrow(int right, int top)
  {
    Point mouse = this.GetOwner().GetLastMousePoint();
    Rectangle rectangle = new Rectangle();
    switch (this.GetArrowPlacement())
    {
      default:
        rectangle.X = right - (GroupedListControl.BaseUnit * 4 + GroupedListControl.DefaultCellPadding);
        rectangle.Y = top;
        rectangle.Width = GroupedListControl.BaseUnit * 4;
        rectangle.Height = this.GetHeight() - 1;
        break;
      case ArrowPlacement.Right:
        // With the arrow on the right, the box sits left of the label width plus the owner's
        // content padding.
        rectangle.X = right - (this.GetLabelWidth() + this.GetOwner().GetContentPadding()) - GroupedListControl.BaseUnit * 4;
        rectangle.Y = top;
        rectangle.Width = GroupedListControl.BaseUnit * 4;
        rectangle.Height = this.GetHeight() - 1;
        break;
      case ArrowPlacement.Top:
        rectangle.X = right - (GroupedListControl.BaseUnit * 4 + GroupedListControl.DefaultCellPadding);
        // With the arrow on top, the box is shifted down past the label.
        rectangle.Y = top + this.GetLabelHeight();
        rectangle.Width = GroupedListControl.BaseUnit * 4;
        rectangle.Height = this.GetHeight() - 1;
        break;
    }
    return rectangle.Contains(mouse.X, mouse.Y);
  }
  protected internal override void ApplyValue(object value)
  {
    if (this.editor == null)
      return;
    // A null is honoured only when AllowNull is true, and then only the date part is cleared.
    if (value == null)
    {
      if (!this.AllowNull)
        return;
      this.editor.Focus();
      this.editor.GetDatePart().SetHasValue(false);
    }
    else
    {
      // Values that are neither DateTime nor string are ignored.
      if (!(value is DateTime) && !(value is string))
        return;
      this.editor.SetValueSilently(value);
    }
  }
  protected internal override void Deactivate()
  {
    // The editor commits before the base deactivation runs, and the reference is then dropped so
    // that the next tap configures a fresh editor.
    if (this.editor != null)
      this.editor.CommitAndHide();
    base.Deactivate();
    this.editor = (DateTimeInput) null;
  }
  protected internal override void ScrollEditor(int offset)
  {
    // Keeps an open editor aligned with the cell while the list scrolls.
    if (this.editor != null)
      this.editor.Top += offset;
    base.ScrollEditor(offset);
  }
  internal override bool HasFocus()
  {
    if (this.editor != null)
      return this.editor.HasFocusWithin();
    return base.HasFocus();
  }
  public override string ToString()
  {
    if (!(this.GetName() == string.Empty) && this.GetName() != null)
      return this.GetName();
    if (this.Site != null)
      return this.Site.Name;
    return ResourceStrings.GetString(410352649);
  }
  public override Control GetEditorControl()
  {
    return (Control) this.editor;
  }
  public DateFormatKind FormatKind
  {
    get
    {
      return this.formatKind;
    }
    set
    {
      if (value == this.formatKind)
        return;
      this.formatKind = value;
      // Reassigning the property to itself re-derives the culture pattern for the new kind when
      // the format is default; an explicit format is left as is.
      this.FormatString = this.FormatString;
      this.UpdateDisplayText();
    }
  }
  protected bool HasFormatKind()
  {
    // True for any kind other than DateAndTime, the kind the parameterless constructor sets.
    return this.formatKind != DateFormatKind.DateAndTime;
  }
  internal bool HasValue()
  {
    return this.CurrentDate != DateTimeCell.NullDate;
  }
  public DateTime CurrentDate
  {
    get
    {
      // A stored null reads as NullDate; SetValue converts every non-null value to DateTime, so
      // the cast holds.
      object obj = this.GetValue();
      if (obj != null)
        return (DateTime) obj;
      return DateTimeCell.NullDate;
    }
    set
    {
      this.SetValue((object) value);
    }
  }
  public override string GetText()
  {
      DateTime dateTime = this.CurrentDate;
      if (!(dateTime != DateTimeCell.NullDate))
        return this.NullText;
      try
      {
        // Uses the format field, so a default format still yields the culture pattern; a bad
        // pattern falls back to the parameterless ToString.
        return this.CurrentDate.ToString(this.format, (IFormatProvider) DateTimeFormatInfo.CurrentInfo);
      }
      catch
      {
        return this.CurrentDate.ToString();
      }
  }
  public override void SetText(string value)
  {
      // Empty text or the NullText clears the value; SetValue decides whether that becomes null or
      // NullDate.
      if (value == string.Empty || value == this.NullText)
        this.SetValue((object) null);
      else
      {
        try
        {
          // Parsing with the current culture is tried first; if both attempts fail, the exception
          // from the invariant parse propagates.
          this.SetValue((object) Convert.ToDateTime(value, (IFormatProvider) DateTimeFormatInfo.CurrentInfo));
        }
        catch (Exception)
        {
          this.SetValue((object) Convert.ToDateTime(value, (IFormatProvider) DateTimeFormatInfo.InvariantInfo));
        }
      }
  }
  public override void SetValue(object value)
  {
      // Non-DateTime values are converted with the current culture and may throw. Null is stored
      // only when AllowNull and clearOnNull are both true; otherwise it becomes NullDate.
      if (value != null)
      {
        if (value is DateTime)
          base.SetValue(value);
        else
          base.SetValue((object) Convert.ToDateTime(value, (IFormatProvider) DateTimeFormatInfo.CurrentInfo));
      }
      else if (this.AllowNull && DateTimeCell.clearOnNull)
        base.SetValue(value);
      else
        base.SetValue((object) DateTimeCell.NullDate);
  }
  public string FormatString
  {
    get
    {
      if (this.useDefaultFormat)
        return string.Empty;
      return this.format;
    }
    set
    {
      if (value == string.Empty || value == null)
      {
        this.useDefaultFormat = true;
        switch (this.FormatKind)
        {
          case DateFormatKind.Date:
            this.format = DateTimeFormatInfo.CurrentInfo.ShortDatePattern;
            break;
          case DateFormatKind.Time:
            this.format = DateTimeFormatInfo.CurrentInfo.ShortTimePattern;
            break;
          default:
            // The default for DateAndTime joins the short date and short time patterns with a
            // resource separator.
            this.format = DateTimeFormatInfo.CurrentInfo.ShortDatePattern + ResourceStrings.GetString(410326544) + DateTimeFormatInfo.CurrentInfo.ShortTimePattern;
            break;
        }
        this.UpdateDisplayText();
      }
      else
      {
        this.useDefaultFormat = false;
        this.format = value;
        this.UpdateDisplayText();
      }
    }
  }
  public bool AllowNull
  {
    get
    {
      return this.allowNull;
    }
    set
    {
      this.allowNull = value;
      // Turning AllowNull off while null is stored replaces the null with NullDate.
      if (this.allowNull || this.GetValue() != null)
        return;
      this.SetValue((object) DateTimeCell.NullDate);
    }
  }
  public string NullText
  {
    get
    {
      return this.nullText;
    }
    set
    {
      this.nullText = value;
    }
  }
  public bool ShowUpDown
  {
    get
    {
      return this.showUpDown;
    }
    set
    {
      if (value == this.showUpDown)
        return;
      this.showUpDown = value;
      this.UpdateDisplayText();
    }
  }
  public bool ShowButton
  {
    get
    {
      return this.showButton;
    }
    set
    {
      if (this.showButton == value)
        return;
      this.showButton = value;
      // Pushes the change into an open editor's date and time parts as well.
      if (this.editor != null)
      {
        this.editor.GetTimePart().SetShowButton(value);
        this.editor.GetDatePart().SetShowButton(value);
      }
      this.UpdateDisplayText();
    }
  }
  public DateTime MaxDate
  {
    get
    {
      return this.maxDate;
    }
    set
    {
      if (value == this.maxDate)
        return;
      // MaxDate must stay between MinDate and CalendarHost.MaximumDate; the exception's second
      // argument is a date formatted with a resource pattern.
      if (value < this.minDate)
        throw new ArgumentException(ResourceStrings.GetString(410352894), value.ToString(ResourceStrings.GetString(410352860)));
      if (value > CalendarHost.MaximumDate)
        throw new ArgumentException(ResourceStrings.GetString(410352836), CalendarHost.MaximumDate.ToString(ResourceStrings.GetString(410352860)));
      this.maxDate = value;
      // A stored value above the new maximum is clamped down to it; a NullDate value is never
      // above it.
      if (this.GetValue() == null || this.maxDate >= this.CurrentDate)
        return;
      this.SetValue((object) this.maxDate);
    }
  }
  public DateTime MinDate
  {
    get
    {
      return this.minDate;
    }
    set
    {
      if (value == this.minDate)
        return;
      if (value > this.maxDate)
        throw new ArgumentException(ResourceStrings.GetString(410352824), value.ToString(ResourceStrings.GetString(410352860)));
      if (value < CalendarHost.MinimumDate)
        throw new ArgumentException(ResourceStrings.GetString(410352793), CalendarHost.MinimumDate.ToString(ResourceStrings.GetString(410352860)));
      this.minDate = value;
      // A stored value below the new minimum is raised to it. This includes NullDate, so any
      // MinDate later than DateTime.MinValue replaces an empty value with that minimum.
      if (this.GetValue() == null || this.minDate <= this.CurrentDate)
        return;
      this.SetValue((object) this.minDate);
    }
  }
  public bool ShowNowButton
  {
    get
    {
      return this.showNowButton;
    }
    set
    {
      if (this.showNowButton == value)
        return;
      this.showNowButton = value;
      this.UpdateDisplayText();
    }
  }
  public TimeSpan StartTime
  {
    get
    {
      return this.startTime;
    }
    set
    {
      if (this.startTime == value)
        return;
      // StartTime, EndTime and TimeStep are read only in HandleTap, so changes while an editor is
      // open do not reach it.
      this.startTime = value;
    }
  }
  protected bool HasStartTime()
  {
    // False only for exactly 00:00:00, the defaultStartTime; the days component is not checked.
    if (this.startTime.Hours == 0 && this.startTime.Minutes == 0)
      return this.startTime.Seconds != 0;
    return true;
  }
  public TimeSpan EndTime
  {
    get
    {
      return this.endTime;
    }
    set
    {
      if (this.endTime == value)
        return;
      this.endTime = value;
    }
  }
  protected bool HasEndTime()
  {
    // False only for exactly 23:30:00, the defaultEndTime; the days component is not checked.
    if (this.endTime.Hours == 23 && this.endTime.Minutes == 30)
      return this.endTime.Seconds != 0;
    return true;
  }
  public double TimeStep
  {
    get
    {
      return this.timeStep;
    }
    set
    {
      if (this.timeStep == value)
        return;
      this.timeStep = value;
    }
  }
  public override BarItem Clone()
  {
    DateTimeCell cell = new DateTimeCell((BarItem) this);
    // The raw value goes through SetValue, so a stored null stays null only if the copy's
    // AllowNull and clearOnNull permit it.
    cell.SetValue(this.GetValue());
    return (BarItem) cell;
  }
}
