using System;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

/// <summary>
/// The property list as a form uses it: a GroupedListControl of items in sections, each tapped to
/// edit its value in place.
/// </summary>
public class PropertyListTests : IDisposable
{
    private readonly Form form = new Form();
    private readonly GroupedListControl list = new GroupedListControl();
    private readonly System.Collections.Generic.List<ItemChangedEventArgs> changes = new System.Collections.Generic.List<ItemChangedEventArgs>();

    public PropertyListTests()
    {
        list.Bounds = new System.Drawing.Rectangle(0, 0, 240, 300);
        form.ClientSize = new System.Drawing.Size(240, 300);
        form.Controls.Add(list);
        form.Show();
        list.AddItemDragged(delegate(object s, ItemChangedEventArgs e) { changes.Add(e); });
    }

    public void Dispose()
    {
        form.Dispose();
    }

    private static void Call(Control c, string method, EventArgs e)
    {
        typeof(Control).GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic, null, new Type[] { e.GetType() }, null).Invoke(c, new object[] { e });
    }

    /// <summary>A left button message (0x201 down, 0x202 up) through the control's own window procedure.</summary>
    private static void Mouse(Control control, int msg)
    {
        Message m = Message.Create(control.Handle, msg, msg == 0x201 ? (IntPtr)1 : IntPtr.Zero, (IntPtr)((5 << 16) | 5));
        typeof(Control).GetMethod("WndProc", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(control, new object[] { m });
    }

    /// <summary>A tap on the value box of the first row.</summary>
    private void TapFirstRow()
    {
        MouseEventArgs e = new MouseEventArgs(MouseButtons.Left, 1, 150, 10, 0);
        list.RaiseMouseDown(e);
        Call(list, "OnMouseUp", e);
        Call(list, "OnClick", EventArgs.Empty);
        Application.DoEvents();
    }

    private T Only<T>(T item) where T : BarItem
    {
        list.GetItems().Add(item);
        return item;
    }

    [Fact]
    public void TabsSplitTheItemsIntoSectionsAndASelectionCanBeCancelled()
    {
        TextEditor name = Only(new TextEditor());
        list.GetItems().Add(new TabStrip2());
        CheckBox flag = Only(new CheckBox());
        list.GetItems().Add(new TabStrip2());
        int changed = 0;
        list.AddSelectionChanged(delegate { changed++; });

        Assert.Equal(2, list.GetSectionCount());
        list.SelectSection(1);
        Assert.True(list.GetCurrentSection().Contains(flag));
        Assert.False(list.GetCurrentSection().Contains(name));

        list.AddSelectionChanging(delegate(object s, IndexChangingEventArgs e) { e.Cancel = true; });
        list.SelectSection(0);
        list.SelectSection(7);
        Assert.Equal(1, list.GetSelectedSectionIndex());
        Assert.Equal(1, changed);
    }

    [Fact]
    public void TextTypedInTheEditorBecomesTheValue()
    {
        TextEditor name = Only(new TextEditor("bob"));
        TapFirstRow();
        DisplaySettings editor = (DisplaySettings)name.GetEditorControl();
        Assert.True(editor.Visible);
        Assert.Equal("bob", editor.Text);

        editor.Text = "alice";
        list.ClearActiveItem();

        Assert.Equal("alice", name.GetValue());
        Assert.Same(name, changes[changes.Count - 1].Source);
        Assert.False(editor.Visible);
        // With the editor closed, a selection past the end stops at the end.
        name.SetSelectionStart(2);
        name.SetSelectionLength(10);
        Assert.Equal("ice", name.GetSelectedText());
    }

    [Fact]
    public void TheSpinBoxSetsTheNumberAndAValueOutOfRangeIsRefused()
    {
        NumericPropertyItem count = Only(new NumericPropertyItem());
        TapFirstRow();
        ((NumericSpinBox)count.GetEditorControl()).Value = 42m;

        Assert.Equal(42m, count.GetValue());
        Assert.Same(count, changes[changes.Count - 1].Source);
        Assert.Throws<ArgumentOutOfRangeException>(() => count.SetValue(101m));
        Assert.Equal(42m, count.GetValue());
    }

    [Fact]
    public void ASpinButtonClickStepsTheValueAndTheSpinBoxKeepsTheFocus()
    {
        NumericPropertyItem count = Only(new NumericPropertyItem());
        count.SetValue(5m);
        TapFirstRow();
        NumericSpinBox spinBox = (NumericSpinBox)count.GetEditorControl();
        int lost = 0;
        spinBox.LostFocus += delegate { lost++; };
        Mouse(spinBox.Controls[0], 0x201);
        Mouse(spinBox.Controls[0], 0x202);
        Application.DoEvents();

        Assert.Equal(6m, count.GetValue());
        Assert.Equal(0, lost);
    }

    [Fact]
    public void TheDatePickerCommitsTheDateWhenTheEditorCloses()
    {
        DateTimeCell when = Only(new DateTimeCell());
        when.AllowNull = true;
        TapFirstRow();
        DateTimeInput input = (DateTimeInput)when.GetEditorControl();
        Assert.Null(when.GetValue());
        // Ticking the empty date gives the cell a value at once.
        input.GetDatePart().SetChecked(true);
        Assert.NotNull(when.GetValue());
        DateTime date = new DateTime(2024, 5, 6, 7, 8, 0);
        input.GetDatePart().SetValue(date);
        input.GetTimePart().SetValue(date);
        list.ClearActiveItem();

        Assert.Equal(date, when.GetValue());
        Assert.Same(when, changes[changes.Count - 1].Source);
    }

    [Fact]
    public void TheDateTimeEditorStaysOpenWhenItsDatePartTakesTheFocus()
    {
        DateTimeCell when = Only(new DateTimeCell());
        TapFirstRow();
        DateTimeInput input = (DateTimeInput)when.GetEditorControl();
        Mouse(input.GetDatePart(), 0x201);
        Mouse(input.GetDatePart(), 0x202);
        Application.DoEvents();

        Assert.Same(input, when.GetEditorControl());
        Assert.True(input.Visible);
    }

    [Fact]
    public void ASecondDateFieldEditGetsAPicker()
    {
        DateField day = Only(new DateField());
        TapFirstRow();
        list.ClearActiveItem();
        TapFirstRow();

        Assert.False(day.GetEditorControl().IsDisposed);
        Assert.True(day.GetEditorControl().Visible);
    }

    [Fact]
    public void AChoiceInTheComboBoxBecomesTheValue()
    {
        BindableComboBox choice = Only(new BindableComboBox());
        choice.SetStringItems(new string[] { "gsm", "sip", "auto" });
        TapFirstRow();
        ((ComboBoxHost)choice.GetEditorControl()).GetComboBox().SelectedIndex = 1;

        Assert.Equal("sip", choice.GetValue());
        Assert.Equal(1, choice.GetSelectedIndex());
        Assert.Same(choice, changes[changes.Count - 1].Source);
    }

    [Fact]
    public void TheFirstTapSelectsACheckBoxAndTheNextOneChecksIt()
    {
        CheckBox flag = Only(new CheckBox());
        flag.CheckState(CheckState.Unchecked);
        TapFirstRow();
        Assert.Equal(CheckState.Unchecked, flag.CheckState());

        TapFirstRow();
        Assert.Equal(CheckState.Checked, flag.CheckState());
        Assert.Same(flag, changes[changes.Count - 1].Source);
    }

    [Fact]
    public void UpAndDownMoveTheActiveItem()
    {
        TextEditor first = Only(new TextEditor());
        TextEditor second = Only(new TextEditor());
        list.SetKeyboardEnabled(true);
        list.SetActiveItem(first);

        Call(list, "OnKeyDown", new KeyEventArgs(Keys.Down));
        Call(list, "OnKeyUp", new KeyEventArgs(Keys.Down));
        Assert.Same(second, list.GetActiveItem());

        Call(list, "OnKeyDown", new KeyEventArgs(Keys.Up));
        Call(list, "OnKeyUp", new KeyEventArgs(Keys.Up));
        Assert.Same(first, list.GetActiveItem());
    }

    /// <summary>
    /// AppState marks a first start, so the pane opens on its Welcome step.
    /// </summary>
    [Fact]
    public void NavigationPaneAdvancesFromTheFirstStepToTheCredentials()
    {
        NavigationPane pane = new NavigationPane();
        form.Controls.Add(pane);
        Assert.Equal(NavigationPane.NavigationState.Welcome, pane.State);

        Assert.True(pane.TryAdvance());
        Assert.Equal(NavigationPane.NavigationState.Credentials, pane.State);
        Assert.False(pane.TryAdvance());
        Assert.Equal(NavigationPane.NavigationState.Credentials, pane.State);
    }

    /// <summary>
    /// Text wider than the list would be wrapped, but wrapping first strips the hidden carriage
    /// return string, which reads "" here and makes string.Replace throw; so only a one-line hint
    /// is shown.
    /// </summary>
    [Fact]
    public void BalloonControlShowsItsTextAtThePointAndClosesOnItsCloseBox()
    {
        list.ShowHint("full text", 20, 30, true);
        BalloonControl balloon = (BalloonControl)list.GetOrCreateControl(typeof(BalloonControl));
        balloon.SetCloseButton(true);
        list.ShowHint("the full text of the item", 20, 30, true);
        Application.DoEvents();

        Assert.True(balloon.Visible);
        Assert.Equal(new System.Drawing.Point(20, 30), balloon.Location);
        Assert.InRange(balloon.Width, 40, list.ClientSize.Width / 2 + 40);

        Cursor.Position = balloon.PointToScreen(new System.Drawing.Point(balloon.ClientSize.Width - 4, 4));
        Call(balloon, "OnClick", EventArgs.Empty);
        Assert.False(balloon.Visible);
    }

    [Fact]
    public void ValueConverterParsesEachKindItOffersAndRejectsABadValue()
    {
        ValueConverter converter = new ValueConverter();
        converter.ApplyProperty(list, "BackColor", "Red");
        converter.ApplyProperty(list, "ForeColor", "FF0000FF");
        converter.ApplyProperty(list, "Bounds", "1,2,200,100");
        converter.ApplyProperty(list, "Location", "3,4");
        converter.ApplyProperty(list, "Size", "150,90");
        converter.ApplyProperty(list, "Anchor", "Top,Left");
        converter.ApplyProperty(list, "Dock", "None");
        converter.ApplyProperty(list, "Font", "Arial, 9pt, Style=Bold,Italic");
        converter.ApplyProperty(list, "TabIndex", "7");

        Assert.Equal(System.Drawing.Color.Red.ToArgb(), list.BackColor.ToArgb());
        Assert.Equal(System.Drawing.Color.Blue.ToArgb(), list.ForeColor.ToArgb());
        Assert.Equal(new System.Drawing.Rectangle(3, 4, 150, 90), list.Bounds);
        Assert.Equal(AnchorStyles.Top | AnchorStyles.Left, list.Anchor);
        Assert.Equal(System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Italic, list.Font.Style);
        Assert.Equal(9f, list.Font.Size);
        Assert.Equal(7, list.TabIndex);
        Assert.Throws<FormatException>(() => converter.ApplyProperty(list, "BackColor", "NoSuchColour"));
        Assert.Throws<IndexOutOfRangeException>(() => converter.ApplyProperty(list, "Bounds", "1,2"));
    }
}
