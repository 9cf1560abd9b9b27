/*
 * Lays items out left to right in one row, starting at the left edge of bounds minus the scroll
 * offset, and records each item's rectangle on the item. ArrangeItems uses the two-pass
 * LayoutHorizontal. Its first pass sizes and places every visible item. Its second pass shifts the
 * whole row horizontally and each item vertically by Alignment, then paints. LayoutRow places and
 * paints in one pass with no alignment shift. Both return a rectangle whose width is the summed
 * item widths and whose height is the bounds height.
 */
using System;
using System.Drawing;

internal sealed class HorizontalLayout : ContentLayout
{
    public HorizontalLayout()
    {
        Orientation = Orientation2.Horizontal;
    }

    public override Rectangle ArrangeItems(Graphics g, Rectangle bounds, int offset)
    {
        return LayoutHorizontal(g, bounds, offset);
    }

    public Rectangle LayoutRow(Graphics g, Rectangle bounds, int offset)
    {
        bool highlight = false;
        // Only the size is meaningful: X and Y stay 0, the width grows with each visible item, and
        // the height is the bounds height whatever the item heights.
        Rectangle usedRect = new Rectangle(0, 0, 0, bounds.Height);
        Point nextPos = new Point(bounds.Location.X - offset, bounds.Location.Y);

        for (int count = Items.Count, i = 0; i < count; i++) {
            LayoutItem cell = Items.GetItemAt(i);
            if (cell.Visible()) {
                if (SelectedItem != null)
                    highlight = SelectedItem.Equals(cell);

                Size size;
                // When ImagePlacement is 0 the size follows the shown image, including the hover
                // state; otherwise it is Dimensions. Both are then multiplied by the global scale
                // factor and truncated, so 33 px at scale 1.5 becomes 49.
                if (cell.ImagePlacement() == 0)
                    size = GetItemSize(cell);
                else
                    size = cell.Dimensions();
                size = new Size((int)(size.Width * ScrollingImageView.ScaleFactor.Width), (int)(size.Height * ScrollingImageView.ScaleFactor.Height));

                Rectangle cellRect = new Rectangle(nextPos.X, nextPos.Y, size.Width, size.Height);
                cell.Bounds(cellRect);

                //Paint only what is inside the visible area
                if (cellRect.X <= bounds.Right && cellRect.Right >= bounds.X)
                    PaintItem(g, cellRect, cell, highlight);

                // Items touch with no spacing: the next one starts at this one's Right, and Y is
                // unchanged.
                nextPos = new Point(cellRect.Right, cellRect.Y);
                usedRect.Width += cellRect.Width;
            }
        }
        return usedRect;
    }

    public Rectangle LayoutHorizontal(Graphics g, Rectangle bounds, int offset)
    {
        bool highlight = false;
        Rectangle usedRect = new Rectangle(0, 0, 0, bounds.Height);
        Point nextPos = new Point(bounds.Location.X - offset, bounds.Location.Y);
        int count = Items.Count;
        Rectangle cellRect;

        //First pass: place every visible item one after the other
        for (int i = 0; i < count; i++) {
            LayoutItem cell = Items.GetItemAt(i);
            if (cell.Visible()) {
                Size size;
                if (cell.ImagePlacement() == 0)
                    size = GetItemSize(cell);
                else
                    size = cell.Dimensions();
                size = new Size((int)(size.Width * ScrollingImageView.ScaleFactor.Width), (int)(size.Height * ScrollingImageView.ScaleFactor.Height));

                cellRect = new Rectangle(nextPos.X, nextPos.Y, size.Width, size.Height);
                cell.Bounds(cellRect);
                nextPos = new Point(cellRect.Right, cellRect.Y);
                usedRect.Width += cellRect.Width;
            }
        }

        //Second pass: shift the row according to the alignment and paint it
        int shiftX = 0;
        // Bounds 200 wide holding 120 px of items give shiftX 40 for the center alignments and 80
        // for the right ones; the left alignments leave 0.
        switch (Alignment) {
            case Alignment2.TopCenter:
            case Alignment2.MiddleCenter:
            case Alignment2.BottomCenter:
                shiftX = (bounds.Width - usedRect.Width) / 2;
                break;
            case Alignment2.TopRight:
            case Alignment2.MiddleRight:
            case Alignment2.BottomRight:
                shiftX = bounds.Width - usedRect.Width;
                break;
        }
        // When the row is wider than bounds, the shift is clamped to 0, so the row still starts at
        // the left edge and the overflow is reached through offset.
        if (shiftX < 0)
            shiftX = 0;

        for (int i = 0; i < count; i++) {
            LayoutItem cell = Items.GetItemAt(i);
            if (cell.Visible()) {
                if (SelectedItem != null)
                    highlight = SelectedItem.Equals(cell);

                // Starts from the rectangle stored in the first pass, so both passes rely on the
                // same items and visibility.
                cellRect = AlignItem(cell.Bounds(), shiftX, bounds);
                cell.Bounds(cellRect);
                if (cellRect.X <= bounds.Right && cellRect.Right >= bounds.X)
                    PaintItem(g, cellRect, cell, highlight);
            }
        }
        return usedRect;
    }

    /// <summary>
    /// Adds the row-wide shiftX plus a vertical shift computed per item, so items of different
    /// heights align individually. A 30-high item in 50-high bounds moves down 10 when
    /// middle-aligned and 20 when bottom-aligned. The vertical shift is not clamped and goes
    /// negative for items taller than the bounds.
    /// </summary>
    private Rectangle AlignItem(Rectangle itemRect, int shiftX, Rectangle bounds)
    {
        Rectangle result = itemRect;
        int shiftY = 0;
        switch (Alignment) {
            case Alignment2.MiddleLeft:
            case Alignment2.MiddleCenter:
            case Alignment2.MiddleRight:
                shiftY = (bounds.Height - itemRect.Height) / 2;
                break;
            case Alignment2.BottomLeft:
            case Alignment2.BottomCenter:
            case Alignment2.BottomRight:
                shiftY = bounds.Height - itemRect.Height;
                break;
        }
        result.Location = new Point(result.Location.X + shiftX, result.Location.Y + shiftY);
        return result;
    }
}
