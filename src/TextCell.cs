/*
 * Formats a bound value as text and draws it word-wrapped inside the cell, positioned by an
 * Alignment2 value, and highlights the first case-insensitive match of the search text.
 * PaintContent insets the cell rectangle and calls DrawWrappedText. When that reports that not
 * every row fitted, DrawMarker draws a small triangle at a corner and registers a tooltip area
 * holding the full text. For auto-height cells, MeasureHeight measures the text with
 * TextLayoutCache at the host's usable width and caches the result in the context's height table.
 * Every text fragment passes through DrawTextLine, so subclasses can change how pieces are drawn.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

public partial class TextCell : CellBase
{


    private Font font;
    private string format = null;
    private Alignment2 alignment;
    private System.Drawing.Color highlightTextColor;
    private System.Drawing.Color highlightColor;
    private string searchText = string.Empty;



    public TextCell()
	{
        // The default font is regular at size 8, with the family name taken from the resource
        // table.
        font = new Font(ResourceStrings.GetString(410322382), 8, FontStyle.Regular);
        alignment = Alignment2.TopLeft;
        format = null;
        highlightTextColor = SystemColors.HighlightText;
        highlightColor = SystemColors.Highlight;
        searchText = string.Empty;
    }

    public TextCell(TextCell source) : base(source)
    {
        // A fresh Font is built from the source's name, size and style, so the copy owns its own
        // Font object and carries only those three properties.
        font = new Font(source.font.Name, source.font.Size, source.font.Style);
        alignment = source.alignment;
        format = source.format;
        highlightTextColor = source.highlightTextColor;
        highlightColor = source.highlightColor;
        searchText = source.searchText;
    }

    public virtual Font GetFont()
    {
		return font;
    }
    public virtual void SetFont(Font value)
    {
        if (font != value)
        {
            font = value;
            // Auto-height cells raise RowChange because the font changes the measured row height;
            // the others raise Resize.
            RaiseChanged(this, IsAutoHeight() ? ChangeKind.RowChange : ChangeKind.Resize, new CallList.ChangeArgs(GetGrid()));
        }
    }

    public virtual Alignment2 GetAlignment()
	{
		return alignment;
	}
	public virtual void SetAlignment(Alignment2 value)
	{
		if (alignment != value)
		{
			alignment = value;
			RaiseChanged(this, ChangeKind.Repaint, null);
		}
	}

    protected virtual bool HasAlignment()
    {
        return alignment != Alignment2.TopLeft;
    }

	public virtual string GetFormat()
	{
		// A null stored format is reported as the resource default string. SetFormat maps that
		// same string back to null, so the default is never stored and FormatValue takes its plain
		// path.
		if (format == null)
		{
			return ResourceStrings.GetString(410329787);
		}
		return format;
	}
	public virtual void SetFormat(string value)
	{
		if (value == ResourceStrings.GetString(410329787))
		{
			value = null;
		}
		if (format != value)
		{
			format = value;
			RaiseChanged(this, ChangeKind.Repaint, null);
		}
	}


    public System.Drawing.Color GetHighlightTextColor()
    {
        return highlightTextColor;
    }
    public void SetHighlightTextColor(System.Drawing.Color value)
    {
        if (highlightTextColor != value)
        {
            if (value.IsEmpty)
            {
                value = SystemColors.HighlightText;
            }
            highlightTextColor = value;
            RaiseChanged(this, ChangeKind.Repaint, null);
        }
    }

    public System.Drawing.Color GetHighlightColor()
    {
        return highlightColor;
    }
    public void SetHighlightColor(System.Drawing.Color value)
    {
        if (highlightColor != value)
        {
            if (value.IsEmpty)
            {
                value = SystemColors.Highlight;
            }
            highlightColor = value;
            RaiseChanged(this, ChangeKind.Repaint, null);
        }
    }

    public string GetSearchText()
    {
        return searchText;
    }
    public void SetSearchText(string value)
    {
        if (searchText != value)
        {
            searchText = value;
            RaiseChanged(this, ChangeKind.Repaint, null);
        }
    }



	public override CellBase Clone()
	{
		return new TextCell(this);
	}
	/// <summary>
	/// Without a format, null becomes empty, strings pass through and other values use ToString.
	/// With a format, the value is the single argument to string.Format, so "{0:N2}" turns 3.5 into
	/// "3.50" under the current culture.
	/// </summary>
	protected virtual string FormatValue(object value)
	{
        string text;
        if (format == null)
        {
            if (value == null)
            {
                text = string.Empty;
            }
            else
            {
                if (value is string)
                {
                    text = value as string;
                }
                else
                {
                    text = value.ToString();
                }
            }
        }
        else
        {
			text = string.Format(format, value);
		}
		return text;
	}
	
	protected override void PaintContent(Graphics g, Rectangle rect, object o)
	{
        // The value drawn is the tag handed down from Paint, not a value read through the binding.
        string text1 = FormatValue(o);
        // Insets the text 2 pixels from the left and 1 from the top and makes it 3 narrower and 1
        // shorter: 100x20 at (0,0) becomes (2, 1, 97, 19).
        Rectangle rect2 = rect;
        rect2.X += 2;
        rect2.Y += 1;
        rect2.Width -= 3;
        rect2.Height -= 1;
        Brush brush = CallList.GetSolidBrush(GetColor(ColorRole.Fore));
        if (!DrawWrappedText(g, text1, brush, rect2))
        {
            DrawMarker(g, brush, rect2, text1);
        }
    }

    /// <summary>
    /// The marker's three CallList points are offsets from the bottom-right corner, or from the
    /// bottom-left in right-to-left mode, where only the third point's X is mirrored. The tooltip
    /// square is MarkerSize+2 on each side, placed just above and toward the cell interior.
    /// </summary>
    protected virtual void DrawMarker(Graphics g, Brush color, Rectangle rect, string text)
    {
		bool rta = (GetHost() != null) ? GetHost().IsRightToLeft() : false;
        Point p1 = CallList.MarkerPoint1;
        Point p2 = CallList.MarkerPoint2;
        Point p3 = CallList.MarkerPoint3;
        if (rta)
        {
            p3.X = p3.X * -1;
        }
        int x = !rta ? rect.Right : rect.Left;
        int y = rect.Bottom;
        p1.Offset(x, y);
        p2.Offset(x, y);
        p3.Offset(x, y);
        Point[] points = new Point[]
		{
			p1,
			p2,
			p3
		};
        g.FillPolygon(color, points);
        GetHost().AddTooltipArea(new Rectangle(x - (!rta ? CallList.MarkerSize : 0), y - CallList.MarkerSize, 
            CallList.MarkerSize + 2, CallList.MarkerSize + 2), text);
    }


	/// <summary>
	/// A height already in the context's table wins. Otherwise a non-auto cell uses its design
	/// height. An auto-height cell measures its formatted value at the host width minus any visible
	/// scroll bar; empty text gives 0. The result is stored back into the table.
	/// </summary>
	public override int MeasureHeight(DrawContext window, int relativeBottom)
	{
		int num = 0;

        if (window != null && window.GetCellHeights()[this] != null)
        {
            return (int)window.GetCellHeights()[this];
        }

		if (!IsAutoHeight())
		{
            num = GetBounds().Height;
		}
		else
		{
			// relativeBottom is passed as the row number for Integer bindings.
			string text = FormatValue(GetValue(window, relativeBottom));
			if ((text == null) || (text.Length == 0))
				return 0;
			
			int width = 0;
            Rectangle rect2;

			CallList window2 = GetHost();
			if (window2 != null)
			{
				width = ((Control)window2).Width - ((window2.IsScrollBarVisible())?window2.GetScrollBarWidth():0);
			}
			
			if (width != 0)
			{
				rect2 = LayoutHorizontal(width);
				// The 3 pixels match the width inset that PaintContent applies, so the measurement
				// wraps at the same width as the drawing.
				rect2.Width -= 3;

                // Widths no larger than the scroll bar width leave the height at 0. Two pixels are
                // added to the measured total, so three lines totalling 45 give 47.
                if (rect2.Width > GetHost().GetScrollBarWidth())
                {
                    MeasuredText measurements = TextLayoutCache.Measure(GetGraphics(), text, font, rect2.Width);
                    num = ((measurements != null) ? (measurements.TotalHeight + 2) : 0);
                }
            }
        }

		if (window != null)
		{
			window.GetCellHeights()[this]=num;
		}
		return num;
	}

    /// <summary>
    /// Returns true when everything fitted or there was nothing to draw (empty text or an empty
    /// rectangle). Returns false when rows were cut off or not even one row fits.
    /// </summary>
    internal bool DrawWrappedText(Graphics g, string sText, Brush brTxt, Rectangle rect)
    {                       // return false when we run out of the space
        if ((sText == null) || (sText.Length == 0) || (rect.Width < 1) || (rect.Height < 1))
        {
            return true;
        }

        Font font = this.font;
        Alignment2 fmt = alignment;

        HorizontalAlignment halign;
        TextCell.Justification valign;

        // Splits the nine Alignment2 positions into a horizontal and a vertical part; unlisted
        // values act as TopLeft.
        switch (fmt)
        {
            case Alignment2.TopCenter:
                halign = HorizontalAlignment.Center;
                valign = Justification.Near;
                break;
            case Alignment2.MiddleCenter:
                halign = HorizontalAlignment.Center;
                valign = Justification.Center;
                break;
            case Alignment2.BottomCenter:
                halign = HorizontalAlignment.Center;
                valign = Justification.Far;
                break;
            case Alignment2.TopLeft:
            default:
                halign = HorizontalAlignment.Left;
                valign = Justification.Near;
                break;
            case Alignment2.MiddleLeft:
                halign = HorizontalAlignment.Left;
                valign = Justification.Center;
                break;
            case Alignment2.BottomLeft:
                halign = HorizontalAlignment.Left;
                valign = Justification.Far;
                break;
            case Alignment2.TopRight:
                halign = HorizontalAlignment.Right;
                valign = Justification.Near;
                break;
            case Alignment2.MiddleRight:
                halign = HorizontalAlignment.Right;
                valign = Justification.Center;
                break;
            case Alignment2.BottomRight:
                halign = HorizontalAlignment.Right;
                valign = Justification.Far;
                break;
        }

        // Both strings are lowered before the search, so the match ignores case and only the first
        // occurrence is highlighted.
        int hiliIndex = -1;
        if (searchText != string.Empty)
            hiliIndex = sText.ToLower().IndexOf(searchText.ToLower());

		Brush brHilite = CallList.GetSolidBrush(GetHighlightTextColor());
		Brush brHiliteBg = CallList.GetSolidBrush(GetHighlightColor());

        bool wholeRowsOnly = true;

        MeasuredText srez = TextLayoutCache.Measure(g, sText, font, rect.Width);
        
		if (srez == null) return true;

		int rowCount = srez.Lines.Length;				// number of text rows
        int oneRowHeight = srez.LineHeight;                // single rows height

        // Text taller than the rectangle is limited to the rows that fit and forced to the top: a
        // height of 30 with 14-pixel rows shows 2. A rectangle shorter than one row still shows
        // one row if it is more than half a row high (8 against 14 qualifies); otherwise the
        // method gives up with false.
        if (rect.Height < srez.TotalHeight)
				{
            rowCount = rect.Height / oneRowHeight;  // number of rows we can display
            if (rowCount < 1)
            {
                 if (rect.Height > oneRowHeight / 2)
                    rowCount = 1;
                else
                    return false;
            }
			valign = Justification.Near;
			wholeRowsOnly = (srez.Lines.Length <= rowCount);		// false if it displays some crop rows
				}

        int y = rect.Y;                             // as an initial position, we add alignment offset as well
				
				// The leftover space shifts the start down: a rectangle 50 high with text 28 high
				// starts 11 pixels lower when centred and 22 when aligned to the bottom.
				if (valign != Justification.Near)
				{
            int skipy = rect.Height - srez.TotalHeight;     // one or more not displayed rows
					if (valign == Justification.Center)
                skipy = skipy/2;                    // start after one half of not displayed
            y = y + skipy;                          // y = y + align offset
				}
				
        int width = 0;
        int i = 0;
        int dy;                                     // initial row number
        // Whole rows above the visible area are skipped: y -30 with 14-pixel rows skips 2 rows,
        // starting the third row at y -2.
        if (y < 0)                                  // a part of this rect is not visible
				{	
                dy = (-y)/oneRowHeight;             // we can count rows in all 
            y = y + dy*oneRowHeight;
            i = i + dy;                             // so first row is dy
				}

        // Drawing stops once a row has been placed below the host's height.
        int tbottom = ((Control)GetHost()).Height;
        int m = -1;
        int m2 = 0;
        int hilite_length = searchText.Length;
        for (; i < rowCount; ++i)
		{
            TextLine r = srez.Lines[i];
            string t;
            int width1;
            // When rows were cut, the last visible row takes ExtendedLength characters, falling
            // back to Length if that would run past the end of the text. Its width becomes the
            // full rectangle width unless the fallback applied.
            if ((wholeRowsOnly==false) && (i == rowCount-1))
				{
                int rl = r.ExtendedLength;
                if (r.Start + rl > sText.Length)
                    rl = r.Length;
                t = sText.Substring(r.Start, rl);
                width1 = (rl == r.Length) ? r.Width : rect.Width;
				}
				else
				{
                t = sText.Substring(r.Start, r.Length);	// the length of the row
                width1 = r.Width;							// the width
				}
				
            // Right alignment shifts the row by the unused width and centre by half of it: 97
            // minus 57 gives 40 for right and 20 for centre.
            if (halign != HorizontalAlignment.Left)
				{
                width = rect.Width-width1;
                if (halign == HorizontalAlignment.Center)
                    width = width/2;
				}

            // Highlighting applies only when the match overlaps this row, meaning it ends after
            // the row starts and begins before the row ends. The row is then drawn in up to three
            // pieces, placed with MeasureString widths: the text before the match, the match over
            // the highlight background, and the rest.
            if (hiliIndex >= 0)
            {
                int temp = hiliIndex + (m2 = hilite_length);
                int temp2 = r.Start;
                m = temp2;
                if (temp > temp2 && hiliIndex < m + t.Length)
                {
                    int firstpartlength = hiliIndex - m;
                    string tt;
                    SizeF size;
                    int len;
                    // The match begins inside this row, so a plain prefix comes first.
                    if (firstpartlength > 0)
                    {
                        tt = t.Substring(0, firstpartlength);
                        DrawTextLine(g, tt, font, brTxt, rect.X + width, y, width1, oneRowHeight, r.Start);
                        size = g.MeasureString(tt, font);
                        len = (int)size.Width;
                        if (firstpartlength + m2 < t.Length)
                        {
                            tt = t.Substring(firstpartlength, m2);
                            size = g.MeasureString(tt, font);
                            int selectedLength = (int)size.Width;
                            g.FillRectangle(brHiliteBg, rect.X + width + len, y, selectedLength, oneRowHeight);
                            DrawTextLine(g, tt, font, brHilite, rect.X + width + len, y, width1 - len, oneRowHeight, r.Start);
                            len += selectedLength;
                            tt = t.Substring(firstpartlength + m2, t.Length - (firstpartlength + m2));
                            DrawTextLine(g, tt, font, brTxt, rect.X + width + len, y, width1 - len, oneRowHeight, r.Start);
                        }
                        else
                        {
                            // The match reaches the row's end, so everything from its start to the
                            // end of the row is highlighted over the remaining width.
                            tt = t.Substring(firstpartlength, m + t.Length - hiliIndex);
                            g.FillRectangle(brHiliteBg, rect.X + width + len, y, width1 - len, oneRowHeight);
                            DrawTextLine(g, tt, font, brHilite, rect.X + width + len, y, width1 - len, oneRowHeight, r.Start);
                        }
                    }
                    else
                    {
                        // The match began on an earlier row, so firstpartlength is zero or
                        // negative: a value of -3 with a match length of 5 highlights the first 2
                        // characters of this row.
                        if (firstpartlength + m2 < t.Length)
                            tt = t.Substring(0, firstpartlength + m2);
                        else
                            tt = t;
                        size = g.MeasureString(tt, font);
                        len = (int)size.Width;
                        g.FillRectangle(brHiliteBg, rect.X + width, y, len, oneRowHeight);
                        DrawTextLine(g, tt, font, brHilite, rect.X + width, y, width1, oneRowHeight, r.Start);
                        if (firstpartlength + m2 < t.Length)
                        {
                            tt = t.Substring(m2 + firstpartlength, t.Length - (m2 + firstpartlength));
                            DrawTextLine(g, tt, font, brTxt, rect.X + width + len, y, width1 - len, oneRowHeight, r.Start);
                        }
                    }
                }
                else
                    DrawTextLine(g, t, font, brTxt, rect.X + width, y, width1, oneRowHeight, r.Start);
            }
            else
                DrawTextLine(g, t, font, brTxt, rect.X + width, y, width1, oneRowHeight, r.Start);
            y = y + oneRowHeight;
			r = null;
            // is there a row to display or can we move out ?
            if (y > tbottom)
                break;
				}
        srez = null;
        // Reports whether every text row fitted, which PaintContent uses to decide on the overflow
        // marker.
        return wholeRowsOnly;
		}

	/// <summary>
	/// The base version draws the string at (x, y) alone; the box size and the row's start index
	/// are passed through for overriding classes.
	/// </summary>
	protected virtual void DrawTextLine(Graphics g, string text, Font f, Brush brush, int x, int y, int dx, int dy, int linestart)
	{
        g.DrawString(text, f, brush, x, y);
	}
}
