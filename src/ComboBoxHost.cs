using System;
using System.Windows.Forms;

/// <summary>
/// The combo box editor GroupedListControl keeps for BindableComboBox items: a host control around
/// one combo box, placed over the item being edited and hidden again when it is released.
/// </summary>
internal sealed class ComboBoxHost : Control
{
    /// <summary>The host's combo box, with the alignment, indent and drop-down setters the item calls.</summary>
    internal sealed class HostComboBox : ComboBox
    {
        private Alignment textAlignment;
        private int indent;

        public void SetTextAlignment(Alignment value) { textAlignment = value; RightToLeft = value == Alignment.Right ? RightToLeft.Yes : RightToLeft.No; }
        public void SetIndent(int value) { indent = value; }
        public void SetDroppedDown(bool value) { DroppedDown = value; }
        public bool IsDroppedDown() { return DroppedDown; }
    }

    private HostComboBox comboBox;

    public event EventHandler ValueChanged;

    internal ComboBoxHost()
    {
        comboBox = new HostComboBox();
        comboBox.Dock = DockStyle.Fill;
        comboBox.SelectedIndexChanged += new EventHandler(OnComboChanged);
        comboBox.TextChanged += new EventHandler(OnComboChanged);
        comboBox.KeyDown += delegate(object s, KeyEventArgs e) { OnKeyDown(e); };
        comboBox.KeyUp += delegate(object s, KeyEventArgs e) { OnKeyUp(e); };
        comboBox.LostFocus += delegate(object s, EventArgs e) { OnLostFocus(e); };
        Controls.Add(comboBox);
    }

    public HostComboBox GetComboBox() { return comboBox; }

    public override string Text
    {
        get { return comboBox.Text; }
        set { comboBox.Text = value; }
    }

    private void OnComboChanged(object sender, EventArgs e)
    {
        if (ValueChanged != null) ValueChanged(this, e);
    }

    public void FocusEditor() { comboBox.Focus(); }

    /// <summary>Shows the host over its item and gives it the focus.</summary>
    public void Activate()
    {
        Show();
        BringToFront();
        FocusEditor();
    }

    public void Release() { Hide(); }

    public bool IsFocused() { return Focused || comboBox.Focused; }
}
