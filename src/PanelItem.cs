using System;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

/// <summary>
/// One page of a keypad: its keys, drawn in their bounds. A mouse-down on a key presses it; the
/// mouse-up releases the pressed key, wherever the pointer is then.
/// </summary>
internal sealed class PanelItem
{
	private ComponentCollection components = new ComponentCollection();
	private string name = string.Empty;
	private KeypadInputMode inputMode = KeypadInputMode.Numeric;
	private PanelComponent pressed;
	private EventHandler countChanged;
	private ItemChangedHandler changed;
	private EventHandler selectionChanged;

	public PanelItem()
	{
		components.AddChangedHandler(new ItemChangedHandler(HandleComponentChanged));
	}

	public ComponentCollection GetComponents()
	{
		return components;
	}

	public string GetName()
	{
		return name;
	}

	public void SetName(string value)
	{
		name = value;
	}

	public void SetInputMode(KeypadInputMode value)
	{
		inputMode = value;
	}

	[MethodImpl(MethodImplOptions.Synchronized)]
	internal void AddCountChangedHandler(EventHandler handler)
	{
		countChanged += handler;
	}

	[MethodImpl(MethodImplOptions.Synchronized)]
	internal void RemoveCountChangedHandler(EventHandler handler)
	{
		countChanged -= handler;
	}

	[MethodImpl(MethodImplOptions.Synchronized)]
	internal void AddChangedHandler(ItemChangedHandler handler)
	{
		changed += handler;
	}

	[MethodImpl(MethodImplOptions.Synchronized)]
	internal void RemoveChangedHandler(ItemChangedHandler handler)
	{
		changed -= handler;
	}

	[MethodImpl(MethodImplOptions.Synchronized)]
	internal void AddSelectionChangedHandler(EventHandler handler)
	{
		selectionChanged += handler;
	}

	[MethodImpl(MethodImplOptions.Synchronized)]
	internal void RemoveSelectionChangedHandler(EventHandler handler)
	{
		selectionChanged -= handler;
	}

	private void HandleComponentChanged(object sender, ItemChangedEventArgs e)
	{
		if (changed != null)
			changed(this, e);
	}

	private void SetPressed(PanelComponent key)
	{
		if (pressed != key)
		{
			pressed = key;
			if (selectionChanged != null)
				selectionChanged(this, EventArgs.Empty);
		}
	}

	internal void Paint(Graphics g, Rectangle bounds)
	{
		for (int i = 0; i < components.Count; i++)
		{
			PanelComponent key = components.GetItem(i);
			key.Paint(g, bounds, key == pressed);
		}
	}

	/// <summary>
	/// Presses and returns the key under the pointer, or returns null.
	/// </summary>
	internal PanelComponent GetMouseItem(MouseEventArgs e)
	{
		for (int i = components.Count - 1; i >= 0; i--)
		{
			PanelComponent key = components.GetItem(i);
			if (key.GetBounds().Contains(e.X, e.Y))
			{
				SetPressed(key);
				return key;
			}
		}
		return null;
	}

	/// <summary>
	/// Releases and returns the pressed key, or returns null when none is pressed.
	/// </summary>
	internal PanelComponent GetMouseItemUp(MouseEventArgs e)
	{
		PanelComponent key = pressed;
		SetPressed(null);
		return key;
	}
}
