using System;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

/// <summary>
/// Turns finger drags on a control into scroll steps. A press starts tracking; once the finger
/// has moved more than the drag threshold, every move reports how far the content should
/// scroll (the finger's movement reversed), and the release tells whether it was a drag rather
/// than a tap.
/// </summary>
internal sealed class DragScroller
{
	internal delegate void DragScrollHandler(object sender, DragScrollEventArgs e);

	private Control owner;
	private DragScrollHandler scrolled;
	private bool enabled = true;
	private int dragThreshold = 8;
	private bool tracking;
	private bool dragging;
	private int startX;
	private int startY;
	private int lastX;
	private int lastY;

	public DragScroller(Control owner)
	{
		this.owner = owner;
	}

	[MethodImpl(MethodImplOptions.Synchronized)]
	public void AddScrollHandler(DragScrollHandler handler)
	{
		scrolled += handler;
	}

	public bool IsEnabled()
	{
		return enabled;
	}

	public void SetEnabled(bool value)
	{
		enabled = value;
	}

	/// <summary>
	/// Pixels the finger must move, in x or y, before the gesture counts as a drag.
	/// </summary>
	public int GetDragThreshold()
	{
		return dragThreshold;
	}

	public void SetDragThreshold(int value)
	{
		dragThreshold = value;
	}

	public void MouseDown(int x, int y)
	{
		if (!enabled)
		{
			return;
		}
		tracking = true;
		dragging = false;
		startX = lastX = x;
		startY = lastY = y;
	}

	public void MouseMove(int x, int y)
	{
		if (!tracking)
		{
			return;
		}
		if (!dragging && Math.Abs(x - startX) <= dragThreshold && Math.Abs(y - startY) <= dragThreshold)
		{
			return;
		}
		dragging = true;
		DragScrollEventArgs e = new DragScrollEventArgs(lastX - x, lastY - y);
		lastX = x;
		lastY = y;
		if (scrolled != null)
		{
			scrolled(this, e);
		}
	}

	/// <summary>
	/// Ends the gesture; true when it was a drag.
	/// </summary>
	public bool MouseUp(int x, int y)
	{
		MouseMove(x, y);
		bool result = dragging;
		tracking = false;
		dragging = false;
		return result;
	}

	/// <summary>
	/// How far the content should scroll: the finger's movement since the last step, reversed.
	/// </summary>
	internal sealed class DragScrollEventArgs : EventArgs
	{
		private int deltaX;
		private int deltaY;

		public DragScrollEventArgs(int deltaX, int deltaY)
		{
			this.deltaX = deltaX;
			this.deltaY = deltaY;
		}

		public int GetDeltaX()
		{
			return deltaX;
		}

		public int GetDeltaY()
		{
			return deltaY;
		}
	}
}
