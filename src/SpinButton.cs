using System;
using System.Drawing;
using System.Windows.Forms;

/// <summary>
/// Direction of the glyph ShapePainter draws on a spin button, or a plus or minus sign.
/// </summary>
internal enum ArrowDirection
{
    UP = 0,
    DOWN = 1,
    LEFT = 2,
    RIGHT = 3,
    ADDITION = 4,
    SUBTRACTION = 5
}

/// <summary>
/// The sides of a spin button that get a border line; a rectangle border stands alone.
/// </summary>
[Flags]
internal enum ArrowStyle
{
    NONE = 0,
    Left = 1,
    Right = 2,
    Top = 4,
    Bottom = 8,
    RECT_BORDER_TYPE = 16
}

/// <summary>
/// Where NumericSpinBox puts its two buttons; Right is the default.
/// </summary>
internal enum SpinButtonLayout
{
    Right = 0,
    Left,
    Split,
    Top,
    Bottom,
    Vertical,
    None
}

/// <summary>
/// Normal puts the up button first; Reversed swaps the two buttons.
/// </summary>
internal enum ButtonsSide
{
    Normal,
    Reversed
}

/// <summary>
/// Background of NumericSpinBox and of ODBEdit_E's ButtonCell: one plain colour (OneState), a
/// gradient made from the back colour, or the given gradient.
/// </summary>
public enum BackgroundStyle
{
    OneState = 0,
    AutoGradient,
    Gradient
}

/// <summary>
/// A spin step: Steps is the order of the step, 1 for one increment, 2 for ten, and so on.
/// </summary>
internal sealed class SpinEventArgs : EventArgs
{
    private int steps;

    public SpinEventArgs(int steps)
    {
        this.steps = steps;
    }

    public int GetSteps()
    {
        return steps;
    }
}

internal delegate void ButtonClickHandler(object sender, SpinEventArgs e);

/// <summary>
/// One button of NumericSpinBox: it draws its arrow and border lines with ShapePainter and raises
/// Click when pressed, then repeatedly while it is held, ten times as far after ten repeats.
/// </summary>
internal sealed class SpinButton : Control
{
    private ArrowDirection direction;
    private ArrowStyle borderStyle;
    private ButtonClickHandler click;
    private ShapePainter painter = new ShapePainter();
    private Timer repeatTimer;
    private int repeats;
    private bool pressed;

    public SpinButton()
    {
        // The buttons of a spin box do not take the focus: it stays with the spin box's text box.
        SetStyle(ControlStyles.Selectable, false);
        repeatTimer = new Timer();
        repeatTimer.Interval = 400;
        repeatTimer.Tick += new EventHandler(OnRepeat);
    }

    public void SetDirection(ArrowDirection value) { direction = value; Invalidate(); }

    public ArrowStyle GetBorderStyle() { return borderStyle; }
    public void SetBorderStyle(ArrowStyle value) { borderStyle = value; Invalidate(); }

    public void AddClickHandler(ButtonClickHandler handler) { click += handler; }

    private void RaiseClick(int steps)
    {
        if (click != null) click(this, new SpinEventArgs(steps));
    }

    protected override void OnMouseDown(MouseEventArgs e)
    {
        base.OnMouseDown(e);
        pressed = true;
        repeats = 0;
        Invalidate();
        RaiseClick(1);
        repeatTimer.Enabled = true;
    }

    protected override void OnMouseUp(MouseEventArgs e)
    {
        base.OnMouseUp(e);
        pressed = false;
        repeatTimer.Enabled = false;
        Invalidate();
    }

    private void OnRepeat(object sender, EventArgs e)
    {
        repeatTimer.Interval = 100;
        repeats++;
        RaiseClick(repeats > 10 ? 2 : 1);
    }

    protected override void OnPaint(PaintEventArgs e)
    {
        e.Graphics.Clear(pressed ? SystemColors.ControlDark : BackColor);
        int arrow = Math.Max(Math.Min(Width, Height) / 4, 2);
        painter.DrawArrow(e.Graphics, Width / 2, Height / 2, arrow, ForeColor, direction, borderStyle);
        painter.DrawBorder(e.Graphics, SystemColors.ControlDark, Size, borderStyle);
        base.OnPaint(e);
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing)
        {
            repeatTimer.Dispose();
            painter.ReleaseResources();
        }
        base.Dispose(disposing);
    }
}
