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
        iep.AssignValue(GetValue());
        return iep;
    }

    // Load .Net DateTimePicker
    private void LoadDateTimePickerType()
    {
        // Looks in already loaded assemblies first and falls back to loading the picker assembly
        // from file; throws MissingMethodException when the type still cannot be found.
        if (DATE_TIME_PICKER_TYPE == null) 
        {
            // Try to load type from the loaded assemblies first
            DATE_TIME_PICKER_TYPE = Type.GetType("System.Windows.Forms.DateTimePicker");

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
    /// <param name="lx">Parent left position</param>
    /// <param name="ly">Parent top position</param>
    protected override void ShowEditor(int lx, int ly)
    {
        // When the picker already exists the call only refocuses it and refits the panel, without
        // creating a second control.
        if (Visible)				// If drop down active;
        {
            if (dateTimePicker != null)
            {
                dateTimePicker.Focus();
                PanelForfit(this, new ItemChangedEventArgs(this, 0, EditingMode));
                return;
            }
            else
            {
                // Layout date time picker 
                DisableValueChanged = true;

                GroupedListControl fatherpanel = FatherPanel;
                // The picker type is only known at run time, so every property, event and method
                // on it goes through reflection helpers.
                Control newdtp = fatherpanel.GetOrCreateControl(DATE_TIME_PICKER_TYPE);
                
                if (newdtp != null)
                {
                    newdtp.ForeColor = Fore;
                    newdtp.BackColor = Back;
                    newdtp.Font = Font;
                    newdtp.Enabled = true;

                    SetValueProperty(newdtp, "BorderStyle", BorderStyle.FixedSingle);
                    SetValueProperty(newdtp, "ShowUpDown", false);
                    SetValueProperty(newdtp, "Format", (int)dateFormatPart);
                    SetValueProperty(newdtp, "CustomFormat", format);
                    SetValueProperty(newdtp, "EditMode", showIcon);
                    
                    // If the stored value cannot be given to the picker, it starts at the current
                    // time instead.
                    try
                    {
                        SetValueProperty(newdtp, "Value", GetDate());
                    }
                    catch
                    {
                        SetValueProperty(newdtp, "Value", DateTime.Now);
                    }

                    // Assigned before the ValueChanged handler is hooked, because the handler
                    // ignores events while this field is null.
                    dateTimePicker = newdtp;

                    SetEventHandler(newdtp, "ValueChanged", new EventHandler(DateTimePicker_ValueChanged));

                    newdtp.Bounds = GetEditorBounds(lx);

                    // Value changes are briefly allowed so the panel refit can deliver them, then
                    // suppressed again until the picker is shown.
                    DisableValueChanged = false;
                    PanelForfit(this, new ItemChangedEventArgs(this, 0, EditingMode));
                    DisableValueChanged = true;

                    // Checked again because the refit above may hide the editor and clear the
                    // picker reference.
                    if (dateTimePicker != null)
                    {
                        dateTimePicker.Show();

                        // A tap that landed on the drop-down button area marks the picker as
                        // touched right away. The arguments are passed in the order (ly, lx).
                        if (GetShowIcon() && DetectFocusChange(ly, lx))
                            SetEditorChecked(true);
                    }
                }

                DisableValueChanged = false;

                PanelRefreshRequired(this, new ItemChangedEventArgs(this, 0, EditingMode));
            }
            base.ShowEditor(lx, ly);
        }
    }

    /// <summary>
    /// Handle the Return key
    /// </summary>
    /// <param name="keyData">Key</param>
    protected internal override bool ProcessDialogKey(Keys keyData)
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
    /// <param name="lx">left</param>
    /// <param name="ly">top</param>
    private bool DetectFocusChange(int lx, int ly)
    {
        // Hit area is a strip 4 base units wide and one pixel shorter than the item, placed to the
        // left of the given x; its position depends on where the label sits.
        Point loc = FatherPanel.GetLastMousePoint();

        Rectangle rect = new Rectangle();
        switch (LabelPosition)
        {
            case ArrowPlacement.No:
            default:
                // field panel only
                rect.X = lx - ( 4 * GroupedListControl.BaseUnit + GroupedListControl.DefaultCellPadding ); // from rigth left edge of the field panel, width - 4 units
                rect.Y = ly;
                rect.Width = 4 * GroupedListControl.BaseUnit;
                rect.Height = this.Height() - 1;

                break;
            case ArrowPlacement.Prepend: 
                // prepend the field
                rect.X = lx - ( GetLabelWidth() + FatherPanel.GetContentPadding() ) - 4 * GroupedListControl.BaseUnit;
                rect.Y = ly;
                rect.Width = 4 * GroupedListControl.BaseUnit;
                rect.Height = this.Height() - 1;
                break;
            case ArrowPlacement.Blurb:
            {
                // Blurb
                rect.X = lx - ( 4 * GroupedListControl.BaseUnit + GroupedListControl.DefaultCellPadding );
                // In the blurb layout the strip starts below the blurb text.
                rect.Y = ly + GetBlurbHeight();
                rect.Width = 4 * GroupedListControl.BaseUnit;
                rect.Height = this.Height() - 1;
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
            AssignValue(GetValueProperty(dateTimePicker, "Value"));
    }


#endregion

#region Render

    /// <summary>
    /// Overriden method to render panel text to screen.
    /// </summary>
    protected override void DrawContent(Graphics g, ref Rectangle rect)
    {
        // Reserves room on the right for the drop-down arrow; the arrow is then drawn starting at
        // the reduced right edge.
        rect.Width -= 3 * GroupedListControl.BaseUnit; // 3 units for drop down button...
        // A text rendering failure is swallowed so the drop-down arrow still gets drawn.
        try
        {
            BasicRenderHelper(g, DisplayText(), Font, duTextBrush, rect, GetTextAlignment(), false);
        }
        catch (Exception)
        {
            // do nothing
        }
        // Drop down render
        if (showIcon)
        {
            Image image = GroupedListControl.GetArrowImage();  
            Rectangle dropRect = GroupedListControl.ArrowBounds;
            dropRect.Offset(rect.Right, rect.Top);
            g.DrawImage(image, dropRect, 0, 0, image.Width, image.Height, GraphicsUnit.Pixel, imageAttributes);
        }
    }

    /// <summary>
    /// Overriden date field destructive method. Disposes the picker control
    /// </summary>
    protected override void HideEditor()
    {
        // Dispose is called through reflection because the picker type is loaded at run time.
        if(dateTimePicker != null)
            InvokeMethod(dateTimePicker, "Dispose", new object[0]);

        base.HideEditor();
        // Cleared after the base call so later events and property setters see that no editor
        // exists.
        dateTimePicker = null;
    }

    /// <summary>
    /// Overriden date field move method
    /// </summary>
    /// <param name="size">Vertical offset</param>
    protected override void MoveEditor(int size)
    {
        if (dateTimePicker != null)
            dateTimePicker.Top = dateTimePicker.Top + size;
        base.MoveEditor(size);
    }

#endregion

    /// <summary>
    /// Determines whether the picker control has the focus
    /// </summary>
    internal override bool IsFocused()
    {
        if (dateTimePicker != null)
            return dateTimePicker.Focused;
        return base.IsFocused();
    }

    /// <summary>
    /// Passes a value to the picker control
    /// </summary>
    protected override void ApplyValue(object value)
    {
        if (dateTimePicker != null)
        {
            // A null value resets the picker to the current time; values that are neither DateTime
            // nor string are ignored.
            if (value == null)
            {
                SetValueProperty(dateTimePicker, "Value", DateTime.Now);
                return;
            }
            if (value is DateTime || value is string)
                SetValueProperty(dateTimePicker, "Value", value);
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
        AssignValue(value);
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
                SetValueProperty(dateTimePicker, "Format", dateFormatPart);
            UpdatePanelProperties();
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
                SetValueProperty(dateTimePicker, "CustomFormat", format);
            UpdatePanelProperties();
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
                SetValueProperty(dateTimePicker, "EditMode", value);
            UpdatePanelProperties();
        }
    }

    /// <summary>
    /// Overriden editing text representation
    /// </summary>
    public override String DisplayText()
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
    public override void SetDisplayText(String value)
    {
        // Empty or null input keeps the current value.
        if (value == string.Empty || value == null)
            return;

        try
        {
            // Parses with the current culture first and retries with the invariant culture; if the
            // retry also fails, its exception reaches the caller.
            AssignValue(Convert.ToDateTime(value, DateTimeFormatInfo.CurrentInfo));
        }
        catch (Exception)
        {
            AssignValue(Convert.ToDateTime(value, DateTimeFormatInfo.InvariantInfo));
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
    public override void AssignValue(Object value)
    {
        // Null is stored as the current time, so the stored value is never null after this call.
        if (value != null)
        {
            if (value is DateTime)
            {
                base.AssignValue(value); //DateTime stored as is
            }
            else
            {
                //String or Integer passed - Convert it before
                base.AssignValue(Convert.ToDateTime(value, DateTimeFormatInfo.CurrentInfo));
            }
        }
        else
        {
            base.AssignValue(DateTime.Now);
        }
    }
    /// <summary>
    /// Determines that date element apply changes
    /// </summary>
    public Boolean IsEditorChecked()
    {
        // False whenever no editor is open.
        return (dateTimePicker != null && (Boolean)GetValueProperty(dateTimePicker, "Touched"));
    }

    public void SetEditorChecked(Boolean touched)
    {
        if (dateTimePicker != null)
            SetValueProperty(dateTimePicker, "Touched", touched);
    }
}
