/*
 * Lays items out top to bottom in one column, starting at the top of bounds minus the scroll
 * offset, and records each item's rectangle on the item. ArrangeItems uses the two-pass
 * LayoutVertical. Its first pass stacks every visible item. Its second pass shifts the whole
 * column vertically and each item horizontally by Alignment, then paints the items that overlap
 * bounds. LayoutColumn stacks and paints in one pass with no alignment shift. Both return a
 * rectangle whose height is the summed item heights and whose width is the bounds width.
 */
using System;
using System.Drawing;

internal sealed class VerticalLayout : ContentLayout
{
    public VerticalLayout()
    {
        Orientation = Orientation2.Vertical;
    }

    public override Rectangle ArrangeItems(Graphics g, Rectangle bounds, int offset)
    {
        return LayoutVertical(g, bounds, offset);
    }

    public Rectangle LayoutColumn(Graphics g, Rectangle bounds, int offset)
    {
        bool highlight = false;
        // Only the size is meaningful: X and Y stay 0, the height grows with each visible item,
        // and the width is the bounds width.
        Rectangle usedRect = new Rectangle(0, 0, bounds.Width, 0);
        // Subtracting offset scrolls the column up: with offset 30, the first item starts 30
        // pixels above the top of bounds.
        Point nextPos = new Point(bounds.Location.X, bounds.Location.Y - offset);

        for (int count = Items.Count, i = 0; i < count; i++) {
            LayoutItem cell = Items.GetItemAt(i);
            if (cell.Visible()) {
                if (SelectedItem != null)
                    highlight = SelectedItem.Equals(cell);

                Size size;
                // When ImagePlacement is 0 the size follows the shown image; otherwise it is
                // Dimensions. Both are then scaled by the global factor and truncated.
                if (cell.ImagePlacement() == 0)
                    size = GetItemSize(cell);
                else
                    size = cell.Dimensions();
                size = new Size((int)(size.Width * ScrollingImageView.ScaleFactor.Width), (int)(size.Height * ScrollingImageView.ScaleFactor.Height));

                Rectangle cellRect = new Rectangle(nextPos.X, nextPos.Y, size.Width, size.Height);
                cell.Bounds(cellRect);

                //Paint only what is inside the visible area
                if (cellRect.Y <= bounds.Bottom && cellRect.Bottom >= bounds.Y)
                    PaintItem(g, cellRect, cell, highlight);

                // Items stack with no gap: each starts at the previous one's Bottom, and X stays
                // at the bounds' left edge.
                nextPos = new Point(cellRect.X, cellRect.Bottom);
                usedRect.Height += cellRect.Height;
            }
        }
        return usedRect;
    }

    public Rectangle LayoutVertical(Graphics g, Rectangle bounds, int offset)
    {
        bool highlight = false;
        Rectangle usedRect = new Rectangle(0, 0, bounds.Width, 0);
        Point nextPos = new Point(bounds.Location.X, bounds.Location.Y - offset);
        int count = Items.Count;
        Rectangle cellRect;

        //First pass: place every visible item one below the other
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
                nextPos = new Point(cellRect.X, cellRect.Bottom);
                usedRect.Height += cellRect.Height;
            }
        }

        //Second pass: shift the column according to the alignment and paint it
        int shiftY = 0;
        // Bounds 300 high holding 200 px of items give shiftY 50 for the middle alignments and 100
        // for the bottom ones; the top alignments leave 0.
        switch (Alignment) {
            case Alignment2.MiddleLeft:
            case Alignment2.MiddleCenter:
            case Alignment2.MiddleRight:
                shiftY = (bounds.Height - usedRect.Height) / 2;
                break;
            case Alignment2.BottomLeft:
            case Alignment2.BottomCenter:
            case Alignment2.BottomRight:
                shiftY = bounds.Height - usedRect.Height;
                break;
        }
        // When the column is taller than bounds, the shift is clamped to 0, so it still starts at
        // the top and the overflow is reached through offset.
        if (shiftY < 0)
            shiftY = 0;

        for (int i = 0; i < count; i++) {
            LayoutItem cell = Items.GetItemAt(i);
            if (cell.Visible()) {
                // This pass sets highlight per item so the selected item gets its border.
                if (SelectedItem != null)
                    highlight = SelectedItem.Equals(cell);

                // Starts from the rectangle stored in the first pass, so both passes rely on the
                // same items and visibility.
                cellRect = AlignItem(cell.Bounds(), shiftY, bounds);
                cell.Bounds(cellRect);
                if (cellRect.Y <= bounds.Bottom && cellRect.Bottom >= bounds.Y)
                    PaintItem(g, cellRect, cell, highlight);
            }
        }
        return usedRect;
    }

    /// <summary>
    /// Adds the column-wide shiftY plus a horizontal shift computed per item, so items of different
    /// widths align individually. An 80-wide item in 100-wide bounds moves right 10 when centered
    /// and 20 when right-aligned. The horizontal shift is not clamped and goes negative for items
    /// wider than the bounds.
    /// </summary>
    private Rectangle AlignItem(Rectangle itemRect, int shiftY, Rectangle bounds)
    {
        Rectangle result = itemRect;
        int shiftX = 0;
        switch (Alignment) {
            case Alignment2.TopCenter:
            case Alignment2.MiddleCenter:
            case Alignment2.BottomCenter:
                shiftX = (bounds.Width - itemRect.Width) / 2;
                break;
            case Alignment2.TopRight:
            case Alignment2.MiddleRight:
            case Alignment2.BottomRight:
                shiftX = bounds.Width - itemRect.Width;
                break;
        }
        result.Location = new Point(result.Location.X + shiftX, result.Location.Y + shiftY);
        return result;
    }
}
