/*
 * Draws one strip of section tabs along the top or bottom edge of its owning GroupedListControl,
 * and turns taps and Left/Right keys into section changes. The owner's item layout picks one of
 * three forms: a scrolling row of text tabs with arrow buttons, a centered row of dots, or a pair
 * of step arrows around a position text and caption. Paint and HandleTap must agree on geometry,
 * so HandleTap repeats the arithmetic of the matching paint method. It also reads values the last
 * Paint left behind: text widths cached on each section's item, the x of the second arrow, and the
 * owner's IsEditing flag. A tap is therefore only as accurate as the last Paint with the current
 * sections and size. With no owner, the settings fall back to defaults and Paint draws nothing.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;

public sealed class TabStrip2 : BarItem
{
    #region Fields
    /// <summary>
    /// Built on the first paint of the arrow layout and reused on every later paint. Its colour key
    /// is the top-left pixel of the first arrow image, and that key applies to both arrows.
    /// </summary>
    private ImageAttributes imageAttributes;
    /// <summary>
    /// In the arrow layout this picks the position text: None draws no text, Number draws the
    /// one-based index, and any other value draws index and count.
    /// </summary>
    private TabLayout stripMode;
    /// <summary>
    /// Whether the arrow layout also draws the Description caption next to the position text.
    /// </summary>
    private bool stripModeValuesVisible;
    private SolidBrush itemBackgroundSelectedBrush;
    private SolidBrush itemBackgroundUnselectedBrush;
    private Pen drawPen;

    /// <summary>
    /// X of the second arrow in the arrow layout. DrawValueNotRollingMode writes it and HandleTap
    /// reads it to hit-test that arrow.
    /// </summary>
    private int selectedItemX;
    /// <summary>
    /// The scrolling layout writes these onto each section's own item, not only onto the painting
    /// instance. HandleTap adds the same 10 pixels of padding to rebuild tab edges.
    /// </summary>
    private int selectedItemTextWidth;
    private int selectedItemTextHeight;

    /// <summary>
    /// Visibility flag returned by IsActive. Inactive items are skipped by every layout, every
    /// hit-test and the scroll-stepping helpers.
    /// </summary>
    bool isActive;
    #endregion


    #region Constructor

    public TabStrip2()
        : base()
    {
        itemBackgroundSelectedBrush = new SolidBrush(Color.White);
        itemBackgroundUnselectedBrush = new SolidBrush(SystemColors.Control);
        drawPen = new Pen(Color.Black);

        stripMode = TabLayout.NumberOfCount;
        stripModeValuesVisible = true;
        selectedItemX = 0;
        isActive = true;
    }

    /// <summary>
    /// Copies Layout and ShowCaption only when the source is also a TabStrip2; otherwise they keep
    /// NumberOfCount and true. Brushes and the pen are created fresh, so a copy never shares them
    /// with the source.
    /// </summary>
    public TabStrip2(BarItem original) : base(original)
    {
        stripMode = TabLayout.NumberOfCount;
        stripModeValuesVisible = true;
        if (original is TabStrip2)
        {
            Layout = ((TabStrip2)original).Layout;
            ShowCaption = ((TabStrip2)original).ShowCaption;
        }

        itemBackgroundSelectedBrush = new SolidBrush(Color.White);
        itemBackgroundUnselectedBrush = new SolidBrush(SystemColors.Control);
        drawPen = new Pen(Color.Black);
        selectedItemX = 0;
        isActive = original.IsActive();
    }

    #endregion


    #region Properties

    public TabLayout Layout
    {
        get { return stripMode; }
        set { stripMode = value; }
    }

    /// <summary>
    /// True for every layout except NumberOfCount.
    /// </summary>
    protected bool IsScrollable()
    {
        return stripMode != TabLayout.NumberOfCount;
    }

    public bool ShowCaption
    {
        get { return stripModeValuesVisible; }
        set { stripModeValuesVisible = value; }
    }

    public override bool IsSelectable()
    {
        return true;
    }

    public override void SetBorderVisible(bool value)
    {
    }

    /// <summary>
    /// Owned strips report the owner's top inset as their height, so the strip band and the owner's
    /// inset stay the same size.
    /// </summary>
    public override int GetHeight()
    {
        if (GetOwner() != null)
            return GetOwner().GetTopInset();

        return base.GetHeight();
    }

    /// <summary>
    /// Forwards to the owner's explicit row height; without an owner the value is dropped.
    /// </summary>
    public override void SetHeight(int value)
    {
        if (GetOwner() != null)
            GetOwner().SetExplicitRowHeight(value);
    }

    public override bool HasBorder
    {
        get { return base.HasBorder; }
    }

    public override void SetHasBorder(bool value)
    {
        base.SetHasBorder(value);
    }

    public override string GetCaption()
    {
        return base.GetCaption();
    }

    public override void SetCaption(string value)
    {
        base.SetCaption(value);
    }

    public override bool IsActive()
    {
        return isActive;
    }

    /// <summary>
    /// Invalidates the owner only when the flag actually changes, so repeated calls with the same
    /// value cause no repaint.
    /// </summary>
    public override void SetVisible(bool value)
    {
        if (isActive != value)
        {
            isActive = value;

            if (GetOwner() != null)
                GetOwner().Invalidate();
        }
    }

    public override HorizontalAlignment GetTextAlign()
    {
        return base.GetTextAlign();
    }

    public override void SetAlignment(HorizontalAlignment value)
    {
        base.SetAlignment(value);
    }

    public ArrowPlacement GetLabelPosition()
    {
        return GetArrowPlacement();
    }

    public void SetLabelPosition(ArrowPlacement value)
    {
        SetArrowPlacement(value);
    }

    public HorizontalAlignment GetHostAlignment()
    {
        return GetTextAlign();
    }

    /// <summary>
    /// Ignores the value; GetHostAlignment reports the text alignment instead.
    /// </summary>
    public void SetHostAlignment(HorizontalAlignment value)
    {
    }

    /// <summary>
    /// The private helpers below read settings from the owner and return fixed defaults when there
    /// is none.
    /// </summary>
    private ItemLayout GetItemLayout()
    {
        if (GetOwner() != null)
            return GetOwner().GetItemLayout();

        return ItemLayout.Default;
    }

    private HighlightMode GetHighlightMode()
    {
        if (GetOwner() != null)
            return GetOwner().GetHighlightMode();

        return HighlightMode.Horizontal;
    }

    private bool ShowSeparators()
    {
        return GetOwner() != null && GetOwner().GetShowSeparators();
    }

    /// <summary>
    /// Every paint and hit-test method uses this result as its right-to-left flag. It decides where
    /// tabs, arrows and text go, mirroring them across the strip.
    /// </summary>
    private bool IsDragAllowed()
    {
        return GetOwner() != null && GetOwner().IsDragAllowed();
    }

    #endregion


    #region Draw impelmentation

    /// <summary>
    /// Ignores the passed x and y. It fills the band's background, then hands the full strip width
    /// and height to the layout chosen by the owner's item layout.
    /// </summary>
    protected internal override void Paint(Graphics g, int x, int y)
    {
        GroupedListControl theStrip = GetOwner();

        if (theStrip == null) return;

        int height = GetHeight();

        // A zero or negative height draws nothing. The band is then placed at y 0 when the owner's
        // scroll bar alignment is Top, else at the owner's bottom edge minus the height.
        if (height <= 0) return;

        // Calculate where the strip should be drawn
        y = theStrip.GetScrollBarAlignment() == Orientation.Top ? 0 : theStrip.Height - height;

        // Draw the background
        if (GetBackColor() != Color.Transparent || !GetOwner().IsFillEnabled())
            g.FillRectangle(backBrush, 0, y, theStrip.Width, height);
        else if (GetOwner().IsFillEnabled())
        {
            // Reached only when the back colour is transparent and fill is enabled. The owner's
            // background is painted using both the strip rectangle and the whole owner rectangle.
            Rectangle rectTopLeft = new Rectangle(0, y, theStrip.Width, height);
            Rectangle rectBottomRight = new Rectangle(0, 0, GetOwner().Width, GetOwner().Height);

            DirectionalGradientPainter.FillGradientRange(g, rectTopLeft, rectBottomRight, GetOwner().GetBackground());
        }

        // Draw the appropriate layout of the strip
        switch (GetItemLayout())
        {
            case ItemLayout.Large:
                DrawValueRollingMode(g, 0, y, theStrip.Width, height);
                break;
            case ItemLayout.Compact:
                DrawValueNotRollingCircleMode(g, 0, y, theStrip.Width, height);
                break;
            default:
                DrawValueNotRollingMode(g, 0, y, theStrip.Width, height);
                break;
        }
    }

    /// <summary>
    /// Lays tabs out from the leading edge, starting at CurrentSectionIndex, until the strip width
    /// is used up. It then draws scroll arrows whenever the owner's IsEditing flag says the row is
    /// scrolled or overflowing.
    /// </summary>
    private void DrawValueRollingMode(Graphics g, int x, int y, int width, int height)
    {
        GroupedListControl theStrip = GetOwner();
        SectionList strip = theStrip.GetSections();

        // The baseline under unselected tabs sits on the edge facing the owner's content: the
        // bottom edge when the strip is on top, the top edge otherwise.
        int offsetHeight = theStrip.GetScrollBarAlignment() == Orientation.Top ? height : 0;
        int count = theStrip.GetSectionCount();
        bool rightToLeft = IsDragAllowed();

        // Shifts the band up one pixel before drawing.
        y--;

        // Starting point
        x = rightToLeft ? width : 0;

        // Counts every active tab from index 0, including scrolled-off ones, so overflow is judged
        // on the whole row. Example: width 200 with text widths 50, 60, 80 gives totals 60, 130
        // and 220; 220 >= 200 sets IsEditing.
        int totalWidth = 0;

        for (int i = 0; i < count; i++)
        {
            // Is the tab displayable
            if (strip.GetAt(i).GetSingle().IsActive())
            {
                string value = strip.GetAt(i).GetText();
                TabStrip2 item = strip.GetAt(i).GetSingle();

                // Measure text
                SizeF size = g.MeasureString(value, item.GetFont());
                // Tabs before CurrentSectionIndex are still measured and cached here, because
                // HandleTap needs their widths even though they are not drawn.
                item.selectedItemTextWidth = Convert.ToInt32(Math.Ceiling(size.Width));
                item.selectedItemTextHeight = Convert.ToInt32(Math.Ceiling(size.Height));

                // Keep a count
                totalWidth += item.selectedItemTextWidth + 10;

                // Scrolling is needed when the strip is scrolled or the tabs do not fit
                theStrip.IsEditing = theStrip.CurrentSectionIndex != 0 || totalWidth >= width;

                // Found the start point of the visual strip
                if (i >= theStrip.CurrentSectionIndex)
                {
                    // Adds 5 pixels of padding on each side of the text. In right-to-left mode x
                    // marks a tab's right edge, so the tab starts itemWidth to its left.
                    int itemWidth = item.selectedItemTextWidth + 10;
                    int xpos = x - (rightToLeft ? itemWidth : 0);

                    if (theStrip.GetSelectedSectionIndex() == i)
                    {
                        // The selected tab is filled only when its colour is opaque or fill is
                        // off; otherwise the background painted by Paint shows through.
                        if (GetSelectedBackColor() != Color.Transparent || !GetOwner().IsFillEnabled())
                            g.FillRectangle(selectedBackBrush, xpos, y, itemWidth, height);
                    }
                    else
                    {
                        // Only unselected tabs get the baseline segment, which leaves the selected
                        // tab open toward the content.
                        g.FillRectangle(itemBackgroundUnselectedBrush, xpos, y, itemWidth, height);
                    }

                    // Draw the edge line of unselected tabs
                    if (theStrip.GetSelectedSectionIndex() != i)
                        g.DrawLine(drawPen, xpos, y + offsetHeight, xpos + itemWidth - 1, y + offsetHeight);

                    // Draw line for dividing up the tabs
                    g.DrawLine(drawPen, xpos + (rightToLeft ? 0 : itemWidth - 1), y, xpos + (rightToLeft ? 0 : itemWidth - 1), y + height);

                    // Draw the string
                    g.DrawString(value, item.GetFont(), item.textBrush,
                                 new Rectangle(xpos + 5, y + (height - item.selectedItemTextHeight) / 2,
                                               item.selectedItemTextWidth, item.selectedItemTextHeight));

                    // Drawing stops once x passes the far edge. With the example above, x goes 0,
                    // 60, 130, 220 and stops after the third tab.
                    if (rightToLeft)
                    {
                        // Move on
                        x -= itemWidth;

                        if (x < 0)
                            break;
                    }
                    else
                    {
                        // Move on
                        x += itemWidth;

                        if (x > width)
                            break;
                    }
                }
            }
        }

        // Continues the baseline from the last drawn tab to the strip edge so the line runs the
        // full width.
        if (rightToLeft)
        {
            if (x > 0)
                g.DrawLine(drawPen, 0, y + offsetHeight, x, y + offsetHeight);
        }
        else
        {
            if (x < width)
                g.DrawLine(drawPen, x, y + offsetHeight, width, y + offsetHeight);
        }

        // Draw the scroll arrows
        if (theStrip.IsEditing)
        {
            // The first arrow scrolls back and uses IsLoading; the second scrolls forward and uses
            // IsUpdating. HandleTap sets these flags briefly so the pressed image appears.
            bool sideBySide = GetHighlightMode() == HighlightMode.Horizontal;
            Image secondArrow = GroupedListControl.GetBorderImage(true, sideBySide, theStrip.IsUpdating, true);
            Image firstArrow = GroupedListControl.GetBorderImage(false, sideBySide, theStrip.IsLoading, true);

            Rectangle destRect;
            Rectangle srcRect;

            if (sideBySide)
            {
                // Side by side, both arrows sit at the end of the band: at width minus two and one
                // arrow widths in left-to-right mode, at 0 and one arrow width in right-to-left
                // mode.
                destRect = new Rectangle(rightToLeft ? 0 : width - GroupedListControl.ArrowSize.Width * 2, y, GroupedListControl.ArrowSize.Width, GroupedListControl.ArrowSize.Height);
                srcRect = new Rectangle(0, 0, firstArrow.Width, firstArrow.Height);
                g.DrawImage(firstArrow, destRect, srcRect, GraphicsUnit.Pixel);

                destRect.X = rightToLeft ? GroupedListControl.ArrowSize.Width : width - GroupedListControl.ArrowSize.Width;
                srcRect = new Rectangle(0, 0, secondArrow.Width, secondArrow.Height);
                g.DrawImage(secondArrow, destRect, srcRect, GraphicsUnit.Pixel);
                return;
            }

            // Stacked, the arrows share one column, with the first at the top of the band and the
            // second directly below it.
            destRect = new Rectangle(rightToLeft ? 0 : width - GroupedListControl.ArrowSize.Width, y, GroupedListControl.ArrowSize.Width, GroupedListControl.ArrowSize.Height);
            srcRect = new Rectangle(0, 0, firstArrow.Width, firstArrow.Height);
            g.DrawImage(firstArrow, destRect, srcRect, GraphicsUnit.Pixel);

            destRect.Y = y + GroupedListControl.ArrowSize.Height;

            srcRect = new Rectangle(0, 0, secondArrow.Width, secondArrow.Height);
            g.DrawImage(secondArrow, destRect, srcRect, GraphicsUnit.Pixel);
        }
    }

    /// <summary>
    /// Draws the first arrow at one end, then the position text, then the second arrow, walking
    /// inward. With separators on, the arrows go at both ends and the text is centered. The
    /// Description caption fills the space that is left.
    /// </summary>
    private void DrawValueNotRollingMode(Graphics g, int x, int y, int width, int height)
    {
        GroupedListControl theStrip = GetOwner();
        Font font = GetCaptionFont();
        string value = null;

        int itemSelected = theStrip.GetSelectedSectionIndex();
        int count = theStrip.GetSectionCount();
        // Vertically centers the arrow images in the band.
        int arrowY = y + (height - GroupedListControl.ToggleSize.Height) / 2;
        int textY = y;

        bool rightToLeft = IsDragAllowed();
        bool centered = ShowSeparators();
        int startX = x;

        // Draw the dividing line
        if (theStrip.GetScrollBarAlignment() == Orientation.Top)
            g.DrawLine(drawPen, x, y + height - 1, width, y + height - 1);
        else
            g.DrawLine(drawPen, x, y - 1, width, y - 1);

        // In left-to-right mode the first arrow starts one toggle width from the right edge; in
        // right-to-left mode it starts at x.
        x = rightToLeft ? x : width - GroupedListControl.ToggleSize.Width;

        bool sideBySide = GetHighlightMode() == HighlightMode.Horizontal;
        Image firstArrow;
        Image secondArrow;

        // Both direction and end flags swap in right-to-left mode. The image for the first arrow,
        // which steps forward in HandleTap, gets whether the last section is selected; the second,
        // stepping back, gets whether the first is.
        if (rightToLeft)
        {
            firstArrow = GroupedListControl.GetBorderImage(false, sideBySide, itemSelected == count - 1, false);
            secondArrow = GroupedListControl.GetBorderImage(true, sideBySide, itemSelected == 0, false);
        }
        else
        {
            firstArrow = GroupedListControl.GetBorderImage(true, sideBySide, itemSelected == count - 1, false);
            secondArrow = GroupedListControl.GetBorderImage(false, sideBySide, itemSelected == 0, false);
        }

        Rectangle destRect = new Rectangle(x, arrowY, GroupedListControl.ToggleSize.Width, GroupedListControl.ToggleSize.Height);

        // The colour of the top left pixel is drawn transparent
        if (imageAttributes == null)
        {
            // The cast requires the arrow image to be a Bitmap.
            Color transparentColor = ((Bitmap)firstArrow).GetPixel(0, 0);
            imageAttributes = new ImageAttributes();
            imageAttributes.SetColorKey(transparentColor, transparentColor);
        }

        g.DrawImage(firstArrow, destRect, 0, 0, firstArrow.Width, firstArrow.Height, GraphicsUnit.Pixel, imageAttributes);

        // Leaves a 10-pixel gap between the first arrow and the position text.
        x += rightToLeft ? 10 : -10;

        // Build the position text
        switch (Layout)
        {
            case TabLayout.None:
                break;

            case TabLayout.Number:
                value = string.Format(ResourceStrings.GetString(410329787), itemSelected + 1);
                break;

            // NumberOfCount and any other unlisted layout show index and count, with a separate
            // format resource for right-to-left.
            default:
                if (rightToLeft)
                    value = string.Format(ResourceStrings.GetString(410353942), itemSelected + 1, count);
                else
                    value = string.Format(ResourceStrings.GetString(410332825), itemSelected + 1, count);
                break;
        }

        int textX = x;
        int textWidth = 0;

        if (value != null)
        {
            SizeF size = g.MeasureString(value, font);
            textWidth = Convert.ToInt32(Math.Ceiling(size.Width));

            // Not centered, left-to-right text ends at the gap and so starts textWidth to the
            // left; right-to-left text starts at the gap. Example: width 300, toggle 16, text 40
            // puts the arrow at 284 and the text at 234.
            if (centered)
                x = (width - textWidth) / 2;
            else
                x += textWidth * (rightToLeft ? 1 : -1);

            // Overwrites height with the text height, so the caption rectangles below use this
            // height. textY centers the text within the band height.
            height = Convert.ToInt32(Math.Ceiling(size.Height));
            textY += (GetHeight() - height) / 2;

            g.DrawString(value, font, foreBrush, x, textY);

            // Moves past the text plus a 10-pixel gap. In the example x becomes 224, and that
            // value is kept as textX.
            if (!centered)
                x += rightToLeft ? textWidth + 10 : -10;

            textX = x;
        }

        // In centered mode the second arrow is pinned to the opposite end: width minus one toggle
        // width for right-to-left, startX for left-to-right once the next line subtracts the
        // toggle width.
        if (centered)
            x = rightToLeft ? width - GroupedListControl.ToggleSize.Width : startX + GroupedListControl.ToggleSize.Width;

        x += rightToLeft ? 0 : -GroupedListControl.ToggleSize.Width;

        destRect.X = x;
        g.DrawImage(secondArrow, destRect, 0, 0, secondArrow.Width, secondArrow.Height, GraphicsUnit.Pixel, imageAttributes);

        // HandleTap treats the span from here to one toggle width further as the back arrow. In
        // the example that is 208 to 224.
        selectedItemX = x;

        // Do we draw the caption
        if (ShowCaption)
        {
            value = Description;
            font = GetFont();

            if (rightToLeft)
            {
                if (centered)
                {
                    // Right-to-left centered: the caption lies between the end of the position
                    // text and the second arrow, right-aligned.
                    DrawAlignedString(g, value, font, textBrush, new Rectangle(textX + textWidth, textY, width - textX - textWidth - GroupedListControl.ToggleSize.Width, height), HorizontalAlignment.Right);
                    return;
                }

                // Right-to-left, not centered: the caption runs from 8 pixels past the second
                // arrow to the right edge, right-aligned.
                DrawAlignedString(g, value, font, textBrush, new Rectangle(x + 8, textY, width - x - 8, height), HorizontalAlignment.Right);
                return;
            }

            if (centered)
            {
                // Left-to-right centered: the caption lies between the left arrow and the position
                // text, with its width clamped at 0.
                g.DrawString(value, font, textBrush, new Rectangle(8 + GroupedListControl.ToggleSize.Width, textY, Math.Max(0, textX - 8 - GroupedListControl.ToggleSize.Width), height));
                return;
            }

            // Left-to-right, not centered: the caption runs from 8 up to the second arrow, at
            // least 8 pixels wide. In the example that is 8 to 208.
            g.DrawString(value, font, textBrush, new Rectangle(8, textY, Math.Max(8, x - 8), height));
        }
    }

    /// <summary>
    /// Each active section gets a square cell one band height wide, and the row of cells is
    /// centered. A dot of half that size sits inset by a quarter height.
    /// </summary>
    private void DrawValueNotRollingCircleMode(Graphics g, int x, int y, int width, int height)
    {
        GroupedListControl theStrip = GetOwner();
        SectionList strip = theStrip.GetSections();

        bool rightToLeft = IsDragAllowed();
        int count = theStrip.GetSectionCount();

        int visibleCount = 0;
        foreach (BarItemList item in strip)
        {
            if (item.GetSingle().IsActive())
                visibleCount++;
        }

        int rectangleWidth = height / 2;
        int rectanglePosition = height / 4;
        // Example: width 200, height 20, three active sections gives (200 - 60) / 2 + 5 = 75, so
        // 10-pixel dots start at 75, 95 and 115. Right-to-left walks the sections in reverse so
        // the first section ends up rightmost.
        int drawXPos = (width - (visibleCount * height)) / 2 + rectanglePosition;
        int drawYPos = y + rectanglePosition;

        for (int i = 0; i < count; i++)
        {
            int index = rightToLeft ? count - i - 1 : i;

            if (strip.GetAt(index).GetSingle().IsActive())
            {
                if (theStrip.GetSelectedSectionIndex() == index)
                    g.FillEllipse(textBrush, drawXPos, drawYPos, rectangleWidth, rectangleWidth);
                else
                    g.FillEllipse(GetSelectedBackColor() == Color.Transparent ? (Brush)itemBackgroundUnselectedBrush : selectedBackBrush, drawXPos, drawYPos, rectangleWidth, rectangleWidth);

                drawXPos += height;
            }
        }
    }

    #endregion


    #region MoveNextValue Implementation

    /// <summary>
    /// Steps from index in the given direction, skipping inactive sections, and reports whether it
    /// landed inside 0 to count - 1. Example: count 5, index 3, direction 1, with section 4
    /// inactive, passes 4, stops at 5 and returns false.
    /// </summary>
    private bool MoveNextValueInternal(int index, int direction)
    {
        SectionList strip = GetOwner().GetSections();
        int count = GetOwner().GetSectionCount();

        do
        {
            index += direction;

        } while (index < count && index >= 0 && !strip.GetAt(index).GetSingle().IsActive());

        return index >= 0 && index != count;
    }

    /// <summary>
    /// Sets CurrentSectionIndex to index, then moves it at least one step and keeps stepping past
    /// inactive sections. Going back it stops at 0. Example: index 2, direction -1, with section 1
    /// inactive, ends at 0.
    /// </summary>
    private void RollBy(int index, int direction)
    {
        SectionList strip = GetOwner().GetSections();
        int count = GetOwner().GetSectionCount();
        GetOwner().CurrentSectionIndex = index;

        do
        {
            GetOwner().CurrentSectionIndex += direction;
            index += direction;
        } while (index < count && index > 0 && !strip.GetAt(index).GetSingle().IsActive());
    }

    #endregion


    #region OnMouseUp Implementation

    /// <summary>
    /// Always passes false for animate.
    /// </summary>
    protected override void SetPosition(int x, int y, bool animate)
    {
        base.SetPosition(x, y, false);
    }

    /// <summary>
    /// Dispatches on the same item layout that Paint used. The arrow layout hit-tests the tap x
    /// against the painted arrow positions. The scrolling layout instead uses the owner's last
    /// mouse point.
    /// </summary>
    protected internal override void HandleTap(int x, int y)
    {
        // Keep track of the original x value
        int prevPositionX = x;

        if (GetOwner() == null)
            return;

        GroupedListControl theStrip = GetOwner();
        bool rightToLeft = IsDragAllowed();
        ItemLayout itemLayout = GetItemLayout();

        if (itemLayout == ItemLayout.Compact)
        {
            OnMouseUpCircle(prevPositionX, theStrip.Width);
            return;
        }

        // Arrow layout: a tap on the second arrow, found through selectedItemX, selects the
        // previous section unless the first is already selected.
        if (itemLayout != ItemLayout.Large)
        {
            // The second arrow moves back
            if (theStrip.GetSelectedSectionIndex() != 0 && prevPositionX > selectedItemX &&
                prevPositionX < selectedItemX + GroupedListControl.ToggleSize.Width)
            {
                theStrip.SelectSection(theStrip.GetSelectedSectionIndex() - 1);
            }

            // At the last section the forward test is skipped. The forward test uses the selection
            // as updated by the back test just above.
            if (theStrip.GetSelectedSectionIndex() == theStrip.GetSectionCount() - 1)
                return;

            // The first arrow moves forward
            if (rightToLeft)
            {
                // The first arrow sits one toggle width from the leading edge: x below the toggle
                // width in right-to-left mode, above Width minus the toggle width otherwise.
                if (prevPositionX < GroupedListControl.ToggleSize.Width)
                    theStrip.SelectSection(theStrip.GetSelectedSectionIndex() + 1);
            }
            else
            {
                if (prevPositionX > theStrip.Width - GroupedListControl.ToggleSize.Width)
                    theStrip.SelectSection(theStrip.GetSelectedSectionIndex() + 1);
            }

            return;
        }

        // Scrolling layout: tabs are hit-tested from the owner's last mouse point, not from the x
        // and y passed in.
        Point ptHitTest = theStrip.GetLastMousePoint();

        int offsetX = rightToLeft ? theStrip.Width : 0;
        SectionList strip = theStrip.GetSections();
        int count = theStrip.GetSectionCount();

        int arrowWidth = GroupedListControl.ArrowSize.Width;
        int arrowHeight = GroupedListControl.ArrowSize.Height;
        bool atBottom = theStrip.GetScrollBarAlignment() == Orientation.Bottom;
        // Arrow rows mirror the painted band. Example: owner height 100 and arrow height 10 with
        // the strip at the bottom give an upper row from 80 to 90 and a lower row from 90 to 100.
        int upperTop = atBottom ? theStrip.Height - 2 * arrowHeight : 0;
        int upperBottom = atBottom ? theStrip.Height - arrowHeight : arrowHeight;
        int lowerBottom = atBottom ? theStrip.Height : 2 * arrowHeight;

        // The first active tab at or after CurrentSectionIndex is the start of the drawn row. Its
        // index i is the starting point for MoveNextValueInternal and RollBy.
        for (int i = 0; i < count; i++)
        {
            // Only tabs in the visible part of the strip
            if (i < theStrip.CurrentSectionIndex || !strip.GetAt(i).GetSingle().IsActive())
                continue;

            // Arrows are tested before tabs and only while the last paint marked the row as
            // scrolling. A hit on an arrow returns even when no scroll is possible.
            if (theStrip.IsEditing)
            {
                if (GetHighlightMode() == HighlightMode.Vertical)
                {
                    int left = rightToLeft ? 0 : theStrip.Width - arrowWidth;
                    int right = rightToLeft ? arrowWidth : theStrip.Width;

                    // Upper arrow scrolls back
                    if (ptHitTest.X > left && ptHitTest.X < right &&
                        ptHitTest.Y > upperTop && ptHitTest.Y < upperBottom)
                    {
                        if (theStrip.CurrentSectionIndex > 0 && MoveNextValueInternal(i, -1))
                        {
                            // Sets the pressed flag, repaints, holds the UI thread for 50 ms,
                            // clears the flag, then scrolls and repaints again.
                            theStrip.IsLoading = true;
                            theStrip.Refresh();

                            // Pause briefly so the pressed arrow can be seen
                            System.Threading.Thread.Sleep(50);

                            theStrip.IsLoading = false;

                            RollBy(i, -1);
                            theStrip.Refresh();
                        }

                        return;
                    }

                    // Lower arrow scrolls forward
                    if (ptHitTest.X > left && ptHitTest.X < right &&
                        ptHitTest.Y > upperBottom && ptHitTest.Y < lowerBottom)
                    {
                        if (theStrip.CurrentSectionIndex < count - 1 && MoveNextValueInternal(i, 1))
                        {
                            theStrip.IsUpdating = true;
                            theStrip.Refresh();

                            // Pause briefly so the pressed arrow can be seen
                            System.Threading.Thread.Sleep(50);

                            theStrip.IsUpdating = false;

                            RollBy(i, 1);
                            theStrip.Refresh();
                        }

                        return;
                    }
                }
                else
                {
                    // Back arrow
                    if (ptHitTest.X > (rightToLeft ? arrowWidth : theStrip.Width - 2 * arrowWidth) &&
                        ptHitTest.X < (rightToLeft ? 2 * arrowWidth : theStrip.Width - arrowWidth) &&
                        ptHitTest.Y > upperTop && ptHitTest.Y < upperBottom)
                    {
                        // In right-to-left mode the back arrow is the second image drawn, so the
                        // pressed flag is IsUpdating rather than IsLoading.
                        if (theStrip.CurrentSectionIndex > 0 && MoveNextValueInternal(i, -1))
                        {
                            if (rightToLeft)
                                theStrip.IsUpdating = true;
                            else
                                theStrip.IsLoading = true;

                            theStrip.Refresh();

                            // Pause briefly so the pressed arrow can be seen
                            System.Threading.Thread.Sleep(50);

                            if (rightToLeft)
                                theStrip.IsUpdating = false;
                            else
                                theStrip.IsLoading = false;

                            RollBy(i, -1);
                            theStrip.Refresh();
                        }

                        return;
                    }

                    // Forward arrow
                    if (ptHitTest.X > (rightToLeft ? 0 : theStrip.Width - arrowWidth) &&
                        ptHitTest.X < (rightToLeft ? arrowWidth : theStrip.Width) &&
                        ptHitTest.Y > upperTop && ptHitTest.Y < upperBottom)
                    {
                        if (theStrip.CurrentSectionIndex < count - 1 && MoveNextValueInternal(i, 1))
                        {
                            if (rightToLeft)
                                theStrip.IsLoading = true;
                            else
                                theStrip.IsUpdating = true;

                            theStrip.Refresh();

                            // Pause briefly so the pressed arrow can be seen
                            System.Threading.Thread.Sleep(50);

                            if (rightToLeft)
                                theStrip.IsLoading = false;
                            else
                                theStrip.IsUpdating = false;

                            RollBy(i, 1);
                            theStrip.Refresh();
                        }

                        return;
                    }
                }
            }

            // Select the tab under the pointer
            int itemWidth = strip.GetAt(i).GetSingle().selectedItemTextWidth + 10;

            // Walks tab edges with the widths cached by the last paint. Strict comparisons mean a
            // tap exactly on a boundary selects nothing, and the search stops once the running
            // edge leaves the strip.
            if (rightToLeft)
            {
                if (ptHitTest.X > offsetX - itemWidth && ptHitTest.X < offsetX)
                {
                    theStrip.SelectSection(i);
                    return;
                }

                offsetX -= itemWidth;

                if (offsetX < 0)
                    return;
            }
            else
            {
                if (ptHitTest.X > offsetX && ptHitTest.X < offsetX + itemWidth)
                {
                    theStrip.SelectSection(i);
                    return;
                }

                offsetX += itemWidth;

                if (offsetX > theStrip.Width)
                    return;
            }
        }
    }

    /// <summary>
    /// Repeats the dot-row geometry from DrawValueNotRollingCircleMode using the owner width. Each
    /// hit area starts at a dot's left edge and is one full cell wide.
    /// </summary>
    private void OnMouseUpCircle(int x, int width)
    {
        GroupedListControl theStrip = GetOwner();
        SectionList strip = theStrip.GetSections();
        int height = GetHeight();
        bool rightToLeft = IsDragAllowed();
        int count = theStrip.GetSectionCount();

        int visibleCount = 0;
        foreach (BarItemList item in strip)
        {
            if (item.GetSingle().IsActive())
                visibleCount++;
        }

        int drawXPos = (width - visibleCount * height) / 2 + height / 4;

        for (int i = 0; i < count; i++)
        {
            int index = rightToLeft ? count - i - 1 : i;

            if (strip.GetAt(index).GetSingle().IsActive())
            {
                if (x > drawXPos && x < drawXPos + height)
                {
                    theStrip.SelectSection(index);
                    return;
                }

                drawXPos += height;
            }
        }
    }

    /// <summary>
    /// Left always selects the previous index and Right the next, whatever the text direction. No
    /// bounds check is done here. Returns true only for these two keys, marking them as handled.
    /// </summary>
    protected internal override bool ProcessKey(Keys key)
    {
        if (key == Keys.Left)
        {
            GroupedListControl theStrip = GetOwner();
            theStrip.SelectSection(theStrip.GetSelectedSectionIndex() - 1);
            return true;
        }

        if (key == Keys.Right)
        {
            GroupedListControl theStrip = GetOwner();
            theStrip.SelectSection(theStrip.GetSelectedSectionIndex() + 1);
            return true;
        }

        return false;
    }

    #endregion


    /// <summary>
    /// Falls back from the item name to the site name, then to a resource string, when the name is
    /// null or empty.
    /// </summary>
    public override string ToString()
    {
        if (GetName() == string.Empty || GetName() == null)
        {
            if (Site != null)
                return Site.Name;

            return ResourceStrings.GetString(410353924);
        }

        return GetName();
    }

    /// <summary>
    /// Relies on the copy constructor for Layout, ShowCaption and visibility, then copies
    /// Description, which that constructor does not set.
    /// </summary>
    public override BarItem Clone()
    {
        TabStrip2 copy = new TabStrip2(this);
        copy.Description = Description;
        return copy;
    }

    /// <summary>
    /// Does nothing, so scaling leaves the strip unchanged.
    /// </summary>
    protected internal override void ScaleTo(float scaleX, float scaleY)
    {
    }
}
