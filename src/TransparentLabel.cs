/*
 * Draws the control's text in the ForeColor within the full control rectangle, using an alignment
 * set through TextAlign. When the text is hidden, it paints into a private bitmap filled with the
 * parent's background instead of drawing on the paint surface.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

internal sealed class TransparentLabel : ThemedControl
{
    /// <summary>
    /// This one StringFormat is changed by the TextAlign setter and used by every text draw.
    /// </summary>
    private StringFormat _mFormat;
    /// <summary>
    /// The bitmap is created once, at the client size of the first hidden paint, and is not resized
    /// afterwards.
    /// </summary>
    private Bitmap _mBufferGraph;

    private ContentAlignment _mTextAlign = ContentAlignment.TopLeft;

    public TransparentLabel()
    {
        _mFormat = new StringFormat();
    }

    public ContentAlignment TextAlign()
    {
        return _mTextAlign;
    }

    public void TextAlign(ContentAlignment value)
    {
        _mTextAlign = value;
        // Only the three top alignments update the format. Other values are stored but keep the
        // previous format.
        switch (_mTextAlign)
        {
            case ContentAlignment.TopCenter:
                _mFormat.Alignment = StringAlignment.Center;
                // All top alignments keep the text at the top of the control.
                _mFormat.LineAlignment = StringAlignment.Near;
                break;
            case ContentAlignment.TopLeft:
                _mFormat.Alignment = StringAlignment.Near;
                _mFormat.LineAlignment = StringAlignment.Near;
                break;
            case ContentAlignment.TopRight:
                _mFormat.Alignment = StringAlignment.Far;
                _mFormat.LineAlignment = StringAlignment.Near;
                break;
            default:
                break;
        }
    }

    protected override void OnPaint(PaintEventArgs e)
    {
        try
        {
            if (!_textVisible)
            {
                if (_mBufferGraph == null)
                    _mBufferGraph = new Bitmap(ClientSize.Width, ClientSize.Height);
                using (Graphics preGraph = Graphics.FromImage(_mBufferGraph))
                {
                    using (SolidBrush preFill = new SolidBrush(Parent.BackColor))
                    {
                        // The clear colour is fully covered by the parent's colour fill. A null
                        // Parent throws, and the exception is rethrown to the caller.
                        preGraph.Clear(this.BackColor);
                        preGraph.FillRectangle(preFill, ClientRectangle);
                    }
                }
            }
            else
            {
                using (SolidBrush preFont = new SolidBrush(this.ForeColor))
                    e.Graphics.DrawString(this.Text, this.Font, preFont,
                                          new System.Drawing.Rectangle(0, 0, Width, Height), _mFormat);
            }
        }
        catch (Exception error)
        {
            throw error;
        }
    }
}
