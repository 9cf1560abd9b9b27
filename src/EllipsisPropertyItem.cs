/*
 * Property-list item that pairs the base text editor with an ellipsis button. Painting narrows the
 * text area by the button width plus one pixel and draws the button, or, when the ellipsis is
 * shown, draws a raised border over the whole editor area instead. The pressed flag, set by mouse
 * and tap handlers and cleared by Deactivate, drives both the sunken drawing and the tap logic: a
 * first tap presses and selects, a later tap raises Click when it lands on the button or, with
 * auto-open, opens the owner's DisplaySettings text editor configured from this item's settings.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
internal sealed class EllipsisPropertyItem : TextEditor
{
	private bool ellipsisShown;

	private ButtonAlignment buttonAlignment;

	private SolidBrush dotBrush;

	private SolidBrush buttonBrush;

	private Pen pressedPen;

	private Pen shadowPen;

	private Pen lightPen;

	private bool pressed;

	private bool autoOpen;

	public static int ButtonWidth = 16;

	public EllipsisPropertyItem()
	{
		dotBrush = new SolidBrush(Color.Black);
		pressedPen = new Pen(Color.Black);
		lightPen = new Pen(Color.White);
		shadowPen = new Pen(Color.Gray);
		buttonBrush = new SolidBrush(SystemColors.Control);
		pressed = false;
	}

	public EllipsisPropertyItem(BarItem source)
		: base(source)
	{
		if (source is EllipsisPropertyItem)
		{
			SetEllipsisShown(((EllipsisPropertyItem)source).IsEllipsisShown());
			autoOpen = ((EllipsisPropertyItem)source).autoOpen;
			buttonAlignment = ((EllipsisPropertyItem)source).buttonAlignment;
		}
		dotBrush = new SolidBrush(Color.Black);
		pressedPen = new Pen(Color.Black);
		lightPen = new Pen(Color.White);
		shadowPen = new Pen(Color.Gray);
		buttonBrush = new SolidBrush(SystemColors.Control);
		pressed = false;
	}

	protected Rectangle GetButtonBounds(int top)
	{
		// The point from GetItemBounds serves as left edge (X) and item width (Y). With the arrow
		// on the right and the button right-aligned, X 0, width 200, caption 80 and spacing 2 give
		// left = 200 - (80 + 2 + 16) = 102. With the ellipsis shown the button covers the whole
		// editor bounds.
		if (IsEllipsisShown())
		{
			return base.GetEditorBounds(top);
		}
		Point itemBounds = GetOwner().GetItemBounds(this);
		int captionWidth = GetLabelWidth() + GetOwner().GetContentPadding();
		if (GetArrowPlacement() == ArrowPlacement.Right)
		{
			int left = itemBounds.X + GroupedListControl.DefaultCellPadding;
			if (GetButtonAlignment() == ButtonAlignment.Right)
			{
				left = itemBounds.X + itemBounds.Y - (captionWidth + GroupedListControl.DefaultSpacing + ButtonWidth);
			}
			return new Rectangle(left, top, ButtonWidth, GetHeight() - 1);
		}
		int buttonLeft = itemBounds.X + GroupedListControl.DefaultSpacing;
		if (GetButtonAlignment() == ButtonAlignment.Right)
		{
			buttonLeft = itemBounds.X + itemBounds.Y - (GroupedListControl.DefaultCellPadding + ButtonWidth);
		}
		else if (GetArrowPlacement() == ArrowPlacement.Left)
		{
			buttonLeft = itemBounds.X + captionWidth + GroupedListControl.DefaultSpacing;
		}
		return new Rectangle(buttonLeft, top + GetLabelHeight(), ButtonWidth, GetHeight() - 1);
	}

	protected override Rectangle GetEditorBounds(int top)
	{
		Rectangle result = base.GetEditorBounds(top);
		// Always reserves ButtonWidth + 1 = 17 pixels, so a 120-pixel area becomes 103 wide,
		// shifted right by 17 when the button sits on the left.
		result.Width -= ButtonWidth + 1;
		if (buttonAlignment == ButtonAlignment.Left)
		{
			result.X += ButtonWidth + 1;
		}
		return result;
	}

	protected override int GetTextWidth()
	{
		int width = base.GetTextWidth();
		// Unlike GetEditorBounds, the text width is reduced only when the separate button is
		// drawn.
		if (!IsEllipsisShown())
		{
			width -= ButtonWidth + 1;
		}
		return width;
	}

	protected internal override void Paint(Graphics graphics, int top, int left)
	{
		base.Paint(graphics, top, left);
		if (IsEllipsisShown())
		{
			DrawEllipsisBorder(graphics, GetButtonBounds(top));
		}
		else
		{
			DrawEllipsisButton(graphics, GetButtonBounds(top));
		}
	}

	protected void DrawEllipsisBorder(Graphics graphics, Rectangle bounds)
	{
		Pen outerPen;
		Pen lightEdgePen;
		Pen darkEdgePen;
		// Unpressed, light top and left edges with grey right and bottom edges give a raised look;
		// pressed, every edge is black.
		if (!pressed)
		{
			outerPen = shadowPen;
			lightEdgePen = lightPen;
			darkEdgePen = shadowPen;
		}
		else
		{
			Pen pen = pressedPen;
			darkEdgePen = pen;
			lightEdgePen = pen;
			outerPen = pen;
		}
		graphics.DrawLine(lightEdgePen, bounds.Left, bounds.Top, bounds.Right - 2, bounds.Top);
		graphics.DrawLine(lightEdgePen, bounds.Left, bounds.Top, bounds.Left, bounds.Bottom - 2);
		graphics.DrawLine(darkEdgePen, bounds.Right - 1, bounds.Top, bounds.Right - 1, bounds.Bottom - 1);
		graphics.DrawLine(darkEdgePen, bounds.Left, bounds.Bottom - 1, bounds.Right - 1, bounds.Bottom - 1);
		graphics.DrawRectangle(outerPen, bounds.Left - 1, bounds.Top - 1, bounds.Width + 1, bounds.Height + 1);
	}

	protected void DrawEllipsisButton(Graphics graphics, Rectangle bounds)
	{
		if (pressed)
		{
			graphics.DrawRectangle(pressedPen, bounds);
		}
		// Background and dots go one pixel inside the black pressed outline.
		bounds.X++;
		bounds.Y++;
		bounds.Width--;
		bounds.Height--;
		// A transparent back colour with owner fill enabled paints the matching slice of the
		// owner's gradient, measured against the owner's whole client area, so the button blends
		// with the list background.
		if (GetBackColor() != Color.Transparent || !GetOwner().IsFillEnabled())
		{
			graphics.FillRectangle(backBrush, bounds);
		}
		else if (GetOwner().IsFillEnabled())
		{
			Rectangle area = new Rectangle(0, 0, GetOwner().Width, GetOwner().Height);
			DirectionalGradientPainter.FillGradientRange(graphics, bounds, area, GetOwner().GetBackground());
		}
		// Three 2x2 dots ButtonWidth / 4 apart, five pixels above the bottom: with ButtonWidth 16
		// and an inset X of 11 they land at x 14, 18 and 22.
		int spacing = ButtonWidth / 4;
		int dotX = bounds.X + spacing - 1;
		int dotY = bounds.Y + bounds.Height - 5;
		graphics.FillRectangle(dotBrush, dotX, dotY, 2, 2);
		dotX += spacing;
		graphics.FillRectangle(dotBrush, dotX, dotY, 2, 2);
		dotX += spacing;
		graphics.FillRectangle(dotBrush, dotX, dotY, 2, 2);
	}

	protected override void PaintContent(Graphics graphics, ref Rectangle bounds)
	{
		// Reserves the button's space only when the separate button is drawn, matching
		// GetTextWidth.
		if (!IsEllipsisShown())
		{
			bounds.Width -= ButtonWidth + 1;
			if (buttonAlignment == ButtonAlignment.Left)
			{
				bounds.X += ButtonWidth + 1;
			}
		}
		base.PaintContent(graphics, ref bounds);
	}

	protected internal override void MouseDown(int x, int y, MouseEventArgs e)
	{
		if (IsEnabled())
		{
			pressed = true;
			GetOwner().Invalidate();
		}
	}

	protected internal override void MouseUp(int x, int y, MouseEventArgs e)
	{
		if (IsEnabled())
		{
			pressed = false;
			GetOwner().Invalidate();
		}
	}

	protected internal override void Deactivate()
	{
		pressed = false;
		base.Deactivate();
	}

	protected internal override void HandleTap(int top, int left)
	{
		if (GetOwner() == null)
		{
			return;
		}
		if (!IsEnabled())
		{
			return;
		}
		// The first tap on an unpressed item only presses and selects it; later taps act on the
		// button or the editor.
		if (!pressed)
		{
			pressed = true;
			GetOwner().Invalidate();
			RaiseSelected(this, new ItemChangedEventArgs());
		}
		else
		{
			// With the ellipsis shown the whole editor area is the button, so any further tap is a
			// click.
			if (IsEllipsisShown())
			{
				RaiseClick(this, new ItemChangedEventArgs(this, 0, GetName()));
				return;
			}
			GetOwner().GetLastMousePoint();
			Rectangle buttonBounds = GetButtonBounds(top);
			Point mousePoint = GetOwner().GetLastMousePoint();
			// A tap inside the button releases the pressed state through Deactivate before Click
			// is raised.
			if (buttonBounds.Contains(mousePoint.X, GetOwner().GetLastMousePoint().Y))
			{
				Deactivate();
				RaiseClick(this, new ItemChangedEventArgs(this, 0, GetName()));
				return;
			}
			if (!autoOpen)
			{
				return;
			}
			// An editor that is already open is refocused instead of being configured again.
			if (textHost != null)
			{
				textHost.FocusEditor();
				RaiseSelected(this, new ItemChangedEventArgs(this, 0, GetName()));
				return;
			}
			Updating = true;
			GroupedListControl owner = GetOwner();
			// Every text setting of this item is copied onto the DisplaySettings text box obtained
			// from the owner before it is shown.
			DisplaySettings host = owner.GetOrCreateControl(typeof(DisplaySettings)) as DisplaySettings;
			if (host != null)
			{
				host.GetTextBox().Font = GetFont();
				host.GetTextBox().ReadOnly = GetReadOnly();
				host.GetTextBox().Text = GetDisplayText();
				host.GetTextBox().ScrollBars = GetScrollBars();
				if (host.GetTextBox().Multiline != IsMultiline())
				{
					host.GetTextBox().Multiline = IsMultiline();
				}
				if (host.GetTextBox().TextAlign != GetTextAlign())
				{
					host.GetTextBox().TextAlign = GetTextAlign();
				}
				host.ApplyStyle(GetStyle());
				host.GetTextBox().SetBorderStyle((!GetBorder()) ? BorderStyle.None : BorderStyle.FixedSingle);
				host.GetTextBox().MaxLength = GetMaxLength();
				host.GetTextBox().PasswordChar = GetPasswordChar();
				if (host.GetTextBox().WordWrap != GetWordWrap())
				{
					host.GetTextBox().WordWrap = GetWordWrap();
				}
				// A negative selection start puts the caret at the end of the text.
				if (GetSelectionStart() < 0)
				{
					host.GetTextBox().SelectionStart = host.Text.Length;
				}
				else
				{
					host.GetTextBox().SelectionStart = GetSelectionStart();
					host.GetTextBox().SelectionLength = GetSelectionLength();
				}
				textHost = host;
				textHost.AddTextChanged(HandleTextChanged);
				textHost.Bounds = GetEditorBounds(top);
				// Updating is cleared only around RaiseSelected, and textHost is tested again
				// afterwards because the Selected handlers run before the editor is shown.
				Updating = false;
				RaiseSelected(this, new ItemChangedEventArgs(this, 0, GetName()));
				Updating = true;
				if (textHost != null)
				{
					textHost.Show();
					textHost.FocusEditor();
				}
			}
			Updating = false;
		}
	}

	protected internal override bool ProcessKey(Keys key)
	{
		if (pressed)
		{
			// While pressed, Return always raises Click; Right raises Click only without auto-open
			// and otherwise opens the editor below.
			if ((key == Keys.Right && !autoOpen) || key == Keys.Return)
			{
				RaiseClick(this, new ItemChangedEventArgs());
				return true;
			}
		}
		if (pressed && key == Keys.Right && autoOpen)
		{
			OpenEditorIfReady();
			return true;
		}
		return base.ProcessKey(key);
	}

	public override string ToString()
	{
		if (GetName() == string.Empty || GetName() == null)
		{
			if (base.Site != null)
			{
				return base.Site.Name;
			}
			return ResourceStrings.GetString(410355041);
		}
		return GetName();
	}

	/// <summary>
	/// Typed text never changes the value: parsing returns the current value and formatting returns
	/// the display text unchanged.
	/// </summary>
	protected override object ParseValue(string text)
	{
		return GetValue();
	}

	protected override string FormatValue(object value)
	{
		return GetDisplayText();
	}

	public bool IsEllipsisShown()
	{
		return ellipsisShown;
	}

	public void SetEllipsisShown(bool value)
	{
		if (ellipsisShown != value)
		{
			ellipsisShown = value;
			UpdateDisplayText();
		}
	}

	public ButtonAlignment GetButtonAlignment()
	{
		return buttonAlignment;
	}

	public void SetButtonAlignment(ButtonAlignment value)
	{
		if (buttonAlignment != value)
		{
			buttonAlignment = value;
			UpdateDisplayText();
		}
	}

	public bool HasButtonAlignment()
	{
		return buttonAlignment != ButtonAlignment.Right;
	}

	public bool GetAutoOpen()
	{
		return autoOpen;
	}

	public void SetAutoOpen(bool value)
	{
		if (autoOpen != value)
		{
			autoOpen = value;
			UpdateDisplayText();
		}
	}

	public override BarItem Clone()
	{
		// The copy constructor copies the ellipsis settings; value and display text are copied
		// here.
		EllipsisPropertyItem clone = new EllipsisPropertyItem(this);
		clone.SetValue(GetValue());
		clone.SetText(GetDisplayText());
		return clone;
	}

	public void OpenEditorIfReady()
	{
		// Opens the editor only for an active, enabled auto-open item that has no editor open yet.
		if (IsActive() && IsEnabled() && GetAutoOpen() && textHost == null)
		{
			Activate();
		}
	}

	internal override void AdjustEditorSize(int width)
	{
		if (GetEditorControl() != null && GetOwner() != null)
		{
			Point itemBounds = GetOwner().GetItemBounds(this);
			if (GetArrowPlacement() == ArrowPlacement.Left || GetArrowPlacement() == ArrowPlacement.Right)
			{
				int captionWidth = GetLabelWidth() + GetOwner().GetContentPadding();
				// The incoming width is replaced: caption width is capped at the item width (Y),
				// then padding and the button are subtracted, so width 200, caption 80 and padding
				// 4 give 200 - 80 - 4 - 16 = 100. With the arrow on the left the editor also moves
				// right by 17 unless the button is right-aligned.
				int offset = ((itemBounds.Y >= captionWidth) ? captionWidth : itemBounds.Y);
				width = itemBounds.Y - offset - GroupedListControl.DefaultCellPadding - ButtonWidth;
				if (GetArrowPlacement() == ArrowPlacement.Left)
				{
					GetEditorControl().Left = itemBounds.X + offset + ((GetButtonAlignment() == ButtonAlignment.Right) ? 0 : (ButtonWidth + 1));
				}
			}
			else
			{
				width = itemBounds.Y - 2 * GroupedListControl.DefaultSpacing - ButtonWidth;
			}
			GetEditorControl().Size = new Size(width, GetEditorControl().Height);
		}
	}
}
