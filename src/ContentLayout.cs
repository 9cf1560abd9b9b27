/*
 * Positions a list of items inside a rectangle and paints them. Subclasses implement ArrangeItems:
 * they walk Items, store each item's computed rectangle back on the item, and call PaintItem for
 * the items they decide to show. PaintItem draws the item's image first, then an optional
 * one-pixel border, then the text on top, so the image never covers the text. Image and text
 * positions inside an item both go through ComputeAlignedOffset, which turns one of nine
 * alignments into an x/y offset from the item's top-left corner. The owner, alignment and item
 * collection are plain get/set state that subclasses read during layout.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Imaging;

internal abstract class ContentLayout
{
    /// <summary>
    /// Set only by the constructor or SetOwner and returned by GetOwner; no layout or paint step in
    /// this class reads it.
    /// </summary>
    private Control m_OwnerWindow;
    /// <summary>
    /// Subclasses compare every visible item to this with Equals to decide which item gets a
    /// border; while it is null no item is highlighted.
    /// </summary>
    protected LayoutItem SelectedItem;
    protected Orientation2 Orientation;
    /// <summary>
    /// Placement of the whole group of items inside the layout bounds, read by subclasses when
    /// shifting a row or column; it holds the enum's zero value until SetAlignment is called.
    /// </summary>
    protected Alignment2 Alignment;

    /// <summary>
    /// Positions every visible item within bounds, paints those that fall inside, and returns the
    /// space used; offset is a scroll amount subtracted from the starting position.
    /// </summary>
    public abstract Rectangle ArrangeItems(Graphics g, Rectangle bounds, int offset);

    protected LayoutItemCollection Items = new LayoutItemCollection();

    public ContentLayout()
    {
    }

    #region Constructor(s)

    public ContentLayout(Control owner)
        : base()
    {
        m_OwnerWindow = owner;
    }
    #endregion


    public Alignment2 GetAlignment()
    {
        return Alignment;
    }

    public void SetAlignment(Alignment2 value)
    {
        Alignment = value;
    }

    public Control GetOwner()
    {
        return m_OwnerWindow;
    }

    public void SetOwner(Control value)
    {
        m_OwnerWindow = value;
    }

    public LayoutItemCollection GetItems()
    {
        return Items;
    }

    public void SetItems(LayoutItemCollection value)
    {
        this.Items = value;
    }

    #region HELPER FUNCTIONS

    /// <summary>
    /// A hovered item with an AlternateImage shows that image instead of Image, and an item with
    /// neither image draws only its text. The border is skipped while the item is hovered, even
    /// when highlight is true.
    /// </summary>
    protected void PaintItem(Graphics cellYippie_Graphics, Rectangle imageAndTextBounds, LayoutItem cell, bool highlight)
    {
        //FIRST - BACKGROUND IMAGE IF ANY
        if (cell.AlternateImage() != null && cell.IsHovered())
            DrawImage(cellYippie_Graphics, cell, cell.AlternateImage(), imageAndTextBounds);
        else if (cell.Image() != null)
            DrawImage(cellYippie_Graphics, cell, cell.Image(), imageAndTextBounds);

        //Draw the Border
        if (!cell.IsHovered()) {
            if (highlight) {
                Rectangle rectangle = imageAndTextBounds;
                // GDI+ DrawRectangle covers width+1 by height+1 pixels, so shrinking by one keeps
                // the border inside the item: a 40x20 item gets its border on pixels 0..39 and
                // 0..19.
                rectangle.Width--;
                rectangle.Height--;
                using (Pen pen = new Pen(cell.BorderColor()))
                cellYippie_Graphics.DrawRectangle(pen, rectangle);
            }
        }

        //SECOND - TEXT TO THE TOP
        DrawText(cellYippie_Graphics, cell, imageAndTextBounds);
    }

    /// <summary>
    /// Picks the image the same way PaintItem does, so hovering can change the measured size. The
    /// size is unscaled, and Size.Empty with no image, which gives a zero-size cell in the layouts.
    /// </summary>
    protected Size GetItemSize(LayoutItem cell)
    {
        Size ret = Size.Empty;
        if (cell.AlternateImage() != null && cell.IsHovered()) {
            ret = cell.AlternateImage().Size;
        } else if (cell.Image() != null) {
            ret = cell.Image().Size;
        }

        return ret;
    }

    protected void DrawImage(Graphics g, Image image, Rectangle rectangle, bool p_bIsTransParent)
    {
        // The top-left pixel's color becomes a color key, so every pixel of exactly that color is
        // skipped when drawing. This gives transparency without an alpha channel.
        if (p_bIsTransParent) {
            ImageAttributes imgAttrs = new ImageAttributes();
            Color color = GetCornerColor(image);
            //put the transparent image where we need
            imgAttrs.SetColorKey(color, color);

            g.DrawImage(image, rectangle, 0, 0, image.Width, image.Height, GraphicsUnit.Pixel, imgAttrs);
        } else {
            // The source is the whole image, so it is stretched or shrunk to fill the destination
            // rectangle.
            Rectangle qq = new Rectangle(0, 0, image.Width, image.Height);
            g.DrawImage(image, rectangle, qq, GraphicsUnit.Pixel);
        }
    }

    /// <summary>
    /// GetImageBounds returns a rectangle relative to the item, which is moved by the item's origin
    /// before drawing.
    /// </summary>
    private Rectangle DrawImage(Graphics gYippie, LayoutItem cell, Image image, Rectangle imageBoundingBox)
    {
        Rectangle bounds = GetImageBounds(cell, image);
        bounds.X += imageBoundingBox.X;
        bounds.Y += imageBoundingBox.Y;

        DrawImage(gYippie, image, bounds, cell.IsTransparent());
        return bounds;
    }

    private Rectangle GetImageBounds(LayoutItem cell, Image image)
    {
        Rectangle bounds;
        // With a placement other than None, the image fills the item's Dimensions unscaled. With
        // None, it keeps its own size times the global scale factor and is aligned by
        // ImageAlignment; for example, a 32x32 image at scale 1.5 becomes 48x48.
        if (cell.ImagePlacement() != ImageLayout.None) {
            bounds = new Rectangle(0, 0, cell.Dimensions().Width, cell.Dimensions().Height);
        } else {
            Size QQ = image.Size;
            QQ.Height = (int)(QQ.Height * ScrollingImageView.ScaleFactor.Height);
            QQ.Width = (int)(QQ.Width * ScrollingImageView.ScaleFactor.Width);
            int x, y;
            // Only the width and height of cell.Bounds() affect the result, so x and y are offsets
            // from the item's corner, not screen positions.
            ComputeOffset(cell.ImageAlignment(), cell.Bounds(), QQ, out x, out y);
            bounds = new Rectangle(x, y, QQ.Width, QQ.Height);
        }
        return bounds;
    }

    protected void ComputeOffset(Alignment2 p_Alignment, Rectangle boundingRect, Size p_Content, out int p_x, out int p_y)
    {
        ComputeAlignedOffset(p_Alignment, boundingRect, new SizeF(p_Content.Width, p_Content.Height), out p_x, out p_y);
    }

    /// <summary>
    /// Returns the color of the top leftmost pixel
    /// in the specified image
    /// </summary>
    /// <param name="image"></param>
    /// <returns></returns>
    protected Color GetCornerColor (Image image)
    {

        // Copying into a new Bitmap lets any Image be read with GetPixel. The copy is disposed
        // after the single pixel is read, and this happens on every transparent draw.
        using (Bitmap bitmap = new Bitmap(image))
        {
            return bitmap.GetPixel(0,0);
        }
    }

    /// <summary>
    /// Returns the color of the top leftmost pixel
    /// in the specified image
    /// </summary>
    /// <param name="image"></param>
    /// <returns></returns>
    protected Color GetBitmapCornerColor (Bitmap image)
    {
        return image.GetPixel(0,0);
    }

    protected void DrawText(Graphics g, LayoutItem cell, Rectangle textBoundingBox)
    {
        if (cell.Text() == null || cell.Text().Length == 0)
            return;

        SolidBrush textBrush = new SolidBrush(cell.ForeColor());
        // A literal backslash followed by n is first turned into a newline, then the text is split
        // on single backslash characters; each piece is drawn as its own line.
        String[] lines = cell.Text().Replace("\\n","\n").Split('\\'); //Get an array of all lines to print
        SizeF sizeStr = new SizeF(0, 0);
        float biggestLine = 0, lineHeight = 0;

        //Find the biggest line of this string
        for (int i=0; i<lines.Length; i++) {
            sizeStr = g.MeasureString(lines[i], cell.Font());
            if (biggestLine < sizeStr.Width)
                biggestLine = sizeStr.Width;
            if (lineHeight < sizeStr.Height)
                lineHeight = sizeStr.Height;
        }
        SizeF sizeText = new SizeF(biggestLine, lineHeight * lines.Length);

        //Here we calculate where the text starts
        int textX, textY;
        ComputeItemOffset(cell, textBoundingBox, sizeText, out textX, out textY);

        //Update rectangle...
        Rectangle rectText = new Rectangle(textBoundingBox.X + textX, textBoundingBox.Y + textY, (int)sizeText.Width + 1, (int)sizeText.Height + 1);
        // Narrowing the rectangle to one line lets each DrawString draw a single line, after which
        // the rectangle steps down by lineHeight.
        rectText.Height = (int)lineHeight; //..and since we know how high the text should be, it is stored here

        //Draw text now
        g.Clip = new Region(textBoundingBox);
        for (int i=0; i<lines.Length; i++) {
            g.DrawString(lines[i], cell.Font(), textBrush, rectText);
            rectText.Y += (int)lineHeight;
        }

        g.ResetClip();
        textBrush.Dispose(); textBrush = null;
    }

    protected void ComputeItemOffset(LayoutItem p_cell, Rectangle boundingRect, SizeF p_Content, out int p_x, out int p_y)
    {
        ComputeAlignedOffset(p_cell.TextAlignment(), boundingRect, p_Content, out p_x, out p_y);
    }

    /// <summary>
    /// The int cast applies to the difference before halving, and integer division then truncates:
    /// width 100 with content 40.5 gives (int)59.5 = 59, and 59/2 = 29. Left and top use a 1-pixel
    /// inset, while right and bottom use 2. Content larger than the box yields negative offsets.
    /// Unlisted values are centered like MiddleCenter.
    /// </summary>
    protected void ComputeAlignedOffset(Alignment2 p_Alignment, Rectangle boundingRect, SizeF p_Content, out int p_x, out int p_y)
    {
        int iPadding = 2;

        Alignment2 alignment = p_Alignment;
        switch (alignment) {
            case Alignment2.TopLeft:
                p_y = 1; p_x = 1;
                break;
            case Alignment2.TopCenter:
                p_y = 1; p_x = (int)(boundingRect.Width - p_Content.Width) / 2;
                break;
            case Alignment2.TopRight:
                p_y = 1; p_x = (int)(boundingRect.Width - p_Content.Width) - iPadding;
                break;
            case Alignment2.MiddleLeft:
                p_y = (int)(boundingRect.Height - p_Content.Height) / 2; p_x = 1;
                break;
            case Alignment2.MiddleCenter:
                p_x = (int)(boundingRect.Width - p_Content.Width) / 2;
                p_y = (int)(boundingRect.Height - p_Content.Height) / 2;
                break;
            case Alignment2.MiddleRight:
                p_y = (int)(boundingRect.Height - p_Content.Height) / 2;
                p_x = (int)(boundingRect.Width - p_Content.Width) - iPadding;
                break;
            case Alignment2.BottomLeft:
                p_y = (int)(boundingRect.Height - p_Content.Height) - 2; p_x = 1;
                break;
            case Alignment2.BottomCenter:
                p_y = (int)(boundingRect.Height - p_Content.Height) - 2; p_x = (int)(boundingRect.Width - p_Content.Width) / 2;
                break;
            case Alignment2.BottomRight:
                p_y = (int)(boundingRect.Height - p_Content.Height) - 2; p_x = (int)(boundingRect.Width - p_Content.Width) - iPadding;
                break;
            default:
                p_x = (int)(boundingRect.Width - p_Content.Width) / 2;
                p_y = (int)(boundingRect.Height - p_Content.Height) / 2;
                break;
        }
    }
    #endregion
}
