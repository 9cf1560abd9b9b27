using System;
using System.Drawing;
using System.Windows.Forms;

/// <summary>
/// The text editor GroupedListControl keeps for TextEditor items: a host control around one text
/// box, placed over the item being edited, styled after the item's look and hidden again when the
/// item closes it.
/// </summary>
internal sealed class DisplaySettings : Control
{
    /// <summary>Inset of the text box inside the host on each side.</summary>
    public static int GrooveSize = 1;
    /// <summary>Space before an item's content; CheckBox draws its box in it.</summary>
    public static int ItemMargin = 2;
    /// <summary>Gap between a value box and its drop-down arrow.</summary>
    public static int Spacing = 2;
    /// <summary>Width of the host's frame, 2 above 96 DPI.</summary>
    public static int LineWidth = 1;

    private ArrowKeyTextBox textBox;
    private ButtonAppearance style;

    internal DisplaySettings()
    {
        textBox = new ArrowKeyTextBox();
        textBox.KeyDown += delegate(object s, KeyEventArgs e) { OnKeyDown(e); };
        textBox.KeyPress += delegate(object s, KeyPressEventArgs e) { OnKeyPress(e); };
        textBox.KeyUp += delegate(object s, KeyEventArgs e) { OnKeyUp(e); };
        textBox.LostFocus += delegate(object s, EventArgs e) { OnLostFocus(e); };
        Controls.Add(textBox);
    }

    public ArrowKeyTextBox GetTextBox() { return textBox; }

    public override string Text
    {
        get { return textBox.Text; }
        set { textBox.Text = value; }
    }

    public void AddTextChanged(EventHandler handler) { textBox.TextChanged += handler; }
    public void RemoveTextChanged(EventHandler handler) { textBox.TextChanged -= handler; }

    public bool FocusEditor() { return textBox.FocusAndScroll(); }

    public bool HasInputFocus() { return Focused || textBox.Focused; }

    /// <summary>Flat shows no frame; the other looks a frame of LineWidth, highlighted in the highlight colour.</summary>
    public void ApplyStyle(ButtonAppearance value)
    {
        style = value;
        OnResize(EventArgs.Empty);
        Invalidate();
    }

    protected override void OnResize(EventArgs e)
    {
        int inset = style == ButtonAppearance.Flat ? GrooveSize : GrooveSize + LineWidth;
        textBox.SetBounds(new Rectangle(inset, inset, Math.Max(Width - 2 * inset, 1), Math.Max(Height - 2 * inset, 1)));
        base.OnResize(e);
    }

    protected override void OnPaint(PaintEventArgs e)
    {
        if (style != ButtonAppearance.Flat)
        {
            Pen pen = new Pen(style == ButtonAppearance.Highlighted ? SystemColors.Highlight : SystemColors.WindowFrame, LineWidth);
            e.Graphics.DrawRectangle(pen, 0, 0, Width - LineWidth, Height - LineWidth);
            pen.Dispose();
        }
        base.OnPaint(e);
    }
}
