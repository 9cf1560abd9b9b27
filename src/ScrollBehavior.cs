using System;

/// <summary>
/// Turns the touch drag on a picker column (PageScroller) into scroll steps: each move raises
/// Scrolled with the distance moved (up is positive), and a release while the finger still moves
/// fast is a fling: TouchUp then raises Completed and returns true.
/// </summary>
internal sealed class ScrollBehavior
{
	// Pixels per millisecond of the last move that make a release a fling.
	private const int FlingSpeed = 1;
	// A release this many milliseconds after the last move is a plain release.
	private const int FlingDelay = 100;

	private PageScroller owner;
	private EventHandler completed;
	private ScrollHandler scrolled;
	private bool tracking;
	private int lastY;
	private int lastDelta;
	private int lastInterval;
	private int lastTime;

	internal ScrollBehavior(PageScroller owner)
	{
		this.owner = owner;
	}

	internal void AddCompleted(EventHandler value)
	{
		completed = (EventHandler)Delegate.Combine(completed, value);
	}

	internal void RemoveCompleted(EventHandler value)
	{
		completed = (EventHandler)Delegate.Remove(completed, value);
	}

	internal void AddScrolled(ScrollHandler value)
	{
		scrolled = (ScrollHandler)Delegate.Combine(scrolled, value);
	}

	internal void RemoveScrolled(ScrollHandler value)
	{
		scrolled = (ScrollHandler)Delegate.Remove(scrolled, value);
	}

	internal void SetOwner(PageScroller value)
	{
		owner = value;
	}

	internal void Close()
	{
		tracking = false;
		completed = null;
		scrolled = null;
	}

	internal void TouchDown(int x, int y)
	{
		tracking = true;
		lastY = y;
		lastDelta = 0;
		lastTime = Environment.TickCount;
	}

	internal void TouchMove(int x, int y)
	{
		int delta = lastY - y;
		if (!tracking || delta == 0)
		{
			return;
		}
		int now = Environment.TickCount;
		lastDelta = delta;
		lastInterval = Math.Max(1, now - lastTime);
		lastTime = now;
		lastY = y;
		if (scrolled != null)
		{
			scrolled(this, new ScrollArgs(delta));
		}
	}

	internal bool TouchUp(int x, int y)
	{
		TouchMove(x, y);
		tracking = false;
		bool fling = lastDelta != 0 && Environment.TickCount - lastTime < FlingDelay
			&& Math.Abs(lastDelta) >= FlingSpeed * lastInterval;
		if (fling && completed != null)
		{
			completed(this, EventArgs.Empty);
		}
		return fling;
	}

	internal delegate void ScrollHandler(object sender, ScrollArgs e);

	internal sealed class ScrollArgs : EventArgs
	{
		private readonly int delta;

		internal ScrollArgs(int delta)
		{
			this.delta = delta;
		}

		internal int GetDelta()
		{
			return delta;
		}
	}
}
