using System;
using System.Reflection;
using System.Windows.Forms;
using System.Drawing.Imaging;
using System.Drawing;

using System.Globalization;

/// <summary>
/// Date field, wrapper to .Net date editor DateTimePicker,
/// see http://msdn.microsoft.com/ru-ru/library/system.windows.forms.datetimepicker.aspx
/// </summary>
internal sealed class DateField : BarItem
{

    /// <summary>
    /// Keys out pure white in the drop-down arrow image so the field background shows through it.
    /// </summary>
    ImageAttributes imageAttributes;
    Control dateTimePicker;
    // Default date format part type
    private DateFormatKind2 dateFormatPart = DateFormatKind2.Long;
    // date format string;
    private string format = string.Empty;
    // Drop down image and picker edit mode
    private bool showIcon = true;

    /// <summary>
    /// Creates new date field
    /// </summary>
    public DateField() : base()
    {
        // Load reference to .Net DateTimePicker
        LoadDateTimePickerType();

        // Gives a new field a defined value; GetDate casts the stored value straight to DateTime.
        SetDate(DateTime.Now);

        imageAttributes = new ImageAttributes();
        imageAttributes.SetColorKey(Color.White, Color.White);
    }
    /// <summary>
    /// Copy constructor used by Clone; format, custom format and icon mode are copied only when the
    /// source is itself a DateField.
    /// </summary>
    public DateField(BarItem ie) : base(ie)
    {
        LoadDateTimePickerType();

        SetDate(DateTime.Now);

        imageAttributes = new ImageAttributes();
        imageAttributes.SetColorKey(Color.White, Color.White);
        
        if (ie is DateField)
        {
            DateField tmp = (DateField)ie;
            SetFormat(tmp.GetFormat());
            SetCustomFormat(tmp.GetCustomFormat());
            SetShowIcon(tmp.GetShowIcon());
        }

    }

    // Reflection stuff
    private static String PocketPPCDTP_FILENAME = "System.Windows.Forms.DateTimePicker.dll";

    /// <summary>
    /// Cached once per process and shared by every DateField, so the lookup below runs only for the
    /// first instance.
    /// </summary>
    private static Assembly PocketPPCDTP_ASSEMBLY = null;
    private static Type DATE_TIME_PICKER_TYPE = null;

    public override BarItem Clone()
    {
        DateField iep = new DateField(this);
        iep.SetValue(GetValue());
        return iep;
    }

    // Load .Net DateTimePicker
    private void LoadDateTimePickerType()
    {
        // Looks in already loaded assemblies first and falls back to loading the picker assembly
        // from file; throws MissingMethodException when the type still cannot be found.
        if (DATE_TIME_PICKER_TYPE == null) 
        {
            // Try to load type from the loaded assemblies first: desktop WinForms holds it
            DATE_TIME_PICKER_TYPE = typeof(System.Windows.Forms.DateTimePicker);

            // Try to load type from the picker assembly then
            if (DATE_TIME_PICKER_TYPE == null)
            {
                PocketPPCDTP_ASSEMBLY = Assembly.LoadFrom(PocketPPCDTP_FILENAME);
                
                if(PocketPPCDTP_ASSEMBLY != null)
                    DATE_TIME_PICKER_TYPE = PocketPPCDTP_ASSEMBLY.GetType("System.Windows.Forms.DateTimePicker");
                else
                    throw new System.MissingMethodException("Failed to load assembly "+PocketPPCDTP_FILENAME+". Check that GAC contains this dll for Pocket PC.");
            }

            if (DATE_TIME_PICKER_TYPE == null)
                throw new System.MissingMethodException("Type System.Windows.Forms.DateTimePicker missing");
        }
    }

    /// <summary>
    /// Shows the date editor of the field.
    /// </summary>
    /// <param name="top">Item top position</param>
    /// <param name="width">Item area width</param>
    protected internal override void HandleTap(int top, int width)
    {
        // When the picker already exists the call only refocuses it and refits the panel, without
        // creating a second control.
        if (IsEnabled())				// If drop down active;
        {
            if (dateTimePicker != null)
            {
                dateTimePicker.Focus();
                RaiseSelected(this, new ItemChangedEventArgs(this, 0, GetName()));
                return;
            }
            else
            {
                // Layout date time picker 
                Updating = true;

                GroupedListControl fatherpanel = GetOwner();
                // The picker type is only known at run time, so every property, event and method
                // on it goes through reflection helpers.
                Control newdtp = fatherpanel.GetOrCreateControl(DATE_TIME_PICKER_TYPE);
                
                if (newdtp != null)
                {
                    newdtp.ForeColor = GetForeColor();
                    newdtp.BackColor = GetBackColor();
                    newdtp.Font = GetFont();
                    newdtp.Enabled = true;

                    SetReflectedProperty(newdtp, "BorderStyle", BorderStyle.FixedSingle);
                    SetReflectedProperty(newdtp, "ShowUpDown", false);
                    SetReflectedProperty(newdtp, "Format", (int)dateFormatPart);
                    SetReflectedProperty(newdtp, "CustomFormat", format);
                    SetReflectedProperty(newdtp, "EditMode", showIcon);
                    
                    // If the stored value cannot be given to the picker, it starts at the current
                    // time instead.
                    try
                    {
                        SetReflectedProperty(newdtp, "Value", GetDate());
                    }
                    catch
                    {
                        SetReflectedProperty(newdtp, "Value", DateTime.Now);
                    }

                    // Assigned before the ValueChanged handler is hooked, because the handler
                    // ignores events while this field is null.
                    dateTimePicker = newdtp;

                    AddReflectedEvent(newdtp, "ValueChanged", new EventHandler(DateTimePicker_ValueChanged));

                    newdtp.Bounds = GetEditorBounds(top);

                    // Value changes are briefly allowed so the panel refit can deliver them, then
                    // suppressed again until the picker is shown.
                    Updating = false;
                    RaiseSelected(this, new ItemChangedEventArgs(this, 0, GetName()));
                    Updating = true;

                    // Checked again because the refit above may hide the editor and clear the
                    // picker reference.
                    if (dateTimePicker != null)
                    {
                        dateTimePicker.Show();

                        // A tap that landed on the drop-down button area marks the picker as
                        // touched right away.
                        if (GetShowIcon() && DetectFocusChange(width, top))
                            SetEditorChecked(true);
                    }
                }

                Updating = false;

                RaiseClick(this, new ItemChangedEventArgs(this, 0, GetName()));
            }
            base.HandleTap(top, width);
        }
    }

    /// <summary>
    /// Handle the Return key
    /// </summary>
    /// <param name="keyData">Key</param>
    protected internal override bool ProcessKey(Keys keyData)
    {
        // The first Return only marks the picker as touched and consumes the key; later Returns
        // are left to the caller.
        if (keyData == Keys.Return && ! IsEditorChecked())
        {
            SetEditorChecked(true); return true;
        }
        return false;
    }

    /// <summary>
    /// Determines whether the last mouse point falls into the drop down button area
    /// </summary>
    /// <param name="width">item area width</param>
    /// <param name="top">top</param>
    private bool DetectFocusChange(int width, int top)
    {
        // Hit area is a strip 4 base units wide and one pixel shorter than the item, placed to the
        // left of the given x; its position depends on where the label sits.
        Point loc = GetOwner().GetLastMousePoint();

        Rectangle rect = new Rectangle();
        switch (GetArrowPlacement())
        {
            case ArrowPlacement.Left:
            default:
                // field panel only
                rect.X = width - ( 4 * GroupedListControl.BaseUnit + GroupedListControl.DefaultCellPadding ); // from rigth left edge of the field panel, width - 4 units
                rect.Y = top;
                rect.Width = 4 * GroupedListControl.BaseUnit;
                rect.Height = GetHeight() - 1;

                break;
            case ArrowPlacement.Right: 
                // prepend the field
                rect.X = width - ( GetLabelWidth() + GetOwner().GetContentPadding() ) - 4 * GroupedListControl.BaseUnit;
                rect.Y = top;
                rect.Width = 4 * GroupedListControl.BaseUnit;
                rect.Height = GetHeight() - 1;
                break;
            case ArrowPlacement.Top:
            {
                // Blurb
                rect.X = width - ( 4 * GroupedListControl.BaseUnit + GroupedListControl.DefaultCellPadding );
                // In the blurb layout the strip starts below the blurb text.
                rect.Y = top + GetLabelHeight();
                rect.Width = 4 * GroupedListControl.BaseUnit;
                rect.Height = GetHeight() - 1;
                break;
            }
        }

        return rect.Contains(loc.X, loc.Y);                
    }

#region Forrest Handler

    private void DateTimePicker_ValueChanged(Object sender, EventArgs e)
    {
        // Events raised after HideEditor cleared the reference are ignored.
        if( dateTimePicker != null)
            SetValue(GetReflectedProperty(dateTimePicker, "Value"));
    }


#endregion

#region Render

    /// <summary>
    /// Overriden method to render panel text to screen.
    /// </summary>
    protected override void PaintContent(Graphics g, ref Rectangle rect)
    {
        // Reserves room on the right for the drop-down arrow; the arrow is then drawn starting at
        // the reduced right edge.
        rect.Width -= 3 * GroupedListControl.BaseUnit; // 3 units for drop down button...
        // A text rendering failure is swallowed so the drop-down arrow still gets drawn.
        try
        {
            DrawText(g, GetText(), GetFont(), textBrush, rect, GetTextAlign(), false);
        }
        catch (Exception)
        {
            // do nothing
        }
        // Drop down render
        if (showIcon)
        {
            Image image = GroupedListControl.GetMoreArrowImage();  
            Rectangle dropRect = GroupedListControl.ArrowBounds;
            dropRect.Offset(rect.Right, rect.Top);
            g.DrawImage(image, dropRect, 0, 0, image.Width, image.Height, GraphicsUnit.Pixel, imageAttributes);
        }
    }

    /// <summary>
    /// Overriden date field destructive method. Disposes the picker control
    /// </summary>
    protected internal override void Deactivate()
    {
        // Dispose is called through reflection because the picker type is loaded at run time.
        if(dateTimePicker != null)
            InvokeReflectedMethod(dateTimePicker, "Dispose", new object[0]);

        base.Deactivate();
        // Cleared after the base call so later events and property setters see that no editor
        // exists.
        dateTimePicker = null;
    }

    /// <summary>
    /// Overriden date field move method
    /// </summary>
    /// <param name="size">Vertical offset</param>
    protected internal override void ScrollEditor(int size)
    {
        if (dateTimePicker != null)
            dateTimePicker.Top = dateTimePicker.Top + size;
        base.ScrollEditor(size);
    }

#endregion

    /// <summary>
    /// Determines whether the picker control has the focus
    /// </summary>
    internal override bool HasFocus()
    {
        if (dateTimePicker != null)
            return dateTimePicker.Focused;
        return base.HasFocus();
    }

    /// <summary>
    /// Passes a value to the picker control
    /// </summary>
    protected internal override void ApplyValue(object value)
    {
        if (dateTimePicker != null)
        {
            // A null value resets the picker to the current time; values that are neither DateTime
            // nor string are ignored.
            if (value == null)
            {
                SetReflectedProperty(dateTimePicker, "Value", DateTime.Now);
                return;
            }
            if (value is DateTime || value is string)
                SetReflectedProperty(dateTimePicker, "Value", value);
        }
    }

    /// <summary>
    /// Gets the picker control
    /// </summary>
    public override Control GetEditorControl()
    {
        return dateTimePicker;
    }

    /// <summary>
    /// Gets current date/time or now if no value is set
    /// </summary>
    public DateTime GetDate()
    {
        Object dr = GetValue();
        // Throws InvalidCastException if the stored value is not a DateTime; AssignValue makes
        // sure only DateTime values are stored.
        return (dr != null ? (DateTime)dr : DateTime.Now);
    }

    /// <summary>
    /// Sets current date/time
    /// </summary>
    public void SetDate(DateTime value)
    {
        SetValue(value);
    }


    /// <summary>
    /// Gets UI date format
    /// </summary>
    public DateFormatKind2 GetFormat()
    {
        return dateFormatPart;
    }

    /// <summary>
    /// Sets UI date format
    /// </summary>
    public void SetFormat(DateFormatKind2 value)
    {
        if (dateFormatPart != value)
        {
            dateFormatPart = value;
            // Changes reach a live picker at once; otherwise they are applied when the editor is
            // next created.
            if (dateTimePicker != null)
                SetReflectedProperty(dateTimePicker, "Format", dateFormatPart);
            UpdateDisplayText();
        }
    }
    /// <summary>
    /// Determines whether its required to use special format code
    /// </summary>
    /// <returns>yes if FormatPart is different from Long</returns>
    protected Boolean IsCustomStringFormat()
    {
        return (dateFormatPart != DateFormatKind2.Long);
    }

    /// <summary>
    /// Gets UI element custom format string
    /// </summary>
    public String GetCustomFormat()
    {
        return format;
    }

    /// <summary>
    /// Sets UI element custom format string
    /// </summary>
    public void SetCustomFormat(String value)
    {
        // Compared by value, so setting the same string again causes no panel update.
        if(value != format)
        {
            format = value;
            if(dateTimePicker != null)
                SetReflectedProperty(dateTimePicker, "CustomFormat", format);
            UpdateDisplayText();
        }
    }

    /// <summary>
    /// Gets whether the drop down image is shown
    /// </summary>
    public Boolean GetShowIcon()
    {
        return showIcon;
    }

    /// <summary>
    /// Sets whether the drop down image is shown
    /// </summary>
    public void SetShowIcon(Boolean value)
    {
        if(showIcon != value)
        {
            showIcon = value;
            if (dateTimePicker != null)
                SetReflectedProperty(dateTimePicker, "EditMode", value);
            UpdateDisplayText();
        }
    }

    /// <summary>
    /// Overriden editing text representation
    /// </summary>
    public override String GetText()
    {
        try
        {
            string pattern = string.Empty;
            // Long, Short and Time use the culture's patterns; any other kind uses the custom
            // format when it is non-empty, otherwise the short time or short date pattern.
            switch (dateFormatPart)
            {
                case DateFormatKind2.Long:
                    pattern = DateTimeFormatInfo.CurrentInfo.LongDatePattern;
                    break;
                case DateFormatKind2.Short:
                    pattern = DateTimeFormatInfo.CurrentInfo.ShortDatePattern;
                    break;
                case DateFormatKind2.Time:
                    pattern = DateTimeFormatInfo.CurrentInfo.ShortTimePattern;
                    break;
                default:
                    if (format != null && format.Length > 0)
                        pattern = format;
                    else if (dateFormatPart == DateFormatKind2.CustomTime)
                        pattern = DateTimeFormatInfo.CurrentInfo.ShortTimePattern;
                    else
                        pattern = DateTimeFormatInfo.CurrentInfo.ShortDatePattern;
                    break;
            }
            DateTime date = GetDate();
            return date.ToString(pattern, DateTimeFormatInfo.CurrentInfo);
        }
        catch
        {
            // Falls back to the default DateTime text if the pattern is not valid.
            return GetDate().ToString();
        }
    }

    /// <summary>
    /// Parses the editing text representation
    /// </summary>
    public override void SetText(String value)
    {
        // Empty or null input keeps the current value.
        if (value == string.Empty || value == null)
            return;

        try
        {
            // Parses with the current culture first and retries with the invariant culture; if the
            // retry also fails, its exception reaches the caller.
            SetValue(Convert.ToDateTime(value, DateTimeFormatInfo.CurrentInfo));
        }
        catch (Exception)
        {
            SetValue(Convert.ToDateTime(value, DateTimeFormatInfo.InvariantInfo));
        }
    }

    /// <summary>
    /// Overriden date field binding getter
    /// </summary>
    public override Object GetValue()
    {
        return base.GetValue();
    }

    /// <summary>
    /// Overriden date field binding setter
    /// </summary>
    public override void SetValue(Object value)
    {
        // Null is stored as the current time, so the stored value is never null after this call.
        if (value != null)
        {
            if (value is DateTime)
            {
                base.SetValue(value); //DateTime stored as is
            }
            else
            {
                //String or Integer passed - Convert it before
                base.SetValue(Convert.ToDateTime(value, DateTimeFormatInfo.CurrentInfo));
            }
        }
        else
        {
            base.SetValue(DateTime.Now);
        }
    }
    /// <summary>
    /// Determines that date element apply changes
    /// </summary>
    public Boolean IsEditorChecked()
    {
        // False whenever no editor is open.
        return (dateTimePicker != null && (Boolean)GetReflectedProperty(dateTimePicker, "Touched"));
    }

    public void SetEditorChecked(Boolean touched)
    {
        if (dateTimePicker != null)
            SetReflectedProperty(dateTimePicker, "Touched", touched);
    }
}
