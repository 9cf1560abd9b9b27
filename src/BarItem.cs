using System;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

/// <summary>
/// One labelled row of a GroupedListControl and the base of every item that edits a value in
/// place. It keeps the value and its display text, the label (caption) and the look, paints the
/// label and a value box, and raises the item events the list forwards: Selected (pressed), Click
/// (released), ValueChanged (dragged), Left (the editor closed) and ValueChanging (painting).
/// Subclasses override the slots below to open their own editor.
/// </summary>
public class BarItem : Component
{
    private GroupedListControl owner;
    private string name = string.Empty;
    private string caption = string.Empty;
    private string description = string.Empty;
    private string dataMember = string.Empty;
    private string errorText;
    private bool visible = true;
    private bool enabled = true;
    private bool captionVisible = true;
    private bool borderVisible;
    private int captionHeight = GroupedListControl.DefaultRowHeight;
    private int contentHeight = GroupedListControl.DefaultRowHeight;
    private int fixedWidth = -1;
    private bool startsRow = true;
    private ArrowPlacement arrowPlacement = ArrowPlacement.Left;
    private HorizontalAlignment textAlign = HorizontalAlignment.Left;
    private HorizontalAlignment captionAlign = HorizontalAlignment.Left;
    private Font font;
    private Font captionFont;
    private Color backColor = Color.White;
    private Color foreColor = SystemColors.ControlText;
    private Color selectedBackColor = SystemColors.Highlight;

    /// <summary>Display text of the value.</summary>
    protected string DisplayText = string.Empty;
    /// <summary>The value.</summary>
    protected object CurrentValue;
    /// <summary>Set while an item sets up its editor, so the focus events it causes are not raised.</summary>
    internal bool Updating;
    /// <summary>Set while values are loaded, so each change does not repaint the list.</summary>
    protected bool IsSettingValues;
    protected ButtonAppearance _appearance = ButtonAppearance.Normal;
    protected bool _isTouchMode;

    protected SolidBrush backBrush;
    protected SolidBrush selectedBackBrush;
    protected SolidBrush textBrush;
    protected SolidBrush foreBrush;

    private ValueChangedHandler leftHandler;
    private ValueChangedHandler pressedHandler;
    private ValueChangedHandler releasedHandler;
    private ValueChangedHandler draggedHandler;
    private ItemPaintHandler paintingHandler;

    public BarItem()
    {
        backBrush = new SolidBrush(backColor);
        selectedBackBrush = new SolidBrush(selectedBackColor);
        textBrush = new SolidBrush(foreColor);
        foreBrush = new SolidBrush(foreColor);
    }

    /// <summary>
    /// Copies the label, look and layout of the source; value and text stay empty.
    /// </summary>
    public BarItem(BarItem source) : this()
    {
        caption = source.caption;
        description = source.description;
        dataMember = source.dataMember;
        visible = source.visible;
        enabled = source.enabled;
        captionVisible = source.captionVisible;
        borderVisible = source.borderVisible;
        captionHeight = source.captionHeight;
        contentHeight = source.contentHeight;
        fixedWidth = source.fixedWidth;
        startsRow = source.startsRow;
        arrowPlacement = source.arrowPlacement;
        textAlign = source.textAlign;
        captionAlign = source.captionAlign;
        font = source.font;
        captionFont = source.captionFont;
        _appearance = source._appearance;
        SetBackColor(source.backColor);
        SetForeColor(source.foreColor);
        selectedBackColor = source.selectedBackColor;
        selectedBackBrush = new SolidBrush(selectedBackColor);
    }

    #region Owner, name, state
    public GroupedListControl GetOwner() { return owner; }

    internal virtual void SetOwner(GroupedListControl value) { owner = value; }

    public string GetName() { return name; }

    /// <summary>
    /// The name is the item's key in the owner's collection, so the collection is rekeyed.
    /// </summary>
    public void SetName(string value)
    {
        if (value == null) value = string.Empty;
        string old = name;
        name = value;
        if (owner != null)
            owner.GetItems().RekeyItem(this, old, value);
    }

    public int GetIndex() { return owner == null ? -1 : owner.GetItems().IndexOf(this); }

    public string GetDataMember() { return dataMember; }

    public string GetErrorText() { return errorText; }

    /// <summary>
    /// The error is copied to the bound row and shown under the value.
    /// </summary>
    public void SetErrorText(string value)
    {
        if (errorText == value) return;
        errorText = value;
        if (owner != null)
        {
            owner.PushItemError(this);
            owner.Invalidate();
        }
    }

    /// <summary>An inactive (hidden) item takes no room and no taps.</summary>
    public virtual bool IsActive() { return visible; }

    public virtual void SetVisible(bool value)
    {
        if (visible == value) return;
        visible = value;
        if (owner != null) owner.UpdateLayout(true, 0);
    }

    public bool IsEnabled() { return enabled; }

    /// <summary>A selectable item starts a new row; the others share the row before them.</summary>
    public virtual bool IsSelectable() { return startsRow; }

    /// <summary>Width of the item's slot in its row; below 0 shares the width left over.</summary>
    public int GetFixedWidth() { return fixedWidth; }
    #endregion

    #region Label and look
    public virtual string GetCaption() { return caption; }
    public virtual void SetCaption(string value) { caption = value == null ? string.Empty : value; Redraw(); }

    public virtual string Description
    {
        get { return description; }
        set { description = value == null ? string.Empty : value; Redraw(); }
    }

    public void SetCaptionVisible(bool value) { captionVisible = value; Redraw(); }

    public void SetCaptionHeight(int value) { captionHeight = value; if (owner != null) owner.UpdateLayout(true, 0); }

    public void SetCaptionAlignment(HorizontalAlignment value) { captionAlign = value; Redraw(); }

    public Font GetCaptionFont() { return captionFont != null ? captionFont : GetFont(); }
    public void SetCaptionFont(Font value) { captionFont = value; Redraw(); }

    public Font GetFont() { return font != null ? font : (owner != null ? owner.Font : Control.DefaultFont); }
    public void SetValueFont(Font value) { font = value; Redraw(); }

    public virtual bool HasBorder { get { return borderVisible; } }
    public virtual void SetHasBorder(bool value) { SetBorderVisible(value); }
    public virtual void SetBorderVisible(bool value) { borderVisible = value; Redraw(); }

    public ButtonAppearance GetStyle() { return _appearance; }
    public void SetButtonAppearance(ButtonAppearance value) { _appearance = value; Redraw(); }

    public ColorMode GetColorMode() { return _isTouchMode ? ColorMode.Highlight : ColorMode.Normal; }

    public virtual HorizontalAlignment GetTextAlign() { return textAlign; }
    public virtual void SetAlignment(HorizontalAlignment value) { textAlign = value; Redraw(); }

    public ArrowPlacement GetArrowPlacement() { return arrowPlacement; }
    public void SetArrowPlacement(ArrowPlacement value) { arrowPlacement = value; if (owner != null) owner.UpdateLayout(true, 0); }

    public Color GetBackColor() { return backColor; }
    public void SetBackColor(Color value) { backColor = value; backBrush = new SolidBrush(value); Redraw(); }

    public Color GetForeColor() { return foreColor; }
    public void SetForeColor(Color value) { foreColor = value; textBrush = new SolidBrush(value); foreBrush = new SolidBrush(value); Redraw(); }

    public Color GetSelectedBackColor() { return selectedBackColor; }
    #endregion

    #region Geometry
    /// <summary>Height of the row: the label band (label above) plus the value box; 0 when hidden.</summary>
    public virtual int GetHeight() { return IsActive() ? GetLabelHeight() + GetContentHeight() : 0; }
    public virtual void SetHeight(int value) { contentHeight = value; if (owner != null) owner.UpdateLayout(true, 0); }

    public int GetContentHeight() { return contentHeight; }

    /// <summary>Width of the label column beside the value: the owner's content margin.</summary>
    public int GetLabelWidth()
    {
        if (!captionVisible || owner == null || arrowPlacement == ArrowPlacement.Top) return 0;
        return owner.GetContentMargin();
    }

    /// <summary>Height of the label band above the value; 0 unless the label stands above.</summary>
    public int GetLabelHeight() { return arrowPlacement == ArrowPlacement.Top && captionVisible ? captionHeight : 0; }

    /// <summary>
    /// The value box of the row at top, in the owner's coordinates, beside or below the label.
    /// </summary>
    protected virtual Rectangle GetEditorBounds(int top)
    {
        Point slot = owner != null ? owner.GetItemBounds(this) : new Point(0, 0);
        int labelWidth = GetLabelWidth();
        int padding = labelWidth > 0 ? owner.GetContentPadding() : 0;
        if (labelWidth > slot.Y) labelWidth = slot.Y;
        switch (arrowPlacement)
        {
            case ArrowPlacement.Top:
                return new Rectangle(slot.X + GroupedListControl.DefaultSpacing, top + GetLabelHeight(), slot.Y - 2 * GroupedListControl.DefaultSpacing, GetContentHeight() - 1);
            case ArrowPlacement.Right:
                return new Rectangle(slot.X + GroupedListControl.DefaultCellPadding, top, slot.Y - labelWidth - padding - GroupedListControl.DefaultCellPadding, GetContentHeight() - 1);
            default:
                return new Rectangle(slot.X + labelWidth + padding, top, slot.Y - labelWidth - padding - GroupedListControl.DefaultCellPadding, GetContentHeight() - 1);
        }
    }

    /// <summary>Width left for the text in the value box.</summary>
    protected virtual int GetTextWidth() { return GetEditorBounds(0).Width - GetBoxSpacing(); }

    /// <summary>Room a subclass draws before the text inside the value box.</summary>
    protected virtual int GetBoxSpacing() { return 0; }

    internal virtual Size MeasureSize(Graphics g, Font f, string text, int width, bool rtl, bool multiline)
    {
        return MeasureText(g, f, text, width, multiline);
    }

    public Size MeasureText(Graphics g, Font f, string text, int width, bool wrap)
    {
        SizeF size = wrap ? g.MeasureString(text, f, Math.Max(width, 1)) : g.MeasureString(text, f);
        return new Size((int)Math.Ceiling(size.Width), (int)Math.Ceiling(size.Height));
    }

    /// <summary>
    /// Draws text aligned in the rectangle; returns false when it does not fit there.
    /// </summary>
    public bool DrawText(Graphics g, string text, Font f, Brush brush, Rectangle r, HorizontalAlignment align, bool wrap)
    {
        if (text == null) text = string.Empty;
        Size size = MeasureText(g, f, text, r.Width, wrap);
        StringFormat format = new StringFormat();
        if (!wrap) format.FormatFlags |= StringFormatFlags.NoWrap;
        format.Alignment = align == HorizontalAlignment.Right ? StringAlignment.Far : align == HorizontalAlignment.Center ? StringAlignment.Center : StringAlignment.Near;
        format.LineAlignment = StringAlignment.Center;
        g.DrawString(text, f, brush, r, format);
        return size.Width <= r.Width && size.Height <= r.Height + 2;
    }

    public void DrawAlignedString(Graphics g, string text, Font f, Brush brush, Rectangle r, HorizontalAlignment align)
    {
        DrawText(g, text, f, brush, r, align, false);
    }
    #endregion

    #region Painting
    /// <summary>
    /// Paints the row at top across width: the background, the label and the value box, whose
    /// content the item draws in PaintContent.
    /// </summary>
    protected internal virtual void Paint(Graphics g, int top, int width)
    {
        if (owner == null || !IsActive()) return;
        Point slot = owner.GetItemBounds(this);
        bool selected = owner.GetActiveItem() == this;
        Rectangle row = new Rectangle(slot.X, top, slot.Y, GetHeight());
        if (selected && selectedBackColor != Color.Transparent)
            g.FillRectangle(selectedBackBrush, row);
        else if (backColor != Color.Transparent)
            g.FillRectangle(backBrush, row);
        int labelWidth = GetLabelWidth();
        if (labelWidth > slot.Y) labelWidth = slot.Y;
        if (captionVisible)
        {
            Rectangle label;
            if (arrowPlacement == ArrowPlacement.Top)
                label = new Rectangle(slot.X + GroupedListControl.DefaultSpacing, top, slot.Y - 2 * GroupedListControl.DefaultSpacing, GetLabelHeight());
            else if (arrowPlacement == ArrowPlacement.Right)
                label = new Rectangle(slot.X + slot.Y - labelWidth, top, labelWidth, GetContentHeight());
            else
                label = new Rectangle(slot.X + GroupedListControl.DefaultIndent, top, labelWidth - GroupedListControl.DefaultIndent, GetContentHeight());
            DrawText(g, caption, GetCaptionFont(), foreBrush, label, captionAlign, false);
        }
        Rectangle box = GetEditorBounds(top);
        if (borderVisible)
        {
            Pen pen = new Pen(foreColor);
            g.DrawRectangle(pen, box);
            pen.Dispose();
            box.Inflate(-1, -1);
        }
        PaintContent(g, ref box);
        if (errorText != null && errorText != string.Empty)
        {
            Pen pen = new Pen(Color.Red);
            g.DrawRectangle(pen, GetEditorBounds(top));
            pen.Dispose();
        }
    }

    /// <summary>Draws the display text in the value box.</summary>
    protected virtual void PaintContent(Graphics g, ref Rectangle r)
    {
        DrawText(g, GetText(), GetFont(), textBrush, r, GetTextAlign(), false);
    }

    /// <summary>Repaints the item; subclasses refresh their display text first.</summary>
    protected virtual void UpdateDisplayText()
    {
        if (!IsSettingValues) Redraw();
    }

    private void Redraw()
    {
        if (owner != null && owner.IsEnabledState()) owner.Invalidate();
    }
    #endregion

    #region Input and editor
    /// <summary>
    /// A tap on the value box of the row at top (the list passes its width). The item becomes the
    /// active one; subclasses open their editor and call this.
    /// </summary>
    protected internal virtual void HandleTap(int top, int width)
    {
        if (owner == null) return;
        owner.ActiveItem = this;
        owner.Invalidate();
    }

    /// <summary>
    /// Makes the item the owner's active one, scrolled into view, and opens its editor.
    /// </summary>
    public void Activate()
    {
        if (owner == null) return;
        if (owner.GetActiveItem() != this)
        {
            owner.SetActiveItem(this);
            return;
        }
        int top = owner.EnsureItemVisible(this, false);
        if (top < 0) return;
        if (owner.GetScrollBarAlignment() == Orientation.Top && owner.GetTopInset() > 0)
            top += owner.GetTopInset();
        HandleTap(top, owner.GetItemAreaWidth());
    }

    /// <summary>Closes the editor; the item is no longer the active one.</summary>
    protected internal virtual void Deactivate()
    {
        RaiseLeft(this, new ItemChangedEventArgs(this, GetIndex(), GetName()));
        if (owner != null) owner.Invalidate();
    }

    /// <summary>Moves an open editor by dy when the list scrolls.</summary>
    protected internal virtual void ScrollEditor(int dy) { }

    internal virtual bool HasFocus() { return false; }

    /// <summary>Fits an open editor to the item area width.</summary>
    internal virtual void AdjustEditorSize(int width)
    {
        Control editor = GetEditorControl();
        if (editor != null && owner != null)
            editor.Width = GetEditorBounds(editor.Top).Width;
    }

    /// <summary>The editor control while it is open, else null.</summary>
    public virtual Control GetEditorControl() { return null; }

    /// <summary>Puts the value into the open editor.</summary>
    protected internal virtual void ApplyValue(object value) { }

    /// <summary>A mouse press or release at (x, y) in the item's slot; true when the item took it.</summary>
    internal virtual bool HitTestArrow(int x, int y, int left, int width, bool rtl) { return false; }

    protected internal virtual void MouseDown(int top, int width, MouseEventArgs e) { }
    protected internal virtual void MouseUp(int top, int width, MouseEventArgs e) { }

    protected internal virtual bool ProcessKey(Keys key) { return false; }
    protected internal virtual bool ProcessKeyUp(Keys key) { return false; }

    /// <summary>Scrolls the item into view.</summary>
    protected virtual void SetPosition(int x, int y, bool topAligned)
    {
        if (owner != null) owner.EnsureItemVisible(this, topAligned);
    }

    protected internal virtual void ScaleTo(float scaleX, float scaleY)
    {
        captionHeight = (int)(captionHeight * scaleY);
        contentHeight = (int)(contentHeight * scaleY);
        if (fixedWidth > 0) fixedWidth = (int)(fixedWidth * scaleX);
    }
    #endregion

    #region Value and text
    public virtual object GetValue() { return CurrentValue; }
    public virtual void SetValue(object value) { ChangeValue(value, false); }

    public virtual string GetText() { return DisplayText; }
    public virtual void SetText(string text) { ChangeText(text, false); }

    /// <summary>Empties the value without raising the change events.</summary>
    public virtual void ClearValue() { ChangeValue(null, true); }

    protected virtual string FormatValue(object value) { return Convert.ToString(value); }
    protected virtual object ParseValue(string text) { return text; }

    /// <summary>
    /// Sets the value and its text. Unless silent, ValueChanging may change or cancel it first,
    /// and ValueChanged follows; the new value goes to the bound row and to the open editor.
    /// </summary>
    protected virtual void ChangeValue(object value, bool silent)
    {
        if (CurrentValue == value || (CurrentValue != null && CurrentValue.Equals(value))) return;
        string text = FormatValue(value);
        if (!silent)
        {
            ValueChangingEventArgs e = new ValueChangingEventArgs(this, value, text, false);
            RaiseValueChanging(this, e);
            if (e.Cancel) return;
            value = e.NewValue;
            text = e.NewText;
        }
        CurrentValue = value;
        DisplayText = text == null ? string.Empty : text;
        Commit(silent);
        ApplyValue(value);
    }

    /// <summary>As ChangeValue, from the text the value is parsed from.</summary>
    protected virtual void ChangeText(string text, bool silent)
    {
        if (text == null) text = string.Empty;
        if (DisplayText == text) return;
        object value = ParseValue(text);
        if (!silent)
        {
            ValueChangingEventArgs e = new ValueChangingEventArgs(this, value, text, true);
            RaiseValueChanging(this, e);
            if (e.Cancel) return;
            value = e.NewValue;
            text = e.NewText;
        }
        CurrentValue = value;
        DisplayText = text == null ? string.Empty : text;
        Commit(silent);
    }

    private void Commit(bool silent)
    {
        if (owner != null) owner.PushItemValue(this);
        UpdateDisplayText();
        if (!silent) RaiseValueChanged(this, new ItemChangedEventArgs(this, GetIndex(), GetName()));
    }

    public virtual BarItem Clone() { return new BarItem(this); }
    #endregion

    #region Events
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public void AddLeftHandler(ValueChangedHandler h) { leftHandler += h; }
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public void RemoveLeftHandler(ValueChangedHandler h) { leftHandler -= h; }
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public void AddPressedHandler(ValueChangedHandler h) { pressedHandler += h; }
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public void RemovePressedHandler(ValueChangedHandler h) { pressedHandler -= h; }
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public void AddReleasedHandler(ValueChangedHandler h) { releasedHandler += h; }
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public void RemoveReleasedHandler(ValueChangedHandler h) { releasedHandler -= h; }
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public void AddDraggedHandler(ValueChangedHandler h) { draggedHandler += h; }
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public void RemoveDraggedHandler(ValueChangedHandler h) { draggedHandler -= h; }
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public void AddPaintingHandler(ItemPaintHandler h) { paintingHandler += h; }
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public void RemovePaintingHandler(ItemPaintHandler h) { paintingHandler -= h; }

    /// <summary>The item was selected (its editor opens). Not raised while Updating.</summary>
    protected void RaiseSelected(object sender, ItemChangedEventArgs e)
    {
        if (!Updating && pressedHandler != null) pressedHandler(sender, Fill(e));
    }

    /// <summary>The item was clicked. Not raised while Updating.</summary>
    protected void RaiseClick(object sender, ItemChangedEventArgs e)
    {
        if (!Updating && releasedHandler != null) releasedHandler(sender, Fill(e));
    }

    protected void RaiseValueChanged(object sender, ItemChangedEventArgs e)
    {
        if (draggedHandler != null) draggedHandler(sender, Fill(e));
    }

    protected void RaiseLeft(object sender, ItemChangedEventArgs e)
    {
        if (leftHandler != null) leftHandler(sender, Fill(e));
    }

    protected void RaiseValueChanging(object sender, ValueChangingEventArgs e)
    {
        if (paintingHandler != null) paintingHandler(sender, e);
    }

    /// <summary>Args built without a source carry this item.</summary>
    private ItemChangedEventArgs Fill(ItemChangedEventArgs e)
    {
        if (e.Source == null)
        {
            e.Source = this;
            e.Text = GetName();
        }
        return e;
    }
    #endregion

    #region Reflection
    /// <summary>
    /// Sets a property of target by name (the editors created from another assembly); an enum
    /// property takes the enum value of the same number. A property the target lacks is left alone.
    /// </summary>
    protected void SetReflectedProperty(object target, string propertyName, object value)
    {
        PropertyInfo p = target.GetType().GetProperty(propertyName);
        if (p == null) return;
        if (p.PropertyType.IsEnum && value != null && value.GetType() != p.PropertyType)
            value = Enum.ToObject(p.PropertyType, Convert.ToInt32(value));
        p.SetValue(target, value, null);
    }

    /// <summary>Sets a property of the open editor by name; nothing without an editor.</summary>
    protected void SetReflectedProperty(string propertyName, object value)
    {
        Control editor = GetEditorControl();
        if (editor != null) SetReflectedProperty(editor, propertyName, value);
    }

    protected object GetReflectedProperty(object target, string propertyName)
    {
        PropertyInfo p = target.GetType().GetProperty(propertyName);
        return p == null ? null : p.GetValue(target, null);
    }

    protected object InvokeReflectedMethod(object target, string methodName, object[] args)
    {
        MethodInfo m = target.GetType().GetMethod(methodName);
        return m == null ? null : m.Invoke(target, args);
    }

    protected void AddReflectedEvent(object target, string eventName, Delegate handler)
    {
        EventInfo ev = target.GetType().GetEvent(eventName);
        if (ev != null) ev.AddEventHandler(target, handler);
    }

    protected void RemoveReflectedEvent(object target, string eventName, Delegate handler)
    {
        EventInfo ev = target.GetType().GetEvent(eventName);
        if (ev != null) ev.RemoveEventHandler(target, handler);
    }
    #endregion

    public override string ToString()
    {
        if (name != string.Empty) return name;
        return Site != null ? Site.Name : GetType().Name;
    }
}

public delegate void ValueChangedHandler(object sender, ItemChangedEventArgs e);

public delegate void ItemPaintHandler(object sender, ValueChangingEventArgs e);

public enum BarItemAction
{
    Added,
    Removed
}

/// <summary>An item was added or removed; arg is its height.</summary>
public delegate void BarItemEventHandler(object sender, BarItemAction action, object arg);
