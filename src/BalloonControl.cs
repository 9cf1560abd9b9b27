using System;
using System.Data;
using System.Drawing;
using System.Text;
using System.Windows.Forms;

/// <summary>
/// ToolTip style control; useful for context sensitive help or tip of the day.
/// </summary>
internal sealed class BalloonControl : System.Windows.Forms.UserControl  
{
    #region fields

    /// <summary>
    /// Brush for the basic drawing of the control.
    /// </summary>
    private SolidBrush brush = null;
    /// <summary>
    /// Pen for the basic drawing of the control.
    /// </summary>
    private Pen pen = null;
    /// <summary>
    /// Horizontal alignment for the control.
    /// </summary>
    private HorizontalAlignment horizontalAlignment;
    /// <summary>
    /// Placement of the control relative to the point it is shown at.
    /// </summary>
    private PopupPlacement placement;
    /// <summary>
    /// Specifies whether to include a close button in control.
    /// </summary>
    private bool includeCloseButton;
    /// <summary>
    /// Specifies whether to include a title bar in control.
    /// </summary>
    private bool includeTitleBar;
    /// <summary>
    /// Text of the title bar.
    /// </summary>
    private string titleText;
    /// <summary>
    /// Font used in the title bar text.
    /// </summary>
    private Font titleFont;
    /// <summary>
    /// Specifies the height of the control's title bar and close button, if applicable.
    /// </summary>
    private int titleBarHeight;
    /// <summary>
    /// Color of the control's title bar.
    /// </summary>
    private Color titleBarColor;
    /// <summary>
    /// Color of the control's title bar text.
    /// </summary>
    private Color titleBarTextColor;

    /// <summary>
    /// Background style for the control.
    /// </summary>
    private GradientSpec backgroundStyle;

    /// <summary>
    /// Whether the background style is used to paint the background.
    /// </summary>
    private bool useBackgroundStyle;

    /// <summary>
    /// Scale factors applied to the control; used for adjusting its drawing along with its font.
    /// </summary>
    private SizeF scaledTo = new SizeF(1,1);

    #endregion  // fields

    #region constructors, etc.

    /// <summary>
    /// Note the control is initially invisible.
    /// </summary>
    public BalloonControl()
    {
        // use tooltip colors by default
        this.BackColor = System.Drawing.SystemColors.Info;
        this.ForeColor = System.Drawing.SystemColors.InfoText;
        this.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
        this.Text = String.Empty;
        this.horizontalAlignment = System.Windows.Forms.HorizontalAlignment.Left;
        
        this.placement = PopupPlacement.AtPoint;
        this.includeCloseButton = false;
        this.includeTitleBar = false;
        this.titleText = String.Empty;
        // The title font copies the control's font at construction and is bold; it does not follow
        // later changes to Font.
        this.titleFont = new Font( this.Font.Name, this.Font.Size, FontStyle.Bold );
        // The height is in unscaled pixels; ScaleControl multiplies it by the applied factor.
        this.titleBarHeight = 16;
        this.titleBarColor = System.Drawing.SystemColors.ActiveCaption;
        this.titleBarTextColor = System.Drawing.SystemColors.ActiveCaptionText;

        this.backgroundStyle = new GradientSpec();
        this.backgroundStyle.AddChangedHandler( new System.EventHandler( this.OnBoundPropertyChanged ) );
        this.useBackgroundStyle = false;
    }

    /// <summary>
    /// Clean up any resources being used. 
    /// Includes the brush and the pen.
    /// </summary>
    /// <param name="disposing"></param>
    protected override void
        Dispose( bool disposing )
    {
        // The cached pen and brush are shared by every paint, so they are released here rather
        // than after each use.
        if (this.pen != null)
            this.pen.Dispose();
        this.pen = null;
        if (this.brush != null)
            this.brush.Dispose();
        this.brush = null;

        base.Dispose( disposing );
    }

    #endregion  // constructors, etc.

    #region properties, etc.

    /// <summary>
    /// Gets the text to display when tool tip is visible.
    /// </summary>
    public string
        GetMessage()
    {
        return this.Text;
    }

    /// <summary>
    /// Sets the text to display when tool tip is visible.
    /// </summary>
    public void
        SetMessage( string value )
    {
        if (this.Text != value)
        {
            this.Text = value;

            this.Invalidate();
        }
    }

    /// <summary>
    /// Gets the horizontal text alignment for the string this control displays.
    /// </summary>
    public HorizontalAlignment
        GetTextAlignment()
    {
        return this.horizontalAlignment;
    }

    /// <summary>
    /// Sets the horizontal text alignment for the string this control displays.
    /// </summary>
    public void
        SetTextAlignment( HorizontalAlignment value )
    {
        if (this.horizontalAlignment != value)
        {
            this.horizontalAlignment = value;

            this.Invalidate();
        }
    }

    /// <summary>
    /// Gets the background style for the control.
    /// </summary>
    public GradientSpec
        GetBackgroundFill()
    {
        return this.backgroundStyle;
    }

    /// <summary>
    /// Sets the background style for the control.
    /// </summary>
    public void
        SetBackgroundFill( GradientSpec value )
    {
        // Reference comparison; the handler moves from the old spec to the new one so changes to
        // the old one no longer repaint this control. Passing null throws here.
        if ((object)this.backgroundStyle != (object)value)
        {
            this.backgroundStyle.RemoveChangedHandler( new System.EventHandler( this.OnBoundPropertyChanged ) );
            this.backgroundStyle = null;
            this.backgroundStyle = value;
            this.backgroundStyle.AddChangedHandler( new System.EventHandler( this.OnBoundPropertyChanged ) );
        }
        this.Invalidate();
    }
    protected bool RequiresGradientPaint()
    {
        Color bc = this.backgroundStyle.GetStartColor();
        // True when any value differs from a default GradientSpec (white to white, horizontal),
        // that is, when a gradient would look different from a plain white fill.
        return (bc.ToArgb() != Color.White.ToArgb()
            || this.backgroundStyle.GetEndColor().ToArgb() != Color.White.ToArgb()
            || this.backgroundStyle.GetMode() != FillMode.Horizontal);  // default
    }
    private void OnBoundPropertyChanged( object sender, System.EventArgs e )
    {
        this.Invalidate();
    }


    /// <summary>
    /// Gets whether to use the background style; default value is "false".
    /// </summary>
    public bool IsGradientBackground()
    {
        return this.useBackgroundStyle;
    }

    /// <summary>
    /// Sets whether to use the background style.
    /// </summary>
    public void SetGradientBackground( bool value )
    {
        if (this.useBackgroundStyle != value)
        {
            this.useBackgroundStyle = value;
            this.Invalidate();
        }
    }

    /// <summary>
    /// Gets whether to include a close button in control.
    /// Note "close" really simply translates to "hide" in this case.
    /// </summary>
    public bool
        HasCloseButton()
    {
        return this.includeCloseButton;
    }

    /// <summary>
    /// Sets whether to include a close button in control.
    /// </summary>
    public void
        SetCloseButton( bool value )
    {
        if (this.includeCloseButton != value)
        {
            this.includeCloseButton = value;

            this.Invalidate();
        }
    }

    /// <summary>
    /// Gets the placement of this control relative to the point it is shown at.
    /// </summary>
    public PopupPlacement
        GetPlacement()
    {
        return this.placement;
    }

    /// <summary>
    /// Sets the placement of this control relative to the point it is shown at.
    /// </summary>
    public void
        SetPlacement( PopupPlacement value )
    {
        if (this.placement != value)
        {
            this.placement = value;

            this.Invalidate();
        }
    }
    protected bool HasNonDefaultPlacement()
    {
        return this.placement != PopupPlacement.AtPoint;
    }

    /// <summary>
    /// Gets whether to include a title bar in control.
    /// </summary>
    public bool
        IsTitleVisible()
    {
        return this.includeTitleBar;
    }

    /// <summary>
    /// Sets whether to include a title bar in control.
    /// </summary>
    public void
        SetTitleVisible( bool value )
    {
        if (this.includeTitleBar != value)
        {
            this.includeTitleBar = value;

            this.Invalidate();
        }
    }

    /// <summary>
    /// Gets the title text of this control.
    /// </summary>
    public string
        GetTitle()
    {
        return this.titleText;
    }

    /// <summary>
    /// Sets the title text of this control.
    /// </summary>
    public void
        SetTitle( string value )
    {
        if (this.titleText != value)
        {
            this.titleText = value;

            this.Invalidate();
        }
    }

    /// <summary>
    /// Gets the font of the control's title bar text.
    /// </summary>
    public Font
        GetTitleFont()
    {
        return this.titleFont;
    }

    /// <summary>
    /// Sets the font of the control's title bar text.
    /// </summary>
    public void
        SetTitleFont( Font value )
    {
        this.titleFont = value;

        this.Invalidate();
    }

    /// <summary>
    /// Gets the height of the control's title bar.
    /// </summary>
    public int
        GetTitleHeight()
    {
        return this.titleBarHeight;
    }

    /// <summary>
    /// Sets the height of the control's title bar.
    /// </summary>
    public void
        SetTitleHeight( int value )
    {
        if (this.titleBarHeight != value)
        {
            this.titleBarHeight = value;

            this.Invalidate();
        }
    }

    /// <summary>
    /// Gets the color of the control's title bar.
    /// </summary>
    public Color
        GetTitleBackColor()
    {
        return this.titleBarColor;
    }

    /// <summary>
    /// Sets the color of the control's title bar.
    /// If Empty is supplied, default color will be used.
    /// </summary>
    public void
        SetTitleBackColor( Color value )
    {
        if ( value == Color.Empty )
            value = System.Drawing.SystemColors.ActiveCaption;
        if (this.titleBarColor != value)
        {
            this.titleBarColor = value;

            this.Invalidate();
        }
    }

    /// <summary>
    /// Gets the text color of the control's title bar.
    /// </summary>
    public Color
        GetTitleForeColor()
    {
        return this.titleBarTextColor;
    }

    /// <summary>
    /// Sets the text color of the control's title bar.
    /// If Empty is supplied, default color will be used.
    /// </summary>
    public void
        SetTitleForeColor( Color value )
    {
        if ( value == Color.Empty )
            value = System.Drawing.SystemColors.ActiveCaptionText;
        if (this.titleBarTextColor != value)
        {
            this.titleBarTextColor = value;

            this.Invalidate();
        }
    }

    #endregion  // properties, etc.

    #region methods

    /// <summary>
    /// Overrides default method; the base method is called only without background style.
    /// </summary>
    /// <param name="e"></param>
    protected override void
        OnPaintBackground( PaintEventArgs e )
    {
        Rectangle ar = Rectangle.Empty;

        // A Transparent title colour means no title strip is filled, so the background shows
        // through it.
        bool includesTitleBar = (this.includeTitleBar 
                && this.titleBarColor != Color.Transparent);

        if ( this.useBackgroundStyle )
        {
            // With a gradient the fill skips the title strip, which is then painted solid over its
            // own area.
            ar = new Rectangle(
                0,
                includesTitleBar ? this.titleBarHeight : 0,
                this.Width,
                this.Height - (includesTitleBar ? this.titleBarHeight : 0) );
            GradientRenderer2.TryGradientFill( e.Graphics, ar, this.backgroundStyle );
            if ( includesTitleBar )
            {
                ar = new Rectangle( 0, 0, this.Width, this.titleBarHeight );
                e.Graphics.FillRectangle( this.GetBrush( this.titleBarColor ), ar );
            }
        }
        else
        {
            base.OnPaintBackground( e );
            if (includesTitleBar)
            {
                ar = new Rectangle( 0, 0, this.Width, this.titleBarHeight );
                e.Graphics.FillRectangle( this.GetBrush( this.titleBarColor ), ar );
            }
        }
    }
    /// <summary>
    /// Override.
    /// </summary>
    /// <param name="e"></param>
    protected override void  
        OnPaint( PaintEventArgs e )
    {
        int x = (int)Math.Ceiling( 4F * this.scaledTo.Width );
        int y = (int)Math.Ceiling( 2F * this.scaledTo.Height );

        Rectangle ar = this.ClientRectangle;
        if (this.includeTitleBar)
        {
            // Title text leaves room for the square close box, which is titleBarHeight wide.
            ar.Width = ar.Width - (this.includeCloseButton ? this.titleBarHeight : 0);
            ar.Height = this.titleBarHeight;
            e.Graphics.DrawString( this.titleText, 
                this.titleFont,
                this.GetBrush( this.titleBarTextColor ),
                ar );
        }
        ar = this.ClientRectangle;
        ar.X += x;
        // The message starts below the title strip whenever a title bar or close box is present,
        // the same rule used when sizing in ShowMessageAt.
        ar.Y = ar.Y + (y + ((this.includeTitleBar || this.includeCloseButton) ? this.titleBarHeight : 0));
        ar.Width -= 2 * x;
        ar.Height -= 2 * y;

        this.DrawWrappedText( e.Graphics,
            this.Text,
            this.Font,
            new SolidBrush( base.ForeColor ),
            ar,
            this.horizontalAlignment,
            true );

        if (this.includeCloseButton)
        {
            int w = this.titleBarHeight;
            int h = this.titleBarHeight;
            Rectangle ir = this.ClientRectangle;
            // The close box is a square titleBarHeight on each side at the top-right corner,
            // starting at y = -1; OnClick tests the same rectangle.
            ar = new Rectangle( ir.Width - w, -1, w, h );

            // The close box uses the title text colour on a title bar, otherwise the fore colour
            // so it shows on the plain background.
            Pen p = this.GetPen( this.includeTitleBar 
                ? this.titleBarTextColor : base.ForeColor, this.scaledTo.Width );

            e.Graphics.DrawRectangle( p, ar );
            
            // The two diagonals are inset by the scale factor so the X stays inside the box
            // outline.
            e.Graphics.DrawLine( p, 
                ar.X + (int)this.scaledTo.Width,
                ar.Y + (int)this.scaledTo.Height,
                ar.X + ar.Width - (int)this.scaledTo.Width,
                ar.Y + ar.Height - (int)this.scaledTo.Height );
            e.Graphics.DrawLine( p, 
                ar.X + (int)this.scaledTo.Width,
                ar.Y + ar.Height - (int)this.scaledTo.Height,
                ar.X + ar.Width - (int)this.scaledTo.Width,
                ar.Y + (int)this.scaledTo.Height );
        }

        base.OnPaint( e );
    }

    /// <summary>
    /// Gets a reference to a Pen object, that
    /// is, either updates the pen field with the
    /// provided color and width, or 
    /// returns a newly instantiated Pen (object).
    /// </summary>
    /// <param name="color">The color to be used in the Pen object;
    /// </param>
    /// <param name="width">The width of the Pen object;
    /// </param>
    /// <returns></returns>
    protected Pen
        GetPen( Color color, float width )
    {
        // One Pen is reused and changed on each call, so a returned pen is only valid until the
        // next GetPen call.
        if (this.pen == null)
            this.pen = new Pen( color, width );
        else
        {
            this.pen.Color = color;
            if (this.pen.Width != width)
                this.pen.Width = width;
        }
        return this.pen;
    }

    /// <summary>
    /// Gets a reference to a SolidBrush object, that
    /// is, either updates the brush field with the
    /// provided color, or 
    /// returns a newly instantiated SolidBrush (object).
    /// </summary>
    /// <param name="color">The color to be used in the Brush object;
    /// </param>
    /// <returns></returns>
    protected SolidBrush
        GetBrush( Color color )
    {
        // One SolidBrush is reused, so the title bar fill and the title text colours must be used
        // before the next GetBrush call.
        if (this.brush == null)
            this.brush = new SolidBrush( color );
        else
        {
            this.brush.Color = color;
        }
        return this.brush;
    }

    /// <summary>
    /// Override method to close control.
    /// </summary>
    /// <param name="e"></param>
    protected override void OnClick(EventArgs e)
    {
        if (this.includeCloseButton)
        {
            // The click position is read from the mouse position, since the click event does not
            // carry coordinates; a click in the close box only hides the control.
            Point p = this.PointToClient( Control.MousePosition );
            int x = this.titleBarHeight;
            int y = this.titleBarHeight;
            Rectangle ar = new Rectangle(
                this.ClientRectangle.Width - x, 
                -1, x, y );
            if (ar.Contains( p ))
                this.Hide();
        }
        base.OnClick( e );
    }

    #region Show methods


    /// <summary>
    /// Convenience method.
    /// </summary>
    public void
        MoveToCursor()
    {
        // Without a parent there are no coordinates to place the control in, so nothing happens.
        if (this.Parent == null)
            return;
        Point p = this.Parent.PointToClient( Control.MousePosition );
        this.ShowAt( p );
    }
    /// <summary>
    /// Convenience method.
    /// </summary>
    /// <param name="s"></param>
    public void
        ShowMessage( string s )
    {
        this.SetMessage( s );
        this.MoveToCursor();
    }


    /// <summary>
    /// Convenience method.
    /// </summary>
    /// <param name="p"></param>
    public void
        ShowAt( Point p )
    {
        this.ShowMessageAt( p, this.GetMessage() );
    }
    /// <summary>
    /// Convenience method.
    /// </summary>
    /// <param name="p"></param>
    /// <param name="s"></param>
    public void
        ShowMessageAt( Point p, string s )
    {
        this.SetMessage( s );
        // The message is still stored when there is no parent; only sizing and showing are
        // skipped.
        if (this.Parent == null)
            return;
        // The padding matches OnPaint: ceil(4 * scale) px on the left and right, ceil(2 * scale)
        // px on the top and bottom, e.g. 4 and 2 at scale 1.
        int x = (int)Math.Ceiling( 4F * this.scaledTo.Width );
        int y = (int)Math.Ceiling( 2F * this.scaledTo.Height );
        Size ps = this.Parent.ClientSize;

        // Text may use the full parent width minus padding, so a long message wraps to the parent
        // rather than going past it.
        int width = ps.Width - 2 * x;

        Graphics g = this.CreateGraphics();

        Size size = this.MeasureWrappedText( g,
            this.Font, s, width, true );

        // The Graphics from CreateGraphics is disposed as soon as measuring is done.
        if (g != null)
            g.Dispose();
        g = null;

        size.Width += 2 * x;
        // The title bar height is reserved when either the title bar or the close box is shown,
        // since the close box sits in that strip.
        size.Height = size.Height + 2 * y
            + ((this.includeTitleBar || this.includeCloseButton) 
                ? this.titleBarHeight : 0);

        // The size is set before placement because the offsets below use Width and Height, which
        // include the border.
        this.ClientSize = size;

        switch (this.placement)
        {
            case PopupPlacement.LeftOfPoint:
                p.X -= this.Width;
                break;
            case PopupPlacement.AbovePoint:
                p.Y -= this.Height;
                break;
            case PopupPlacement.AboveLeftOfPoint:
                p.X -= this.Width;
                p.Y -= this.Height;
                break;
            case PopupPlacement.AtPoint:
                break;
        }

        // test to see if it's falling off the parent control
        if (p.X + this.Width > ps.Width)
            p.X -= p.X + this.Width - ps.Width;
        if (p.Y + this.Height > ps.Height)
            p.Y -= p.Y + this.Height - ps.Height;

        // prevent offsets from being < 0
        if (p.X < 0)
            p.X = 0;
        if (p.Y < 0)
            p.Y = 0;

        this.Location = p;
        // The control stays hidden until a position is set; BringToFront puts it above its sibling
        // controls.
        this.Visible = true;
        this.BringToFront();
    }

    /// <summary>
    /// Draw within boundaries and with support for
    /// line continuation at the end of a line.
    /// </summary>
    /// <param name="g"></param>
    /// <param name="s"></param>
    /// <param name="font"></param>
    /// <param name="brush"></param>
    /// <param name="ar"></param>
    /// <param name="ha"></param>
    /// <param name="lineContinuation"></param>
    /// <returns></returns>
    protected bool
        DrawWrappedText( Graphics g, string s, Font font, Brush brush,
            Rectangle ar, HorizontalAlignment ha,
            bool lineContinuation )
    {
        int x, y;

        // Empty text or a box under 7 px wide or 3 px tall draws nothing and counts as fitting; x
        // and y are only assigned when these tests are reached.
        if (s == null || s.Length == 0
            || (x = ar.Width) < 7
            || (y = ar.Height) < 3)
            return true;

        SizeF size = g.MeasureString( s, font );
        float w = size.Width;
        bool res = true;
        // The whole string measured within the width, but it may still hold line breaks, so those
        // are drawn line by line below.
        if (w <= x)
        {   // fits on a single line; note nested if
            if (s.IndexOf( '\n' ) == -1)
            {
                float top = ar.Y;
                float left = ar.X;
                if (ha != HorizontalAlignment.Left)
                {
                    float diff = x - w;
                    if (ha == HorizontalAlignment.Center)
                        diff /= 2F;
                    left += diff;
                }

                g.DrawString( s, font, brush, left, top );
            }
            else    // multi-line within a single text line
            {
                string[] pieces = s.Replace( ResourceStrings.GetString( 410353116 ), String.Empty ).Split( '\n' );
                int len = pieces.Length;
                // A trailing newline leaves an empty last piece, which is not counted as a line.
                if (len > 1 && pieces[len - 1] == String.Empty)
                    len -= 1;

                float delY = size.Height;
                float dy = (float)delY / len;
                // Only as many whole lines as fit the height are drawn, at least one; a false
                // result tells the caller the text was clipped.
                if (delY > y)
                {   // need all full lines of text
                    len = (int)Math.Floor( y / dy );
                    if (len < 1)
                        len = 1;
                    res = false; // didn't fit vertically; i.e., vertical clipping occurred
                }
                float top = ar.Y;
                float left = ar.X;
                float delX = 0;
                for (int i = 0; i < len; i++)
                {
                    string si = pieces[i];
                    if (ha != HorizontalAlignment.Left)
                    {
                        size = g.MeasureString( si, font );
                        delX = x - size.Width;
                        if (ha == HorizontalAlignment.Center)
                            delX /= 2F;
                    }
                    g.DrawString( si, font, brush, left + delX, top );
                    top += dy;
                }
            }
            // Returns true when all the text was drawn, false when horizontal or vertical clipping
            // occurred.
            return res; // fits horizontally
        }
        // need to break up the strings into smaller segments

        // first remove any carriage returns
        string[] strs = s.Replace(
            ResourceStrings.GetString( 410353116 ), String.Empty ).Split( '\n' );

        int numStrs = strs.Length;
        // remove any trailing empty strings
        if (numStrs > 1 && strs[numStrs - 1] == String.Empty)
            numStrs -= 1;

        // now, based on the widths (size.Width) of each
        // of these strings, first determine the max
        // number of lines that could potentially be drawn, and
        // allocate memory appropriately for iterative sub-parsing.
        // The max number of lines should be based strictly
        // in proportion to the height of each line relative
        // to the entire height of the array of lines.
        float fullSubStringHeight = size.Height;
        // Line height is the height of the whole text divided by its line count, e.g. 48 px for 3
        // lines gives 16 px, so a 40 px box holds floor(40/16) = 2 lines.
        float deltaY = (float)fullSubStringHeight / numStrs;
        int numLines = (int)Math.Floor( y / deltaY );
        // At least one line is always drawn, even when the box is shorter than one line.
        if (numLines < 1)
            numLines = 1;

        string[] substrs = new string[numLines];            
        
        // these are the bounding horizontal measurements of the line segments,
        // to be used later for alignment, if necessary
        float[] floats = new float[numLines];

        int count = 0;
        // From here numLines is the index of the last line slot, not a count.
        numLines -= 1;
        for (int i = 0; i < numStrs; i++)
        {
            string subString = strs[i];
            size = g.MeasureString( subString, font );
            float subWidth = size.Width;
            if (subWidth <= x)
            {   // one line
                substrs[count] = subString;
                floats[count] = subWidth;
                if (++count <= numLines || i >= numStrs - 1)
                    continue;
                // vertical clipping has occurred
                res = false;
                break;
            }
            // else horizontal spillover occurred; need to sub-parse
            res = false;   // didn't fit horizontally; i.e., horizontal clipping occurred
            int length = subString.Length;

            // get horizontal fraction of string
            int subLength = (int)((float)(length * x) / subWidth);
            if (subLength < 1)
            {   // first letter doesn't even fit in a row; give up; just add a single character to have anything visible
                // Not even one character fits the width, so a single character takes the line;
                // with continuation the rest is wrapped on the following lines.
                substrs[count] = subString.Substring( 0, 1 );
                floats[count] = x;
                if (lineContinuation && length > 1)
                {
                    res = true;
                    strs[i] = subString.Substring( 1, length - 1 );
                    i--;
                }
            }
            else    // sub-parse with best effort; proportional fonts are a pain here!
            {
                int start = 0;
                bool alignRg = !lineContinuation && ha == HorizontalAlignment.Right;
                if (alignRg)
                    start = length - subLength;
                StringBuilder sb = new StringBuilder( subString.Substring( start, subLength ) );
                size = g.MeasureString( sb.ToString(), font );
                float new_width = size.Width;

                // get close enough
                if (new_width > x)
                {
                    // Shrink until the slice fits: each pass drops one character (from the front
                    // when right-aligned, else from the end) and re-measures; stops at zero length
                    // or once the width is within x.
                    while (true)
                    {
                        subLength--;
                        if (subLength <= 0)
                            break;
                        sb.Remove(alignRg ? 0 : subLength, 1);
                        size = g.MeasureString( sb.ToString(), font );
                        new_width = size.Width;
                        if (new_width <= x)
                            break;
                    }
                }
                else
                {
                    // Grow until the slice overflows: each pass adds the next character (at the
                    // front when right-aligned) and keeps the last width that still fit in
                    // new_width.
                    while (true)
                    {
                        new_width = size.Width;
                        subLength++;
                        if (subLength >= length)
                            break;
                        if (alignRg)
                            sb.Insert(0, subString.Substring( length - subLength, 1 ));
                        else
                            sb.Append( subString[subLength - 1] );
                        size = g.MeasureString( sb.ToString(), font );
                        if (size.Width > x)
                            break;
                    }
                    // The loop ends one character past the fit, so that last character is dropped
                    // again unless the whole string was reached.
                    if (subLength != length)
                        sb.Remove(alignRg ? 0 : subLength - 1, 1);
                }
                int checkPos = sb.Length;
                // Continuation only goes on while unused line slots remain; on the last slot the
                // line is cut off instead of wrapping.
                if (lineContinuation && count < numLines) // need to keep going?
                {
                    res = true;
                    if (checkPos < length)
                    {   // need to break up long string into as many lines as required
                        // When the cut falls just before whitespace, that whitespace is skipped so
                        // the next line does not start with it.
                        if (char.IsWhiteSpace(subString[checkPos]))
                            ++checkPos;
                        else
                        {
                            // Otherwise it backs up to the last space or tab before the cut so
                            // words stay whole; a match at index 0 is ignored, since it would
                            // leave an empty line.
                            int p = subString.LastIndexOfAny( new char[] {' ', '\t' }, checkPos - 1, checkPos );
                            if (p > 0)
                            {
                                sb.Remove( p, checkPos - p );
                                checkPos = p + 1;
                            }
                        }
                    }
                    // The rest of the string goes back into strs[i] and i is decremented, so the
                    // same slot is wrapped again on the next pass.
                    if (checkPos < length)
                    {
                        // reset strings for the next pass
                        strs[i] = subString.Substring( checkPos, length - checkPos );
                        // The width is measured again because the word-break trim may have
                        // shortened the line, and alignment uses this stored width.
                        size = g.MeasureString( sb.ToString(), font );
                        new_width = size.Width;
                        i--;
                    }
                }
                substrs[count] = sb.ToString();
                floats[count] = new_width;
            }
            // count is bounded by numLines (already lowered by one to be the last index), so
            // substrs and floats never overflow; more text left past that point means vertical
            // clipping.
            if (++count <= numLines || i >= numStrs - 1)
                continue;
            res = false; // vertical clipping also occurred
            break;
        }

        float top1 = ar.Y;
        float left1 = ar.X;
        float delX1 = 0;

        for (int i = 0; i < count; i++)
        {
            string si = substrs[i];
            if (ha != HorizontalAlignment.Left)
            {
                delX1 = x - floats[i];
                if (ha == HorizontalAlignment.Center)
                    delX1 /= 2F;
            }
            g.DrawString( si, font, brush, left1 + delX1, top1 );
            top1 += deltaY;
        }
        return res;
    }

    /// <summary>
    /// Returns the expected size of the string. Useful for
    /// scaling the tooltip control such that it fits the
    /// exactly provided string.
    /// </summary>
    /// <param name="g"></param>
    /// <param name="font"></param>
    /// <param name="s"></param>
    /// <param name="nPxWide"></param>
    /// <param name="lineContinuation"></param>
    /// <returns></returns>
    protected Size
        MeasureWrappedText( Graphics g, Font font, string s, int nPxWide, bool lineContinuation )
    {
        // Width starts at the full available width and is narrowed only when the text fits on a
        // single line; height adds up the lines.
        Size foo = new Size( nPxWide, 0 );

        SizeF size = g.MeasureString( s, font );
        float w = size.Width;
        if (w <= nPxWide)
        {
            foo.Width = (int)Math.Ceiling( size.Width );
            foo.Height += (int)Math.Ceiling( size.Height );
        }
        else
        {
            // need to break up the strings into smaller segments

            // first remove any carriage returns
            string[] strs = s.Replace(
                ResourceStrings.GetString( 410353116 ), String.Empty ).Split( '\n' );

            int numStrs = strs.Length;
            // remove any trailing empty strings
            if (numStrs > 1 && strs[numStrs - 1] == String.Empty)
                numStrs -= 1;

            for (int i = 0; i < numStrs; i++)
            {
                string subString = strs[i];
                size = g.MeasureString( subString, font );
                float subWidth = size.Width;
                if (subWidth <= nPxWide)
                {   // one line
                    foo.Height += (int)Math.Ceiling( size.Height );
                    continue;
                }
                // else horizontal spillover occurred; need to sub-parse
                int length = subString.Length;

                // get horizontal fraction of string
                int subLength = (int)((float)(length * nPxWide) / subWidth);
                if (subLength < 1)
                {   // first letter doesn't even fit in a row; give up; just add a single character to have anything visible

                    foo.Height += (int)Math.Ceiling( size.Height );
                    if (lineContinuation && length > 1)
                    {
                        strs[i] = subString.Substring( 1, length - 1 );
                        i--;
                    }
                }
                else    // sub-parse with best effort; proportional fonts are a pain here!
                {
                    int start = 0;
                    StringBuilder sb = new StringBuilder( subString.Substring( start, subLength ) );
                    size = g.MeasureString( sb.ToString(), font );
                    float new_width = size.Width;

                    // get close enough
                    if (new_width > nPxWide)
                    {
                        while (true)
                        {
                            subLength--;
                            if (subLength <= 0)
                                break;
                            sb.Remove(subLength, 1);
                            size = g.MeasureString( sb.ToString(), font );
                            new_width = size.Width;
                            if (new_width <= nPxWide)
                                break;
                        }
                    }
                    else
                    {
                        while (true)
                        {
                            new_width = size.Width;
                            subLength++;
                            if (subLength >= length)
                                break;
                            sb.Append( subString[subLength - 1] );
                            size = g.MeasureString( sb.ToString(), font );
                            if ((float)size.Width > nPxWide)
                                break;
                        }

                        if (subLength != length)
                            sb.Remove(subLength - 1, 1);
                    }
                    int checkPos = sb.Length;
                    // Unlike drawing, measuring has no line limit: every wrapped line is counted
                    // so the control can be sized to hold all of it.
                    if (lineContinuation) // need to keep going?
                    {
                        if (checkPos < length)
                        {   // need to break up long string into as many lines as required
                            if (char.IsWhiteSpace(subString[checkPos]))
                                ++checkPos;
                            else
                            {
                                int p = subString.LastIndexOfAny( new char[] {' ', '\t' }, checkPos - 1, checkPos );
                                if (p > 0)
                                {
                                    sb.Remove( p, checkPos - p );
                                    checkPos = p + 1;
                                }
                            }
                        }
                        if (checkPos < length)
                        {
                            // reset strings for the next pass
                            strs[i] = subString.Substring( checkPos, length - checkPos );
                            size = g.MeasureString( sb.ToString(), font );
                            new_width = size.Width;
                            i--;
                        }
                    }
                    // Each wrapped line adds the height of its own measured segment.
                    foo.Height += (int)Math.Ceiling( size.Height );
                }
            }
        }
        return foo;
    }

    #endregion  // Show methods

    /// <summary>
    /// Used for internal tooltip scaling.
    /// </summary>
    /// <param name="applied"></param>
    /// <param name="specified"></param>
    protected override void
        ScaleControl( SizeF applied, BoundsSpecified specified )
    {
        base.ScaleControl( applied, specified );

        // The title height is rounded up so it never falls below the scaled size.
        this.titleBarHeight = (int)Math.Ceiling( this.titleBarHeight * applied.Height );

        ContainerControl foo = this.TopLevelControl as System.Windows.Forms.ContainerControl;
        if (foo != null)
        {
            SizeF parentScaleDim = foo.AutoScaleDimensions;

            // The scale is also multiplied by the top-level form's AutoScaleDimensions over 96,
            // e.g. 192/96 = 2 on a 192 dpi form, so padding and close box lines follow that dpi.
            applied = new SizeF((parentScaleDim.Width / 96.0F) * applied.Width,
                (foo.AutoScaleDimensions.Height / 96.0F) * applied.Height);
        }
        this.scaledTo = applied;
    }

    #endregion  // methods

}   // end class BalloonControl
