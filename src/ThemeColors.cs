/*
 * Holds a start color, an end color and a fill mode, which default to white, white and vertical.
 * Every setter reports a change through one delegate, even when the value is unchanged.
 * Subscribers join and leave through AddChanged and RemoveChanged, and OnChanged invokes the
 * delegate only when someone is subscribed.
 */
using System;
using System.Drawing;
using System.Runtime.CompilerServices;

internal sealed class ThemeColors{
    private Color m_colorTop;
    private Color m_colorBottom;
    private FillMode m_Type;
    private EventHandler m_GradientChanged;

    public ThemeColors()
    {
        this.m_colorTop = this.m_colorBottom = Color.White;
        this.m_Type = FillMode.Vertical;
    }

    public ThemeColors(Color top, Color bottom)
    {
        this.m_colorTop = top;
        this.m_colorBottom = bottom;
        this.m_Type = FillMode.Vertical;
    }

    public ThemeColors(Color top, Color bottom, FillMode gradientType)
    {
        this.m_colorTop = top;
        this.m_colorBottom = bottom;
        this.m_Type = gradientType;
    }

    /// <summary>
    /// Synchronized locks on this instance for the call, so concurrent adds and removes on one
    /// object do not overwrite each other's delegate chain.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void AddChanged(EventHandler value)
    {
        m_GradientChanged = (EventHandler)System.Delegate.Combine(m_GradientChanged, value);
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void RemoveChanged(EventHandler value)
    {
        m_GradientChanged = (EventHandler)System.Delegate.Remove(m_GradientChanged, value);
    }

    public Color GetStartColor()
    {
        return m_colorTop;
    }

    public void SetStartColor(Color value)
    {
        // Color.Empty is replaced with white, so the stored color is never empty.
        if (value.IsEmpty)
            value = Color.White;

        m_colorTop = value;
        OnChanged(EventArgs.Empty);
    }
    protected bool IsStartColorCustom()
    {
        // Compares ARGB values, so Color.White and any color with the same ARGB value both count
        // as the default.
        return !(m_colorTop.ToArgb() == Color.White.ToArgb());
    }

    public Color GetEndColor()
    {
        return m_colorBottom;
    }
    public void SetEndColor(Color value)
    {
        if (value.IsEmpty)
            value = Color.White;

        m_colorBottom = value;
        OnChanged(EventArgs.Empty);
    }

    protected bool IsEndColorCustom()
    {
        return !(m_colorBottom.ToArgb() == Color.White.ToArgb());
    }

    public FillMode GetGradientMode()
    {
        return m_Type;
    }

    public void SetGradientMode(FillMode value)
    {
        m_Type = value;
        OnChanged(EventArgs.Empty);
    }

    protected bool IsGradientModeCustom()
    {
        // The default mode is Vertical, so any other mode counts as custom.
        return !(m_Type == FillMode.Vertical);
    }

    protected void OnChanged(EventArgs e)
    {
        if (m_GradientChanged != null)
            m_GradientChanged(this, e);
    }
}
