/*
 * Edits a date, a time or both for a DateTimeCell owner by hosting two CalendarHost children, a
 * date part and a time part, laid out and shown by section (Date, Time or Less). While
 * SuppressEvents is clear, each part change runs PartValueChanged, which reads both parts through
 * ReadValue and writes the result to the owner. CommitAndHide writes the value once more before
 * hiding. Arrow keys pressed while no part is in field editing are rewritten to Up or Down and
 * raised as this control's own key events, except where Left or Right moves focus between the
 * parts. SetOwner must come before ShowEditor, which reads the owner's null text.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

internal sealed class DateTimeInput : System.Windows.Forms.Control {
	/// <summary>
	/// Cell that receives read values; while null, PartValueChanged and CommitAndHide skip writing
	/// to it.
	/// </summary>
	private DateTimeCell owner;
	private CalendarHost datePart;
	private DateFormatKind section;
	private CalendarHost timePart;
	private bool nullable;
	private string displayFormat = null;
	private ValueSetter valueChanged = null;

	/// <summary>
	/// Handler that takes the editor's value (the owner's ApplyValue). Never raised here.
	/// </summary>
	internal delegate void ValueSetter(object value);

    public bool SuppressEvents = false;      /* When set, value changes of the parts are not passed to the owner */

    #region Constructors
    internal DateTimeInput() {
		SetOwner(null);

        /* Include the double control structure with a time-picker and a date-picker */
		datePart = new CalendarHost();
		Controls.Add(datePart);
		datePart.BringToFront();
		timePart = new CalendarHost();
		timePart.Visible = false;
		timePart.Bounds = new Rectangle(0, 0, 60, 0);
		timePart.SetFormatStyle(DateFormatKind2.CustomTime);
		// Range and step come from DateTimeCell's shared defaults because no owner exists yet;
		// SetOwner(null) ran first.
		timePart.SetStartTime(DateTimeCell.defaultStartTime);
		timePart.SetTimeStep(DateTimeCell.defaultTimeStep);
		timePart.SetEndTime(DateTimeCell.defaultEndTime);
		Controls.Add(timePart);
		// Starts in the Less section, where ShowEditor shows both parts side by side.
		SetSection(DateFormatKind.Less);
		// The current culture's short date pattern becomes the date part's custom format, for
		// example M/d/yyyy under en-US.
		SetDisplayFormat(DateTimeFormatInfo.CurrentInfo.ShortDatePattern);

		// Value changes of both parts and the date part's check box all go to PartValueChanged,
		// which copies the date part's checked state to the time part.
		timePart.AddValueChanged(new EventHandler(PartValueChanged));
		datePart.AddValueChanged(new EventHandler(PartValueChanged));
		datePart.AddCheckedChanged(new EventHandler(PartValueChanged));

		timePart.KeyDown += new KeyEventHandler(TimePartKeyDown);
		timePart.KeyPress += new KeyPressEventHandler(TimePartKeyPress);
		timePart.KeyUp += new KeyEventHandler(TimePartKeyUp);

		datePart.KeyDown += new KeyEventHandler(DatePartKeyDown);
		datePart.KeyPress += new KeyPressEventHandler(DatePartKeyPress);
		datePart.KeyUp += new KeyEventHandler(DatePartKeyUp);

		timePart.GotFocus += new System.EventHandler(PartGotFocus);
		timePart.LostFocus += new System.EventHandler(PartLostFocus);

		datePart.GotFocus += new System.EventHandler(PartGotFocus);
		datePart.LostFocus += new System.EventHandler(PartLostFocus);

		// Runs last because SetNullable configures both parts, which must already exist.
		SetNullable(true);
	}
	#endregion

	#region Dispose
	protected override void Dispose(bool disposing) {
		if (disposing) {

			/* Release this control */
			if (datePart != null) {
				datePart.Dispose();
				datePart = null;
			}
			if (timePart != null) {
				timePart.Dispose();
				timePart = null;
			}
		}
		base.Dispose(disposing);
	}
	#endregion

	#region Event handling
	/// <summary>
	/// When the date part is not in field editing, Left becomes Up. Right becomes Down in the Date
	/// section; in the other sections Right moves focus to the time part's first field and is not
	/// forwarded. Converted keys are raised as this control's KeyDown.
	/// </summary>
	private void DatePartKeyDown(object sender, KeyEventArgs e) {
		if (IsEditingPart() == false) {
			if (e.KeyCode == Keys.Left) {
				e = new KeyEventArgs(Keys.Up);
			} else {
				if (e.KeyCode == Keys.Right) {
					if (GetSection() == DateFormatKind.Date) {
						e = new KeyEventArgs(Keys.Down);
					} else {
						/* Will be captured by lower level */
						timePart.Focus();
						timePart.SelectFirstField();
						return;
					}
				}
            }
		}
		base.OnKeyDown(e);
	}

	private void DatePartKeyPress(object sender, KeyPressEventArgs e) {
		base.OnKeyPress(e);
	}

    /// <summary>
    /// Mirrors DatePartKeyDown so each forwarded KeyDown gets a matching KeyUp; a Right that moved
    /// focus to the time part is swallowed here too.
    /// </summary>
    private void DatePartKeyUp(object sender, KeyEventArgs e) {
		if (IsEditingPart() == false) {
			if (e.KeyCode == Keys.Left) {
				e = new KeyEventArgs(Keys.Up);
			} else {
				if (e.KeyCode == Keys.Right) {
					if (GetSection() == DateFormatKind.Date) {
						e = new KeyEventArgs(Keys.Down);
					} else {
						/* Nothing to alter here  */
						return;
					}
				}
			}
		}
		base.OnKeyUp(e);
    }

	/* Special case of nested keydown event */
    private void TimePartKeyDown(object sender, KeyEventArgs e) {
		if (IsEditingPart() == false) {
			if (e.KeyCode == Keys.Left) {
				if (GetSection() == DateFormatKind.Time) {
					e = new KeyEventArgs(Keys.Up);
				} else {

					/* Will be captured by the date part */
					datePart.Focus();
					datePart.SelectLastField();
					return;
				}
			} else {
				if (e.KeyCode == Keys.Right) {
					e = new KeyEventArgs(Keys.Down);
				}
			}
		}
		base.OnKeyDown(e);
	}

	private void TimePartKeyPress(object sender, KeyPressEventArgs e) {
		base.OnKeyPress(e);
	}

	/// <summary>
	/// Mirrors TimePartKeyDown; a Left that moved focus to the date part produces no KeyUp.
	/// </summary>
	private void TimePartKeyUp(object sender, KeyEventArgs e) {
		if (IsEditingPart()==false) {
			if (e.KeyCode == Keys.Left) {
				if (GetSection() == DateFormatKind.Time) {
					e = new KeyEventArgs(Keys.Up);
				} else {
					return;
				}
			} else {
				if (e.KeyCode == Keys.Right) {
					e = new KeyEventArgs(Keys.Down);
				}
			}
		}
		base.OnKeyUp(e);
	}
    #endregion

    #region Internal Methods
    /// <summary>
    /// Switches the date part to the custom style before setting the pattern; an exception from
    /// either call yields false instead of propagating.
    /// </summary>
    private bool ApplyFormat(string value) {

		try {
			
			datePart.SetFormatStyle(DateFormatKind2.Custom);
			datePart.SetCustomFormat(value);
			
			return true;
		} catch (Exception) {
			return false;
		}
	}

	/// <summary>
	/// When nullable, an unchecked date or time part yields null. In the Date section the date
	/// part's value is returned as it is. Otherwise the date part supplies the day and the time
	/// part supplies hour to millisecond, so a date part on day D with any time and a time part at
	/// 14:30:15 give day D at 14:30:15.
	/// </summary>
	private object ReadValue() {
		if (IsNullable()) {
			if (datePart.IsChecked() == false || timePart.IsChecked() == false) {
				return null;
			}
		}

		DateTime date = datePart.GetValue();

		if (GetSection() == DateFormatKind.Date) {
			return date;
		} else {
			return new DateTime(date.Year, date.Month, date.Day, 
									timePart.GetValue().Hour, timePart.GetValue().Minute, timePart.GetValue().Second, timePart.GetValue().Millisecond);
		}
	}

	internal void SetValue(object value) {
		// The date part is checked first so a value shows instead of null text; null unchecks it.
		datePart.SetChecked(value != null);
		// Convert.ToDateTime maps null to DateTime.MinValue, so each part gets a DateTime. If the
		// time part throws on the value, the current time is used instead.
		datePart.SetValue(Convert.ToDateTime(value));
		try {
			timePart.SetValue(Convert.ToDateTime(value));
		} catch {
			timePart.SetValue(DateTime.Now);
		}
	}
	#endregion

	#region Internal Properties
	public CalendarHost GetDatePart() {
		return datePart;
	}
	public CalendarHost GetTimePart()
	{
		return timePart;
	}

	internal DateTimeCell GetOwner() {
		return owner;
	}
	internal void SetOwner(DateTimeCell panelElement) {
		owner = panelElement;
	}
	#endregion

	#region Public Methods
	/// <summary>
	/// The owner's Updating flag is set while the read value is written back; failures in reading
	/// or writing are ignored, so the editor always hides and both pickers close.
	/// </summary>
	public void CommitAndHide() {
		if (GetOwner() != null) {
			GetOwner().Updating = true;
			valueChanged -= new ValueSetter(GetOwner().ApplyValue);
			try {
				GetOwner().SetValue(ReadValue());
			} catch {
			}
			GetOwner().Updating = false;
		}
		Visible = false;
		datePart.HidePicker();
		timePart.HidePicker();
	}
	/// <summary>
	/// Layout runs in two passes. The first puts the date part at defaultWidth and gives the time
	/// part Width minus defaultWidth, unless the section is Time. The second widens the date part
	/// to the full Width and hides the time part in the Date section.
	/// </summary>
	public void ShowEditor() {
		Visible = true;
		Focus();

		if (GetSection() == DateFormatKind.Time) {
			datePart.HidePicker();
			timePart.Left = 0;
			timePart.Width = Width;
        } else {
			datePart.Size = new Size(DateTimeCell.defaultWidth, Height);
			datePart.Show();
			timePart.Left = DateTimeCell.defaultWidth;
			timePart.Width = Width - DateTimeCell.defaultWidth;
		}

		if (GetSection() == DateFormatKind.Date) {
			timePart.HidePicker();
			datePart.Size = new Size(Width, Height);
			datePart.Show();
			datePart.Focus();
		} else {
			timePart.Show();
		}

		if (GetSection() == DateFormatKind.Less) {
			if (Parent != null) {
				// Only the Less section reapplies the format, stripped by the owner, and only
				// while the control has a parent.
				ApplyFormat(GetOwner().StripFormatChars(GetFormat()));
			}
			datePart.Focus();
		} else {
			if (GetSection()==DateFormatKind.Time) {
				timePart.Focus();
			}
		}

		// GetOwner() is used here without a null check, so an owner must be set before showing.
		datePart.SetNullText(GetOwner().NullText);
		timePart.SetNullText(GetOwner().NullText);
	}

	/// <summary>
	/// A visible time part decides alone; with neither part visible, nothing counts as editing.
	/// </summary>
	public bool IsEditingPart() {
		if (timePart.Visible) {
			return timePart.IsEditing();
		} else {
			return (datePart.Visible == true) ? datePart.IsEditing() : false;
		}
	}
	/// <summary>
	/// Targets the time part only when it is both visible and enabled; otherwise it targets the
	/// date part.
	/// </summary>
	public void SetPartEnabled(bool value) {
		if ((timePart.Visible) && (timePart.Enabled)) {
			timePart.SetEditing(value);
		} else {
			datePart.SetEditing(value);
		}
	}

	public object GetValue() {
		return ReadValue();
	}
	/// <summary>
	/// Part changes raised during SetValue reach PartValueChanged while SuppressEvents is set, so
	/// they are not passed to the owner.
	/// </summary>
	public void SetValueSilently(object value) {
		SuppressEvents = true;
		SetValue(value);
		SuppressEvents = false;
	}

	/// <summary>
	/// The format is stored even when ApplyFormat returns false.
	/// </summary>
	public void SetDisplayFormat(string value) {
		ApplyFormat(value);
		displayFormat = value;
	}

	public string GetFormat() {
		return displayFormat;
	}

	public DateFormatKind GetSection() {
		return section;
	}
	public void SetSection(DateFormatKind value) {
		section = value;
	}

	public bool IsNullable() {
		return nullable;
	}
	/// <summary>
	/// Passes the flag to both parts; ReadValue also checks it before returning null for an
	/// unchecked part.
	/// </summary>
	public void SetNullable(bool value) {
		nullable = value;
		if (value) {
			datePart.SetAllowNull(true);
			timePart.SetAllowNull(true);
		} else {
			datePart.SetAllowNull(false);
			timePart.SetAllowNull(false);
		}
	}
	#endregion

	#region Other Events Handlers
	/// <summary>
	/// In the Less section only the time part is resized, to Width minus defaultWidth; the date
	/// part keeps the size ShowEditor gave it.
	/// </summary>
	protected override void OnResize(System.EventArgs e) {

		if (GetSection() == DateFormatKind.Time) {
			timePart.Left = 0;
			timePart.Size = new Size(Width, Height);
        } else if (GetSection() == DateFormatKind.Date) {
			datePart.Left = 0;
			datePart.Size = new Size(Width, Height);
        } else {
			timePart.Left = DateTimeCell.defaultWidth;
			timePart.Size = new Size(Width - DateTimeCell.defaultWidth, Height);
		}
		base.OnResize(e);
	}

	/// <summary>
	/// Outside the Time section, a null owner value disables the time part, so no time can be
	/// picked without a date. Any exception while syncing is swallowed.
	/// </summary>
	protected  void PartValueChanged(object sender, EventArgs e) {
		/* Refresh value, but not while filling in value */
		if (GetOwner() != null && SuppressEvents == false) {
			try {
			    /* This is important when switching elements: ReadValue reads both parts */
				timePart.SetChecked(datePart.IsChecked());
				GetOwner().SetValue(ReadValue());

				if (GetOwner().GetValue() == null && GetSection() != DateFormatKind.Time) {
					timePart.Enabled = false;
				} else {
					timePart.Enabled = true;
				}
			} catch {
			}
		}
	}
	#endregion

	#region Public properties overiding native
	public bool HasFocusWithin() {
		return this.Focused || timePart.Focused || datePart.Focused;
	}

	#region Resent system calls

	/// <summary>
	/// Child focus changes are re-raised as this control's own GotFocus and LostFocus, so moving
	/// between the parts raises LostFocus and then GotFocus.
	/// </summary>
	void PartGotFocus(object sender, EventArgs e) {
		OnGotFocus(e);
	}

	void PartLostFocus(object sender, EventArgs e) {
		OnLostFocus(e);
	}

	#endregion

    #endregion

    #region Events

    /// <summary>
    /// Synchronized locks on this instance, so concurrent add and remove calls do not interleave.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void AddValueChanged(ValueSetter value) {
		valueChanged += value;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void RemoveValueChanged(ValueSetter value) {
        valueChanged -= value;
    }
    #endregion

}
