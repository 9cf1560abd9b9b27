using System;
using System.Drawing;
using System.Windows.Forms;

/// <summary>
/// Keypad control: shows the keys of its selected page and raises key-down and key-up with the
/// key pressed.
/// </summary>
internal sealed class TabStrip : Control
{
	private PanelItemCollection pages = new PanelItemCollection();
	private KeypadKeyHandler keyDown;
	private KeypadKeyHandler keyUp;

	public TabStrip()
	{
		SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
		pages.AddChangedHandler(new ItemChangedHandler(HandlePagesChanged));
		pages.AddSelectionChangedHandler(new EventHandler(HandlePageSelectionChanged));
	}

	public PanelItemCollection GetPages()
	{
		return pages;
	}

	public int GetSelectedIndex()
	{
		return pages.GetSelectedIndex();
	}

	public void SetSelectedIndex(int index)
	{
		pages.SetSelectedIndex(index);
		Invalidate();
	}

	public void AddKeyDownHandler(KeypadKeyHandler handler)
	{
		keyDown += handler;
	}

	public void AddKeyUpHandler(KeypadKeyHandler handler)
	{
		keyUp += handler;
	}

	private void HandlePagesChanged(object sender, ItemChangedEventArgs e)
	{
		Invalidate();
	}

	private void HandlePageSelectionChanged(object sender, EventArgs e)
	{
		Invalidate();
	}

	protected override void OnPaint(PaintEventArgs e)
	{
		using (Brush brush = new SolidBrush(BackColor))
			e.Graphics.FillRectangle(brush, ClientRectangle);
		pages.PaintSelected(e.Graphics, ClientRectangle);
		base.OnPaint(e);
	}

	protected override void OnMouseDown(MouseEventArgs e)
	{
		PanelComponent key = pages.GetMouseItem(e);
		if (key != null && keyDown != null)
			keyDown(this, new ListItemEventArgs(key));
		base.OnMouseDown(e);
	}

	protected override void OnMouseUp(MouseEventArgs e)
	{
		PanelComponent key = pages.GetMouseItemUp(e);
		if (key != null && keyUp != null)
			keyUp(this, new ListItemEventArgs(key));
		base.OnMouseUp(e);
	}
}
