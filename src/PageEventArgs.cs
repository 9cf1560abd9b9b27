using System;

/// <summary>
/// Carries the picker column (PageScroller) that changed or moved to another page.
/// </summary>
internal sealed class PageEventArgs : EventArgs
{
	internal readonly PageScroller Scroller;

	internal PageEventArgs(PageScroller scroller)
	{
		Scroller = scroller;
	}
}
