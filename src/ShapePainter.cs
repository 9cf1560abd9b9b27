/*
 * Draws small shapes with one cached brush and one cached pen, which are recoloured on each
 * request instead of being recreated. SetScale turns a DPI into a scale factor relative to 96, and
 * the pen width comes from the horizontal factor. That width is fixed when the pen is first
 * created, so SetScale must run before the first GetPen or be followed by ReleaseResources.
 * DrawArrow fills a triangle or a plus/minus mark around a point, and DrawBorder draws the
 * rectangle or edges picked by flag bits.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Windows.Forms;

/// <summary>
/// 绘图函数的类库。
/// </summary>
internal sealed class ShapePainter
{
    /// <summary>
    /// The returned brush and pen are shared. Callers must not dispose them or rely on their colour
    /// after another request.
    /// </summary>
    private SolidBrush _brush;
    private Pen _pen = null;
    private SizeF _resolution;

    internal ShapePainter()
    {
        _resolution = new SizeF(1, 1);
    }

    internal void ReleaseResources()
    {
        if (_brush != null) _brush.Dispose();
        _brush = null;

        if (_pen != null) _pen.Dispose();
        _pen = null;
    }

    internal void SetScale(SizeF sizef)
    {
        // A zero DPI counts as 96, giving a factor of 1. For example, 144 DPI gives 1.5.
        if (sizef.Width == 0)
            sizef.Width = 96;
        if (sizef.Height == 0)
            sizef.Height = 96;
        _resolution = new SizeF(sizef.Width / 96, sizef.Height / 96);
    }

    internal Brush GetBrush(Color color)
    {
        if (_brush == null)
            _brush = new SolidBrush(color);
        else if (_brush.Color != color)
            _brush.Color = color;
        return _brush;
    }

    /// <summary>
    /// 提供一个Pen给GDI使用，Pen已经选择了系统分辨率
    /// </summary>
    internal Pen GetPen(Color color)
    {
        // The width is applied only when the pen is created; later scale changes do not resize it.
        if (_pen == null)
            _pen = new Pen(color, _resolution.Width);
        else if (_pen.Color != color)
            _pen.Color = color;
        return _pen;
    }

    /// <summary>
    /// 画一个箭头(Triangle)
    /// </summary>
    /// <param name="graph">绘图上下纹</param>
    /// <param name="x">箭头的X轴</param>
    /// <param name="y">箭头的Y轴</param>
    /// <param name="bLen">箭头长度</param>
    /// <param name="color">箭头的颜色</param>
    /// <param name="direct">箭头的方向</param>
    /// <param name="style">箭头的类型</param>
    internal void DrawArrow(Graphics graph, int x, int y, int bLen, Color color, ArrowDirection direct, ArrowStyle style)
    {
        Point[] pointArr = new Point[3];

        // The style nudges x by one pixel: Left and unknown styles move it right, Right moves it
        // left, and NONE or RECT_BORDER_TYPE leave it.
        switch (style)
        {
            case ArrowStyle.Left:
                x++;
                break;
            case ArrowStyle.Right:
                x--;
                break;
            case ArrowStyle.NONE:
            case ArrowStyle.RECT_BORDER_TYPE:
                break;
            default:
                x++;
                break;
        }
        switch (direct)
        {
            case ArrowDirection.RIGHT:
                // This shifts back by half the length so the triangle is centred. With x=20, y=10
                // and bLen=8, the points are (16,18), (24,10) and (16,2).
                x = x - (bLen / 2);

                // point[0]:左下点、point[1]:右顶点、point[2]:左上点
                pointArr[0] = new Point(x, y + bLen);
                pointArr[1] = new Point(x + bLen, y);
                pointArr[2] = new Point(x, y - bLen);

                graph.FillPolygon(this.GetBrush(color), pointArr);
                break;
            case ArrowDirection.UP:
                y = y + (bLen / 2);

                // point[0]:右顶点、point[1]:顶部点、point[2]:左顶点
                pointArr[0] = new Point(x + bLen + 1, y);
                pointArr[1] = new Point(x, y - bLen - 1);
                pointArr[2] = new Point(x - bLen, y);

                graph.FillPolygon(this.GetBrush(color), pointArr);
                break;
            case ArrowDirection.LEFT:
                x = x + (bLen / 2);

                // point[0]:上部点、point[1]:左顶点、point[2]下部点
                pointArr[0] = new Point(x, y - bLen);
                pointArr[1] = new Point(x - bLen, y);
                pointArr[2] = new Point(x, y + bLen);

                graph.FillPolygon(this.GetBrush(color), pointArr);
                break;
            case ArrowDirection.DOWN:
                y = y - (bLen / 2);

                // point[0]:左顶点、point[1]:底部点、point[2]:右顶点
                pointArr[0] = new Point(x - bLen + 1, y);
                pointArr[1] = new Point(x, y + bLen);
                pointArr[2] = new Point(x + bLen, y);

                graph.FillPolygon(this.GetBrush(color), pointArr);
                break;
            case ArrowDirection.ADDITION:
            case ArrowDirection.SUBTRACTION:
                // The bar thickness is a quarter of the length, and bLen is bumped so that bLen
                // minus the thickness is even, which centres the bars. With bLen=9, xLen is 2 and
                // 7%2 is 1, so bLen becomes 10. The horizontal bar then spans x-5 to x+5 at y-1
                // with height 2.
                int xLen = bLen / 4;
                bLen = bLen + (bLen - xLen)%2;
                int hrzX = x - (bLen / 2);
                int verY = y - (bLen/2);
                Brush crnBrush = this.GetBrush(color);
                graph.FillRectangle(crnBrush, hrzX, y - (xLen/2), bLen, xLen);
                // Only ADDITION adds the vertical bar; SUBTRACTION leaves a single horizontal bar.
                if (direct == ArrowDirection.ADDITION)
                    graph.FillRectangle(crnBrush, x - (xLen/2), verY, xLen, bLen);
                break;
            default:
                break;
        }
    }

    internal void DrawBorder(Graphics graph, Color color, Size size, ArrowStyle borderStyle)
    {
        // Half the scaled pen width, truncated, keeps wide lines inside the area. It is 0 at 96
        // DPI and 1 at 192 DPI.
        int iOffsetX = (int)(_resolution.Width / 2);
        int iOffsetY = (int)(_resolution.Height / 2);

        if (borderStyle == ArrowStyle.NONE) return;
        // The RECT_BORDER_TYPE bit draws a full rectangle and ignores the other bits. Otherwise
        // each side flag draws its own edge, and the right and bottom edges sit at size minus one
        // with no offset.
        if ((borderStyle & ArrowStyle.RECT_BORDER_TYPE) != 0)
        {
            graph.DrawRectangle(this.GetPen(color), iOffsetX, iOffsetY, size.Width - 1 - 2 * iOffsetX, size.Height - 1 - 2 * iOffsetY);
            return;
        }
        if ((borderStyle & ArrowStyle.Left) != 0)
            graph.DrawLine(this.GetPen(color), iOffsetX, 0, iOffsetX, size.Height);
        if ((borderStyle & ArrowStyle.Right) != 0)
            graph.DrawLine(this.GetPen(color), size.Width - 1, 0, size.Width - 1, size.Height);
        if ((borderStyle & ArrowStyle.Top) != 0)
            graph.DrawLine(this.GetPen(color), 0, iOffsetY, size.Width, iOffsetY);
        if ((borderStyle & ArrowStyle.Bottom) != 0)
            graph.DrawLine(this.GetPen(color), 0, size.Height - 1, size.Width, size.Height - 1);
    }
}
