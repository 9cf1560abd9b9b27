/*
 * Lets a list item edit a value through a combo box whose entries come either from an internal
 * ArrayList or from a bound data source. The bound source is reached through a CurrencyManager
 * that is cached from the owner's BindingContext. The item keeps its state in selectedIndex,
 * CurrentValue and DisplayText. When no entry is selected (-1), text and value come from the last
 * two; otherwise they are read from the selected entry. Tapping borrows a shared ComboBoxHost from
 * the owner and configures it; Deactivate copies the editor's selection back and releases the
 * host. Text and value edits pass through ChangeText or ChangeValue, which raise a cancelable
 * ValueChanging event, re-select the matching entry, push the value to the owner and raise
 * ValueChanged.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;

#pragma warning disable 1591 // Missing XML comments

/// <summary>
/// A list item that shows a combo box editor. Items come either from a plain
/// array or from a bound data source.
/// </summary>
internal sealed class BindableComboBox : BarItem
{
    #region Private members
    // ..........................................................................
    // Variables

    private bool itemsAreStrings;
    /// <summary>
    /// When this is null, GetDataSource falls back to the items list, so the list is what gets
    /// bound.
    /// </summary>
    private object dataSource;
    private string displayMember = string.Empty;
    private string valueMember = string.Empty;
    /// <summary>
    /// A value of -1 means nothing is selected; GetText and GetValue then return DisplayText and
    /// CurrentValue instead of reading an entry.
    /// </summary>
    private int selectedIndex = -1;
    private Alignment alignment;
    private int indent;

    // ..........................................................................
    // Objects

    private ComboBoxHost editor;
    /// <summary>
    /// Built lazily by GetCurrencyManager and reset to null whenever the data source or owner
    /// changes, so the next call rebuilds it against the current binding context.
    /// </summary>
    private CurrencyManager currencyManager;
    private ArrayList items;
    /// <summary>
    /// Used by PaintContent to draw the arrow image with white pixels keyed out as transparent.
    /// </summary>
    private ImageAttributes arrowImageAttributes;
    #endregion
    #region Constructors
    // ..........................................................................

    /// <summary>
    /// Parameter-less constructor
    /// </summary>
    /// 
    public BindableComboBox()
    {
        SetAlignment(Alignment.Left);
        items = new ArrayList();
        DisplayText = string.Empty;
        arrowImageAttributes = new ImageAttributes();
        arrowImageAttributes.SetColorKey(Color.White, Color.White);
    }

    public BindableComboBox(string label, Alignment alignment)
    {
        SetName(label);
        items = new ArrayList();
        SetAlignment(alignment);
        DisplayText = string.Empty;
        arrowImageAttributes = new ImageAttributes();
        arrowImageAttributes.SetColorKey(Color.White, Color.White);
    }

    /// <summary>
    /// Copy constructor
    /// </summary>
    /// 
    public BindableComboBox(BarItem item)
        : base(item)
    {
        // Only the alignment is copied from another BindableComboBox here; items and selection
        // start empty, and Clone fills them in afterwards.
        if (item is BindableComboBox)
        {
            SetAlignment(((BindableComboBox)item).GetAlignment());
        }
        else
        {
            SetAlignment(Alignment.Left);
        }
        items = new ArrayList();
        DisplayText = string.Empty;
        arrowImageAttributes = new ImageAttributes();
        arrowImageAttributes.SetColorKey(Color.White, Color.White);
    }
    #endregion
    #region Drawing and editor
    // ..........................................................................

    /// <summary>
    /// Paints the item and the drop-down arrow at its right edge
    /// </summary>
    ///
    protected override void PaintContent(Graphics g, ref Rectangle itemRect)
    {
        // Reserves three base units on the right for the arrow before the base paints. The
        // rectangle is passed by ref, so the arrow is placed at the right edge of whatever
        // rectangle the base leaves.
        itemRect.Width -= 3 * GroupedListControl.BaseUnit;

        base.PaintContent(g, ref itemRect);

        Image arrow = GroupedListControl.GetMoreArrowImage();
        Rectangle arrowRect = GroupedListControl.ArrowBounds;
        // ArrowBounds is relative, so it is shifted to the item's right edge and top.
        arrowRect.Offset(itemRect.Right, itemRect.Y);
        g.DrawImage(arrow,
                    arrowRect,
                    0, 0,
                    arrow.Width, arrow.Height,
                    GraphicsUnit.Pixel,
                    arrowImageAttributes);
    }

    /// <summary>
    /// Places the shared combo box editor over the item
    /// </summary>
    /// 
    protected internal override void HandleTap(int top, int right)
    {
        if (IsEnabled())
        {
            // An editor is already attached, so it is only refocused and Selected is raised again;
            // the host is not reconfigured.
            if (editor != null)
            {
                editor.FocusEditor();
                RaiseSelected(this, new ItemChangedEventArgs(this, 0, GetName()));
                return;
            }

            // Updating is held true while the host is configured. It is cleared only briefly while
            // Selected is raised, and then cleared again before Click.
            Updating = true;

            GroupedListControl container = GetOwner();
            // The owner hands out a host shared between items. If the cast yields null, no editor
            // is attached and only Click is raised.
            ComboBoxHost host = container.GetOrCreateControl(typeof(ComboBoxHost)) as ComboBoxHost;
            if (host != null)
            {
                host.GetComboBox().BeginUpdate();
                host.Font = GetFont();
                host.GetComboBox().SetTextAlignment(GetAlignment());
                host.Enabled = true;
                // A bound source with no rows gets empty members and an empty array in place of
                // the real source.
                if ((GetCurrencyManager() != null) &&
                    (GetCurrencyManager().Count == 0))
                {
                    host.GetComboBox().ValueMember = string.Empty;
                    host.GetComboBox().DisplayMember = string.Empty;
                    host.GetComboBox().DataSource = new object[0];
                }
                else
                {
                    host.GetComboBox().ValueMember = GetValueMember();
                    host.GetComboBox().DisplayMember = GetDisplayMember();
                    host.GetComboBox().DataSource = GetDataSource();
                }
                // Index and text are applied after DataSource and the members, so they refer to
                // the newly bound list.
                host.GetComboBox().SelectedIndex = GetSelectedIndex();
                host.Text = GetText();
                host.GetComboBox().SetIndent(GetIndent());
                // Deactivate removes this handler with a new delegate for the same method and
                // target, which delegate equality matches.
                host.ValueChanged += new EventHandler(OnEditorValueChanged);
                host.GetComboBox().EndUpdate();
                editor = host;
                host.Bounds = GetEditorBounds(top);

                Updating = false;
                RaiseSelected(this, new ItemChangedEventArgs(this, 0, GetName()));
                Updating = true;

                // Selected handlers run in between and could deactivate this item, which sets
                // editor to null, so it is checked again.
                if (editor != null)
                {
                    editor.Activate();
                    // A tap that lands on the arrow area opens the drop-down at once instead of
                    // only focusing the editor.
                    if (IsArrowHit(right, top))
                    {
                        editor.GetComboBox().SetDroppedDown(true);
                    }
                }
            }

            Updating = false;
            RaiseClick(this, new ItemChangedEventArgs(this, 0, GetName()));
            base.HandleTap(top, right);
        }
    }

    /// <summary>
    /// Builds a hit rectangle four base units wide and one pixel shorter than the item, then tests
    /// the owner's last mouse point against it. Top placement puts it below the label, Right
    /// placement puts it left of the label width plus content padding, and the default hugs the
    /// right edge. Example: with right 200, a base unit of 4 and a padding of 2, the default X is
    /// 200 - (16 + 2) = 182, so hits span X 182 to 197.
    /// </summary>
    private bool IsArrowHit(int right, int top)
    {
        Point mouse = GetOwner().GetLastMousePoint();
        Rectangle arrowRect = new Rectangle();

        switch (GetArrowPlacement())
        {
            case ArrowPlacement.Top:
                arrowRect.X = right - (4 * GroupedListControl.BaseUnit + GroupedListControl.DefaultCellPadding);
                arrowRect.Y = top + GetLabelHeight();
                break;
            case ArrowPlacement.Right:
                arrowRect.X = right - (GetLabelWidth() + GetOwner().GetContentPadding()) - 4 * GroupedListControl.BaseUnit;
                arrowRect.Y = top;
                break;
            default:
                arrowRect.X = right - (4 * GroupedListControl.BaseUnit + GroupedListControl.DefaultCellPadding);
                arrowRect.Y = top;
                break;
        }
        arrowRect.Width = 4 * GroupedListControl.BaseUnit;
        arrowRect.Height = GetHeight() - 1;

        return arrowRect.Contains(mouse.X, mouse.Y);
    }

    /// <summary>
    /// Takes the editor's selection back and releases the editor
    /// </summary>
    /// 
    protected internal override void Deactivate()
    {
        // Unsubscribes first, so reading the editor's state back cannot re-enter
        // OnEditorValueChanged. The index is applied before the text, then the base deactivates
        // and the host is released.
        if (editor != null)
        {
            editor.ValueChanged -= new EventHandler(OnEditorValueChanged);
            int index = editor.GetComboBox().SelectedIndex;
            string text = editor.Text;
            SetSelectedIndex(index);
            SetText(text);
            base.Deactivate();
            editor.Release();
        }
        else
        {
            base.Deactivate();
        }
        editor = null;
    }

    /// <summary>
    /// Calls Activate first; the drop-down state is applied only if an editor exists afterwards.
    /// </summary>
    public void ApplyDropDownState(bool droppedDown)
    {
        Activate();
        if (editor != null)
        {
            editor.GetComboBox().SetDroppedDown(droppedDown);
        }
    }

    public bool IsDroppedDown()
    {
        return (editor != null) && editor.GetComboBox().IsDroppedDown();
    }

    public void SetDroppedDown(bool droppedDown)
    {
        if (editor != null)
        {
            editor.GetComboBox().SetDroppedDown(droppedDown);
        }
    }

    /// <summary>
    /// Text the user typed without picking an entry (index -1) is stored as text; otherwise the
    /// index is stored. If the item's state then differs from the editor's, for example because an
    /// out-of-range index became -1, the item's state is written back into the editor. The editor
    /// is rechecked because the setters raise events.
    /// </summary>
    private void OnEditorValueChanged(object sender, EventArgs e)
    {
        int index = editor.GetComboBox().SelectedIndex;
        string text = editor.Text;
        if (index == -1)
        {
            SetText(text);
        }
        else
        {
            SetSelectedIndex(index);
        }

        if (editor != null)
        {
            if (GetSelectedIndex() != index)
            {
                editor.GetComboBox().SelectedIndex = GetSelectedIndex();
            }
            if (GetText() != editor.Text)
            {
                editor.Text = GetText();
            }
        }
    }

    protected bool HasEditor()
    {
        return editor != null;
    }

    /// <summary>
    /// Keeps the editor aligned with the list when it scrolls vertically; a delta of zero does
    /// nothing.
    /// </summary>
    protected internal override void ScrollEditor(int delta)
    {
        if ((editor != null) && (delta != 0))
        {
            editor.Top += delta;
        }
    }

    internal override bool HasFocus()
    {
        if (editor != null)
        {
            return editor.IsFocused();
        }
        return base.HasFocus();
    }

    /// <summary>
    /// Enter is always consumed. Up and Down are consumed only while the list is open, so otherwise
    /// the caller receives them.
    /// </summary>
    protected internal override bool ProcessKey(Keys key)
    {
        if (key == Keys.Enter)
        {
            return true;
        }
        return ((key == Keys.Up) || (key == Keys.Down)) && IsDroppedDown();
    }

    protected internal override bool ProcessKeyUp(Keys key)
    {
        // On key-up, Enter is consumed only while the list is closed.
        if ((key == Keys.Enter) && !IsDroppedDown())
        {
            return true;
        }
        return ((key == Keys.Up) || (key == Keys.Down)) && IsDroppedDown();
    }

    public override string ToString()
    {
        // An empty or null name falls back to the designer site name, and then to a resource
        // string.
        if ((GetName() == string.Empty) || (GetName() == null))
        {
            if (Site != null)
            {
                return Site.Name;
            }
            return ResourceStrings.GetString(410353533);
        }
        return GetName();
    }
    #endregion
    #region Item lookup
    // ..........................................................................

    protected void SelectMatchingItem(object value, string member)
    {
        CurrencyManager manager = GetCurrencyManager();
        int found = -1;
        // The value -1 enables prefix matching (used while an editor exists). The value -2
        // disables both the prefix search and the later partial branch, which needs partial >= -1.
        int partial = HasEditor() ? -1 : -2;

        if ((manager != null) && (value != null))
        {
            if (member == null)
            {
                member = string.Empty;
            }
            // The member is looked up ignoring case; an empty or unknown member gives null, and
            // then whole rows are compared.
            PropertyDescriptor property = manager.GetItemProperties().Find(member, true);
            for (int i = 0; i < manager.List.Count; i++)
            {
                object candidate;
                if (property != null)
                {
                    candidate = property.GetValue(manager.List[i]);
                }
                else
                {
                    candidate = manager.List[i];
                }

                // An exact match wins and stops the scan; otherwise the first case-insensitive
                // prefix match is remembered. Example: for value "ca" over rows "Bar", "Cat",
                // "Cab", there is no exact match and partial becomes 1.
                if (value.Equals(candidate))
                {
                    found = i;
                    break;
                }
                if ((partial == -1) &&
                    (value is string) &&
                    (candidate is string) &&
                    ((string)candidate).ToUpper().StartsWith(((string)value).ToUpper()))
                {
                    partial = i;
                }
            }
        }

        // Without a manager, the index comes from plain equality in the items list; with one, it
        // is -1 unless an exact match was found.
        if (manager == null)
        {
            selectedIndex = items.IndexOf(value);
        }
        else
        {
            selectedIndex = found;
        }

        if (manager != null)
        {
            if (found >= 0)
            {
                // Moving Position makes the found row Current, which GetText and GetValue read.
                manager.Position = found;
                // The editor is given the index only if its list has entries and it shows no
                // selection; returning here skips the partial branch.
                if ((editor != null) &&
                    (editor.GetComboBox().Items.Count > 0) &&
                    (editor.GetComboBox().SelectedIndex == -1))
                {
                    editor.GetComboBox().SelectedIndex = found;
                    return;
                }
            }
            else if ((partial >= -1) && (editor != null))
            {
                // With no exact match, the editor highlights the first prefix match, or clears its
                // selection when partial is still -1. The update is batched between BeginUpdate
                // and EndUpdate.
                editor.GetComboBox().BeginUpdate();
                editor.GetComboBox().SelectedIndex = partial;
                editor.GetComboBox().EndUpdate();
            }
        }
    }

    /// <summary>
    /// Runs the same exact-match scan as SelectMatchingItem but changes no state. It returns -1
    /// when nothing matches, or the items list index when there is no manager.
    /// </summary>
    protected int FindItemIndex(object value, string member)
    {
        CurrencyManager manager = GetCurrencyManager();
        int found = -1;

        if ((manager != null) && (value != null))
        {
            if (member == null)
            {
                member = string.Empty;
            }
            PropertyDescriptor property = manager.GetItemProperties().Find(member, true);
            for (int i = 0; i < manager.List.Count; i++)
            {
                object candidate;
                if (property != null)
                {
                    candidate = property.GetValue(manager.List[i]);
                }
                else
                {
                    candidate = manager.List[i];
                }

                if (value.Equals(candidate))
                {
                    found = i;
                    break;
                }
            }
        }

        if (manager == null)
        {
            found = items.IndexOf(value);
        }
        return found;
    }
    #endregion
    #region Properties
    // ..........................................................................

    public int GetIndent()
    {
        return indent;
    }

    public void SetIndent(int value)
    {
        // The editor and display text are updated only when the value actually changes.
        if (indent != value)
        {
            indent = value;
            if (editor != null)
            {
                editor.GetComboBox().SetIndent(value);
            }
            UpdateDisplayText();
        }
    }

    public Alignment GetAlignment()
    {
        return alignment;
    }

    public void SetAlignment(Alignment value)
    {
        alignment = value;
    }

    protected bool HasAlignmentSet()
    {
        // Left is the default alignment, so any other value counts as set.
        return alignment != Alignment.Left;
    }

    public object[] GetItemsArray()
    {
        if (items != null)
        {
            // Returns a new array, so changing it does not touch the stored items.
            return (object[])items.ToArray(typeof(object));
        }
        return null;
    }

    public void SetItemsArray(object[] values)
    {
        // Null entries are skipped. itemsAreStrings ends true only if every kept entry is a
        // string; an empty array leaves it true, and a null argument clears the list without
        // changing the flag.
        items.Clear();
        if (values != null)
        {
            itemsAreStrings = true;
            foreach (object item in values)
            {
                if (item != null)
                {
                    items.Add(item);
                    itemsAreStrings = itemsAreStrings && (item is string);
                }
            }
        }
    }

    public string[] GetStringItems()
    {
        if (itemsAreStrings && (items != null))
        {
            return (string[])items.ToArray(typeof(string));
        }
        return null;
    }

    public void SetStringItems(string[] values)
    {
        // A null argument keeps the current items but clears the string flag, so GetStringItems
        // then returns null.
        if (values != null)
        {
            items.Clear();
            foreach (string item in values)
            {
                if (item != null)
                {
                    items.Add(item);
                }
            }
            itemsAreStrings = true;
            return;
        }
        itemsAreStrings = false;
    }

    protected bool HasItems()
    {
        // Counts only string lists with at least one entry.
        return itemsAreStrings && (items != null) && (items.Count > 0);
    }

    public object GetDataSource()
    {
        if (dataSource == null)
        {
            return items;
        }
        return dataSource;
    }

    public void SetDataSource(object value)
    {
        if (dataSource != value)
        {
            // Captures the current value before switching, so it can be reapplied against the new
            // source.
            CurrentValue = GetValue();
            dataSource = value;
            // Drops the cached manager so the next access binds to the new source.
            currencyManager = null;
            if (editor != null)
            {
                editor.GetComboBox().DataSource = GetDataSource();
            }
            // A null source resets the value and text. Otherwise the old value is reapplied:
            // through SetValue if the new source yields a different value, or else by re-selecting
            // the matching entry.
            if (value == null)
            {
                SetValue(null);
                DisplayText = string.Empty;
                return;
            }
            if (GetValue() != CurrentValue)
            {
                SetValue(CurrentValue);
                return;
            }
            SelectMatchingItem(CurrentValue, valueMember);
        }
    }

    public override Control GetEditorControl()
    {
        return editor;
    }

    public CurrencyManager GetCurrencyManager()
    {
        // Because GetDataSource falls back to the items list, a manager exists whenever the owner
        // and its BindingContext exist, so plain items also go through it.
        if ((currencyManager == null) &&
            (GetOwner() != null) &&
            (GetDataSource() != null) &&
            (GetOwner().BindingContext != null))
        {
            currencyManager = (CurrencyManager)GetOwner().BindingContext[GetDataSource()];
            // Reconciles a stored selection with the new manager: an index within Count moves
            // Position, and an out-of-range index adopts the manager's Position. Example:
            // selectedIndex 5 with three rows at Position 0 becomes 0.
            if (selectedIndex != -1)
            {
                if (selectedIndex < currencyManager.Count)
                {
                    currencyManager.Position = selectedIndex;
                }
                else
                {
                    selectedIndex = currencyManager.Position;
                }
            }
        }
        return currencyManager;
    }

    public string GetDisplayMember()
    {
        return displayMember;
    }

    public void SetDisplayMember(string value)
    {
        if (value == null)
        {
            value = string.Empty;
        }
        if (value != displayMember)
        {
            // Keeps the text shown under the old member. If the new member yields different text,
            // that old text is reapplied; otherwise the matching entry is re-selected.
            DisplayText = GetText();
            displayMember = value;
            if (editor != null)
            {
                editor.GetComboBox().DisplayMember = displayMember;
            }
            if (GetText() != DisplayText)
            {
                SetText(DisplayText);
                return;
            }
            SelectMatchingItem(DisplayText, displayMember);
        }
    }

    public string GetValueMember()
    {
        return valueMember;
    }

    public void SetValueMember(string value)
    {
        if (value == null)
        {
            value = string.Empty;
        }
        if (value != valueMember)
        {
            // CurrentValue is captured only when something is selected; without a selection it
            // already holds the value.
            if (GetSelectedIndex() != -1)
            {
                CurrentValue = GetValue();
            }
            valueMember = value;
            if (editor != null)
            {
                editor.GetComboBox().ValueMember = valueMember;
            }
            if (GetValue() != CurrentValue)
            {
                SetValue(CurrentValue);
                return;
            }
            SelectMatchingItem(CurrentValue, valueMember);
        }
    }

    public object GetSelectedItem()
    {
        if (GetSelectedIndex() < 0)
        {
            return null;
        }
        // Reads the row from the manager's list when it is in range, and falls back to the items
        // list.
        if ((GetCurrencyManager() != null) &&
            (GetSelectedIndex() < GetCurrencyManager().List.Count))
        {
            return GetCurrencyManager().List[GetSelectedIndex()];
        }
        if ((GetSelectedIndex() >= 0) && (GetSelectedIndex() < items.Count))
        {
            return items[GetSelectedIndex()];
        }
        return null;
    }

    public void SetSelectedItem(object item)
    {
        // With a value member and a valid position, the item is converted to its value-member
        // value; otherwise the item itself is used as the value.
        if ((GetValueMember() != string.Empty) &&
            (GetCurrencyManager() != null) &&
            (GetCurrencyManager().Position > -1))
        {
            SetValue(GroupedListControl.GetBoundValue(GetCurrencyManager(), item, GetValueMember()));
            return;
        }
        SetValue(item);
    }

    public int GetSelectedIndex()
    {
        return selectedIndex;
    }

    public void SetSelectedIndex(int index)
    {
        // Nothing happens unless the index changes. With a manager, indexes outside 0..Count-1
        // become -1 (for three rows, 3 becomes -1), and valid ones move Position.
        if (index != selectedIndex)
        {
            CurrencyManager manager = GetCurrencyManager();
            if (manager == null)
            {
                selectedIndex = index;
            }
            else if ((index < 0) || (index >= manager.Count))
            {
                selectedIndex = -1;
            }
            else
            {
                selectedIndex = index;
                manager.Position = index;
            }

            if (GetOwner() != null)
            {
                GetOwner().PushItemValue(this);
            }

            if (editor != null)
            {
                // An editor with an empty list is not given an index. Without a selection, it
                // shows DisplayText instead.
                if (editor.GetComboBox().Items.Count > 0)
                {
                    editor.GetComboBox().SelectedIndex = selectedIndex;
                }
                if (selectedIndex == -1)
                {
                    editor.Text = DisplayText;
                }
            }

            RaiseValueChanged(this, new ItemChangedEventArgs());
        }
    }
    #endregion
    #region Text and value
    // ..........................................................................

    public override string GetText()
    {
        if (GetSelectedIndex() == -1)
        {
            return DisplayText;
        }
        // A bound current row is formatted from its display member through a resource format
        // string; unbound items use the same format.
        if ((GetCurrencyManager() != null) && (GetCurrencyManager().Position > -1))
        {
            return string.Format(ResourceStrings.GetString(410329787),
                GroupedListControl.GetBoundValue(GetCurrencyManager(), GetCurrencyManager().Current, GetDisplayMember()));
        }
        if ((GetSelectedIndex() >= 0) && (GetSelectedIndex() < items.Count))
        {
            return string.Format(ResourceStrings.GetString(410329787), items[GetSelectedIndex()]);
        }
        return string.Empty;
    }

    public override void SetText(string text)
    {
        // Captures the currently shown text into DisplayText before the base applies the new text.
        DisplayText = GetText();
        base.SetText(text);
    }

    protected override void ChangeText(string text, bool silent)
    {
        // Text equal to DisplayText is ignored, so repeated writes raise no events.
        if (DisplayText == text)
        {
            return;
        }

        if (!silent)
        {
            // Handlers may cancel the change or replace NewText and NewValue, and the replaced
            // values are used below. A silent call skips all of this and only syncs the editor.
            ValueChangingEventArgs e = new ValueChangingEventArgs(this, ParseValue(text), text, false);
            RaiseValueChanging(this, e);
            if (!e.Cancel)
            {
                DisplayText = e.NewText;
                SelectMatchingItem(DisplayText, GetDisplayMember());
                // When the text matches no entry, the parsed value from the event becomes the free
                // value.
                if (GetSelectedIndex() == -1)
                {
                    CurrentValue = e.NewValue;
                }
                if (GetOwner() != null)
                {
                    GetOwner().PushItemValue(this);
                }
                // Repainting is skipped during bulk value setting or while the owner is not
                // enabled.
                if ((GetOwner() != null) &&
                    (!IsSettingValues) &&
                    GetOwner().IsEnabledState())
                {
                    GetOwner().Invalidate();
                }
                RaiseValueChanged(this, new ItemChangedEventArgs());
            }
        }

        // The editor's text is synced only when no entry is selected, because a selection already
        // drives its text.
        if ((editor != null) && (GetSelectedIndex() == -1) && (editor.Text != DisplayText))
        {
            editor.Text = DisplayText;
        }
    }

    protected override void ChangeValue(object value, bool silent)
    {
        // Unchanged values are detected by reference or Equals and raise nothing.
        if ((CurrentValue == value) || ((CurrentValue != null) && CurrentValue.Equals(value)))
        {
            return;
        }

        if (!silent)
        {
            ValueChangingEventArgs e = new ValueChangingEventArgs(this, value, FormatValue(value), false);
            RaiseValueChanging(this, e);
            if (!e.Cancel)
            {
                CurrentValue = e.NewValue;
                SelectMatchingItem(CurrentValue, GetValueMember());
                // When the value matches no entry, the event's formatted text becomes the shown
                // text.
                if (GetSelectedIndex() == -1)
                {
                    DisplayText = e.NewText;
                }
                if (GetOwner() != null)
                {
                    GetOwner().PushItemValue(this);
                }
                if ((GetOwner() != null) &&
                    (!IsSettingValues) &&
                    GetOwner().IsEnabledState())
                {
                    GetOwner().Invalidate();
                }
                RaiseValueChanged(this, new ItemChangedEventArgs());
            }
        }

        if ((editor != null) && (GetSelectedIndex() == -1) && (editor.Text != DisplayText))
        {
            editor.Text = DisplayText;
        }
    }

    protected override string FormatValue(object value)
    {
        // Finds the entry by value member and returns its display-member text; values not found
        // are formatted by the base.
        int index = FindItemIndex(value, GetValueMember());
        if (index == -1)
        {
            return base.FormatValue(value);
        }
        if (GetCurrencyManager() != null)
        {
            return Convert.ToString(GroupedListControl.GetBoundValue(GetCurrencyManager(),
                GetCurrencyManager().List[index], GetDisplayMember()));
        }
        return Convert.ToString(items[index]);
    }

    protected override object ParseValue(string text)
    {
        // Finds the entry by display text and returns its value-member value; unmatched text is
        // parsed by the base.
        int index = FindItemIndex(text, GetDisplayMember());
        if (index == -1)
        {
            return base.ParseValue(text);
        }
        if (GetCurrencyManager() != null)
        {
            return GroupedListControl.GetBoundValue(GetCurrencyManager(),
                GetCurrencyManager().List[index], GetValueMember());
        }
        return items[index];
    }

    public override object GetValue()
    {
        if (GetSelectedIndex() == -1)
        {
            return CurrentValue;
        }
        // Reads the current row's value member through the manager, and otherwise the selected
        // entry in the items list.
        if ((GetCurrencyManager() != null) && (GetCurrencyManager().Position > -1))
        {
            return GroupedListControl.GetBoundValue(GetCurrencyManager(),
                GetCurrencyManager().Current, GetValueMember());
        }
        if ((GetSelectedIndex() >= 0) && (GetSelectedIndex() < items.Count))
        {
            return items[GetSelectedIndex()];
        }
        return null;
    }

    public override void SetValue(object value)
    {
        // Captures the current value into CurrentValue before the base applies the new one.
        CurrentValue = GetValue();
        base.SetValue(value);
    }
    #endregion
    #region Items
    // ..........................................................................

    internal override void SetOwner(GroupedListControl host)
    {
        // A new owner can bring a different BindingContext, so the cached manager is dropped.
        // selectedIndex is reset so that SetSelectedIndex sees a change and re-applies the index
        // against the new manager, clamping it to -1 if it is out of range.
        currencyManager = null;
        int index = GetSelectedIndex();
        if (index != -1)
        {
            selectedIndex = -1;
        }
        base.SetOwner(host);
        SetSelectedIndex(index);
    }

    public override void ClearValue()
    {
        // The index is cleared first, so the following value and text writes are not read from an
        // entry.
        SetSelectedIndex(-1);
        SetValue(null);
        SetText(string.Empty);
    }

    public void ClearItems()
    {
        items.Clear();
        // Refresh makes the manager see the changed list; the same is done by the add, insert and
        // remove methods.
        if (GetCurrencyManager() != null)
        {
            GetCurrencyManager().Refresh();
        }
        SetSelectedIndex(-1);
        SetValue(null);
        SetText(string.Empty);
    }

    public int AddItem(object item)
    {
        // Returns the position reported by ArrayList.Add.
        int index = items.Add(item);
        if (GetCurrencyManager() != null)
        {
            GetCurrencyManager().Refresh();
        }
        return index;
    }

    public void InsertItem(int index, object item)
    {
        items.Insert(index, item);
        if (GetCurrencyManager() != null)
        {
            GetCurrencyManager().Refresh();
        }
    }

    public void RemoveItem(object item)
    {
        items.Remove(item);
        if (GetCurrencyManager() != null)
        {
            GetCurrencyManager().Refresh();
        }
    }

    public int IndexOfItem(object item)
    {
        return items.IndexOf(item);
    }

    public override BarItem Clone()
    {
        BindableComboBox copy = new BindableComboBox(this);
        // The copy constructor has already copied the base state and alignment. Items are copied
        // next, and the index last, so it refers to the copied entries.
        if (itemsAreStrings)
        {
            copy.SetStringItems(GetStringItems());
        }
        else
        {
            copy.SetItemsArray(GetItemsArray());
        }
        copy.SetSelectedIndex(GetSelectedIndex());
        return copy;
    }
    #endregion
}

/// <summary>
/// Carries the source item, an index and a text for Selected, Click and ValueChanged; the
/// parameterless form leaves every field empty.
/// </summary>
public sealed class ItemChangedEventArgs
{
    public BarItem Source;
    public int Index;
    public string Text;

    public ItemChangedEventArgs()
    {
        Source = null;
        Index = 0;
        Text = null;
    }

    public ItemChangedEventArgs(BarItem source, int index, string text)
    {
        Source = source;
        Index = index;
        Text = text;
    }
}

/// <summary>
/// A cancelable notice of an index change, created uncancelled.
/// </summary>
public sealed class IndexChangingEventArgs :
    CancelEventArgs
{
    public readonly int PreviousIndex;
    public readonly int NewIndex;

    public IndexChangingEventArgs(int previousIndex, int newIndex)
        : base(false)
    {
        PreviousIndex = previousIndex;
        NewIndex = newIndex;
    }
}

/// <summary>
/// Passed to ValueChanging handlers. NewValue and NewText are writable, and ChangeText and
/// ChangeValue use whatever the handlers leave in them.
/// </summary>
public sealed class ValueChangingEventArgs :
    CancelEventArgs
{
    public BarItem Owner;
    public object NewValue;
    public string NewText;
    public readonly bool IsSettingText;

    public ValueChangingEventArgs(BarItem owner,
        object value,
        string textValue,
        bool isSettingText)
        : base(false)
    {
        Owner = owner;
        NewValue = value;
        NewText = textValue;
        IsSettingText = isSettingText;
    }

    /// <summary>
    /// These read live from the owner, so they return the old state only while handlers run before
    /// the owner applies the change.
    /// </summary>
    public object OldValue() { return Owner.GetValue(); }

    public object OldDisplayText() { return Owner.GetText(); }
}
