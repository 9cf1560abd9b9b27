/*
 * Event data carrying one ScrollMomentum.ScrollDirection, fixed at construction and read back
 * through GetItem.
 */
using System;
using System.Windows.Forms;

internal sealed class ItemEventArgs3 : EventArgs
{
    private ScrollMomentum.ScrollDirection direction;

    public ItemEventArgs3(ScrollMomentum.ScrollDirection direction)
    {
        this.direction = direction;
    }

    public ScrollMomentum.ScrollDirection GetItem()
    {
        return direction;
    }
}
