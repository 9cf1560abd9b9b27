using System;

/// <summary>
/// A keypad key pressed or released. A handler sets Handled when it has acted on the key.
/// </summary>
internal sealed class ListItemEventArgs : EventArgs
{
	public bool Handled;
	private PanelComponent item;

	public ListItemEventArgs(PanelComponent item)
	{
		this.item = item;
	}

	public PanelComponent GetItem()
	{
		return item;
	}
}
