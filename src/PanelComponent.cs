using System.Drawing;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using Renvaren.Controls.Keyboard;

/// <summary>
/// One key of a keypad page: its bounds on the page, text (the value MainForm2 reads and swaps),
/// a second label, key code, font and colours, a gradient face and, while pressed, a gradient of
/// the two pressed colours.
/// </summary>
internal sealed class PanelComponent
{
	private BorderStyle borderStyle = BorderStyle.FixedSingle;
	private Rectangle bounds;
	private Font font = Control.DefaultFont;
	private Color foreColor = Color.Black;
	private GradientSettings background = new GradientSettings();
	private Keys keyCode;
	private string label = string.Empty;
	private PanelComponent.HorizontalTextAlignment alignment = PanelComponent.HorizontalTextAlignment.Center;
	private string name = string.Empty;
	private Color pressedStartColor = SystemColors.Highlight;
	private Color pressedEndColor = SystemColors.Highlight;
	private string text = string.Empty;
	private VerticalTextAlignment lineAlignment = VerticalTextAlignment.Middle;
	private ItemChangedHandler changed;

	public PanelComponent()
	{
	}

	/// <summary>
	/// Horizontal placement of the key's text.
	/// </summary>
	internal enum HorizontalTextAlignment
	{
		Center
	}

	[MethodImpl(MethodImplOptions.Synchronized)]
	internal void AddChangedHandler(ItemChangedHandler handler)
	{
		changed += handler;
	}

	[MethodImpl(MethodImplOptions.Synchronized)]
	internal void RemoveChangedHandler(ItemChangedHandler handler)
	{
		changed -= handler;
	}

	private void OnChanged()
	{
		if (changed != null)
			changed(this, new ItemChangedEventArgs());
	}

	public void SetBorderStyle(BorderStyle value) { borderStyle = value; OnChanged(); }
	public Rectangle GetBounds() { return bounds; }
	public void SetBounds(Rectangle value) { bounds = value; OnChanged(); }
	public void SetFont(Font value) { font = value; OnChanged(); }
	public void SetForeColor(Color value) { foreColor = value; OnChanged(); }
	public void SetBackground(GradientSettings value) { background = value; OnChanged(); }
	public void SetKeyCode(Keys value) { keyCode = value; }
	/// <summary>Second, smaller text drawn in the key's top-left corner.</summary>
	public void SetLabel(string value) { label = value; OnChanged(); }
	public void SetAlignment(PanelComponent.HorizontalTextAlignment value) { alignment = value; OnChanged(); }
	public string GetName() { return name; }
	public void SetName(string value) { name = value; }
	public void SetPressedStartColor(Color value) { pressedStartColor = value; OnChanged(); }
	public void SetPressedEndColor(Color value) { pressedEndColor = value; OnChanged(); }
	public string GetText() { return text; }
	public void SetText(string value) { text = value; OnChanged(); }
	public void SetLineAlignment(VerticalTextAlignment value) { lineAlignment = value; OnChanged(); }

	internal void Paint(Graphics g, Rectangle page, bool pressed)
	{
		Rectangle rect = bounds;
		rect.Offset(page.Location);
		if (pressed)
			GradientRenderer.TryDrawGradient(g, rect, new GradientSettings(pressedStartColor, pressedEndColor, background.GetDirection()));
		else
			GradientRenderer.TryDrawGradient(g, rect, background);
		if (borderStyle != BorderStyle.None)
			ControlPaint.DrawBorder(g, rect, SystemColors.ControlDark, borderStyle == BorderStyle.FixedSingle ? ButtonBorderStyle.Solid : ButtonBorderStyle.Inset);
		using (Brush brush = new SolidBrush(foreColor))
		{
			if (!string.IsNullOrEmpty(label))
			{
				using (Font small = new Font(font.FontFamily, font.Size / 2))
					g.DrawString(label, small, brush, rect.X + 1, rect.Y + 1);
			}
			if (!string.IsNullOrEmpty(text))
			{
				using (StringFormat format = new StringFormat())
				{
					format.Alignment = StringAlignment.Center;
					format.LineAlignment = StringAlignment.Center;
					g.DrawString(text, font, brush, rect, format);
				}
			}
		}
	}
}
