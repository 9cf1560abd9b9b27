/*
 * Holds a two-color gradient and its fill direction, defaulting to white to white and vertical.
 * Each setter stores its value and then notifies every handler added through the synchronized add
 * and remove methods, even when the value is unchanged. The ShouldSerialize methods report whether
 * each value differs from those defaults.
 */
using System;
using System.Runtime.CompilerServices;
using Renvaren.Controls.DetailView;
using System.Drawing;

public sealed class GradientSettings2 {
	private Color startColor;
    private Color endColor;
    private FillDirection fillDirection;
    /// <summary>
    /// Null until a handler is added; it is only combined or split while holding the instance lock.
    /// </summary>
    private EventHandler changed;

    public GradientSettings2() { startColor = endColor = Color.White; fillDirection = FillDirection.Vertical; }
    public GradientSettings2(Color start, Color end) { startColor = start; endColor = end; fillDirection = FillDirection.Vertical; }
    public GradientSettings2(Color start, Color end, FillDirection direction) { startColor = start; endColor = end; fillDirection = direction; }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void AddChangedHandler(EventHandler handler) { changed += handler; }
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void RemoveChangedHandler(EventHandler handler) { changed -= handler; }

	#region Gradient Background
	public Color GetStartColor() { return startColor; }
	/// <summary>
	/// An empty color is stored as white, so the field never holds Color.Empty and matches the
	/// default.
	/// </summary>
	public void SetStartColor(Color color) { if (color.IsEmpty) { color = Color.White; } startColor = color; OnChanged(EventArgs.Empty); }
	
	public Color GetEndColor() { return endColor; }
    public void SetEndColor(Color color) { if (color.IsEmpty) { color = Color.White; } endColor = color; OnChanged(EventArgs.Empty); }

    public FillDirection GetFillDirection() { return fillDirection; }
    public void SetFillDirection(FillDirection direction) { fillDirection = direction; OnChanged(EventArgs.Empty); }
	#endregion
	
	// "Serialization" methods
	#region Gradient Background
	protected bool ShouldSerializeStartColor() { return startColor.ToArgb() != Color.White.ToArgb(); }
	/// <summary>
	/// Compares ARGB values, so a color built as FromArgb(255, 255, 255, 255) counts as the white
	/// default even though it is not the named color.
	/// </summary>
	protected bool ShouldSerializeEndColor() { return endColor.ToArgb() != Color.White.ToArgb(); }
	protected bool ShouldSerializeFillDirection() { return fillDirection != FillDirection.Vertical; }
	#endregion

	/// <summary>
	/// Handlers run after the field is assigned, so a handler calling a getter sees the new value.
	/// </summary>
	protected void OnChanged(EventArgs e) { if (changed != null) changed(this, e); }
}
