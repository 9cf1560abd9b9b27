using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;

/// <summary>
/// Push button drawn with a normal or pressed gradient, an optional image per state, a caption and
/// a border. (-1,-1) for ImageOffset, ImageSize or TextOffset means "centred" or "natural size".
/// </summary>
internal class ImageButton : Control, ISupportInitialize
{
	private Color borderColor = Color.Black;
	private ButtonBorder border = ButtonBorder.Single;
	private bool showFocus = true;
	private Color transparentColor = Color.Transparent;
	private GradientSpec normalGradient = new GradientSpec();
	private GradientSpec pressedGradient = new GradientSpec();
	private Point imageOffset = new Point(-1, -1);
	private Size imageSize = new Size(-1, -1);
	private Color parentBackColor = SystemColors.Control;
	private Color pressedBorderColor = Color.Black;
	private Point textOffset = new Point(-1, -1);
	private Size textMargin = new Size(0, 0);
	private bool roundCorners;
	private Image normalImage;
	private Image pressedImage;
	private HorizontalAlignment textAlignment = HorizontalAlignment.Center;
	private bool pressed;
	private bool initializing;

	public ImageButton()
	{
		SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.SupportsTransparentBackColor, true);
	}

	public enum ButtonBorder
	{
		None,
		Single
	}

	public Color BorderColor { get { return borderColor; } set { borderColor = value; Invalidate(); } }
	public ButtonBorder Border { get { return border; } set { border = value; Invalidate(); } }
	public bool ShowFocus { get { return showFocus; } set { showFocus = value; Invalidate(); } }
	/// <summary>Colour key of the images; Transparent means none.</summary>
	public Color TransparentColor { get { return transparentColor; } set { transparentColor = value; Invalidate(); } }
	public GradientSpec NormalGradient { get { return normalGradient; } set { normalGradient = value; Invalidate(); } }
	public GradientSpec PressedGradient { get { return pressedGradient; } set { pressedGradient = value; Invalidate(); } }
	public Point ImageOffset { get { return imageOffset; } set { imageOffset = value; Invalidate(); } }
	public Size ImageSize { get { return imageSize; } set { imageSize = value; Invalidate(); } }
	/// <summary>Colour drawn in the cut-off corners when RoundCorners is set.</summary>
	public Color ParentBackColor { get { return parentBackColor; } set { parentBackColor = value; Invalidate(); } }
	public Color PressedBorderColor { get { return pressedBorderColor; } set { pressedBorderColor = value; Invalidate(); } }
	public Point TextOffset { get { return textOffset; } set { textOffset = value; Invalidate(); } }
	/// <summary>Added to each side of the caption area; negative values shrink it.</summary>
	public Size TextMargin { get { return textMargin; } set { textMargin = value; Invalidate(); } }
	public bool RoundCorners { get { return roundCorners; } set { roundCorners = value; Invalidate(); } }
	public Image NormalImage { get { return normalImage; } set { normalImage = value; Invalidate(); } }
	public Image PressedImage { get { return pressedImage; } set { pressedImage = value; Invalidate(); } }
	public HorizontalAlignment TextAlignment { get { return textAlignment; } set { textAlignment = value; Invalidate(); } }
	public new bool DoubleBuffered { get { return base.DoubleBuffered; } set { base.DoubleBuffered = value; } }

	public void BeginInit()
	{
		initializing = true;
	}

	public void EndInit()
	{
		initializing = false;
		Invalidate();
	}

	protected override void OnMouseDown(MouseEventArgs e)
	{
		if (e.Button == MouseButtons.Left)
		{
			pressed = true;
			Invalidate();
		}
		base.OnMouseDown(e);
	}

	protected override void OnMouseUp(MouseEventArgs e)
	{
		if (pressed)
		{
			pressed = false;
			Invalidate();
		}
		base.OnMouseUp(e);
	}

	protected override void OnTextChanged(EventArgs e)
	{
		Invalidate();
		base.OnTextChanged(e);
	}

	protected override void OnPaint(PaintEventArgs e)
	{
		if (initializing)
			return;
		Graphics g = e.Graphics;
		Rectangle rect = ClientRectangle;
		if (rect.Width <= 0 || rect.Height <= 0)
			return;

		GradientRenderer2.TryGradientFill(g, rect, pressed ? pressedGradient : normalGradient);

		Image image = (pressed && pressedImage != null) ? pressedImage : normalImage;
		if (image != null)
		{
			Size size = new Size(imageSize.Width == -1 ? image.Width : imageSize.Width, imageSize.Height == -1 ? image.Height : imageSize.Height);
			int x = imageOffset.X == -1 ? (rect.Width - size.Width) / 2 : imageOffset.X;
			int y = imageOffset.Y == -1 ? (rect.Height - size.Height) / 2 : imageOffset.Y;
			using (ImageAttributes attributes = new ImageAttributes())
			{
				if (transparentColor != Color.Transparent)
					attributes.SetColorKey(transparentColor, transparentColor);
				g.DrawImage(image, new Rectangle(x, y, size.Width, size.Height), 0, 0, image.Width, image.Height, GraphicsUnit.Pixel, attributes);
			}
		}

		if (!string.IsNullOrEmpty(Text))
		{
			Rectangle textRect = rect;
			textRect.Inflate(textMargin.Width, textMargin.Height);
			SizeF textSize = g.MeasureString(Text, Font);
			float tx;
			if (textOffset.X != -1)
				tx = textRect.X + textOffset.X;
			else if (textAlignment == HorizontalAlignment.Left)
				tx = textRect.X;
			else if (textAlignment == HorizontalAlignment.Right)
				tx = textRect.Right - textSize.Width;
			else
				tx = textRect.X + (textRect.Width - textSize.Width) / 2;
			float ty = textOffset.Y != -1 ? textRect.Y + textOffset.Y : textRect.Y + (textRect.Height - textSize.Height) / 2;
			using (Brush brush = new SolidBrush(ForeColor))
			{
				g.DrawString(Text, Font, brush, tx, ty);
			}
		}

		if (border == ButtonBorder.Single)
		{
			using (Pen pen = new Pen(pressed ? pressedBorderColor : borderColor))
			{
				g.DrawRectangle(pen, rect.X, rect.Y, rect.Width - 1, rect.Height - 1);
			}
		}

		if (roundCorners)
		{
			using (Brush brush = new SolidBrush(parentBackColor))
			{
				g.FillRectangle(brush, rect.Left, rect.Top, 1, 1);
				g.FillRectangle(brush, rect.Right - 1, rect.Top, 1, 1);
				g.FillRectangle(brush, rect.Left, rect.Bottom - 1, 1, 1);
				g.FillRectangle(brush, rect.Right - 1, rect.Bottom - 1, 1, 1);
			}
		}

		if (showFocus && Focused)
		{
			Rectangle focusRect = rect;
			focusRect.Inflate(-2, -2);
			ControlPaint.DrawFocusRectangle(g, focusRect);
		}
		base.OnPaint(e);
	}
}
