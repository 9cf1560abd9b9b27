using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.CompilerServices;
using Renvaren.Controls.AdvancedList;

/// <summary>
/// Background of a list row or of the list: a back colour, or, when a gradient end colour is set,
/// two gradient halves (back colour to end colour, then middle colour to second back colour) along
/// the fill direction. Transparent gradient colours mean a plain fill.
/// </summary>
public sealed class BackgroundStyle2
{
	private Color backColor;
	private Color gradientEndColor;
	private Color gradientMiddleColor;
	private Color secondBackColor;
	private FillDirection direction;
	private EventHandler changed;

	public BackgroundStyle2() : this(SystemColors.ControlLightLight, Color.Transparent, Color.Transparent, SystemColors.ControlLightLight, FillDirection.Horizontal)
	{
	}

	public BackgroundStyle2(Color backColor, Color gradientEndColor, Color gradientMiddleColor, Color secondBackColor, FillDirection direction)
	{
		this.backColor = backColor;
		this.gradientEndColor = gradientEndColor;
		this.gradientMiddleColor = gradientMiddleColor;
		this.secondBackColor = secondBackColor;
		this.direction = direction;
	}

	[MethodImpl(MethodImplOptions.Synchronized)]
	public void AddChangeHandler(EventHandler handler)
	{
		changed += handler;
	}

	[MethodImpl(MethodImplOptions.Synchronized)]
	public void RemoveChangeHandler(EventHandler handler)
	{
		changed -= handler;
	}

	public Color GetBackColor()
	{
		return backColor;
	}

	public Color GetGradientEndColor()
	{
		return gradientEndColor;
	}

	public Color GetGradientMiddleColor()
	{
		return gradientMiddleColor;
	}

	public Color GetSecondBackColor()
	{
		return secondBackColor;
	}

	public FillDirection GetGradientDirection()
	{
		return direction;
	}

	public void DrawBackground(Graphics g, Rectangle rect)
	{
		if (rect.Width <= 0 || rect.Height <= 0)
			return;
		if (gradientEndColor == Color.Transparent)
		{
			using (Brush brush = new SolidBrush(backColor))
				g.FillRectangle(brush, rect);
			return;
		}
		Rectangle first = rect;
		Rectangle second = rect;
		if (direction == FillDirection.Vertical)
		{
			first.Height = rect.Height / 2;
			second.Y = first.Bottom;
			second.Height = rect.Height - first.Height;
		}
		else
		{
			first.Width = rect.Width / 2;
			second.X = first.Right;
			second.Width = rect.Width - first.Width;
		}
		FillHalf(g, first, backColor, gradientEndColor);
		FillHalf(g, second, gradientMiddleColor == Color.Transparent ? gradientEndColor : gradientMiddleColor, secondBackColor);
	}

	private void FillHalf(Graphics g, Rectangle rect, Color start, Color end)
	{
		if (rect.Width <= 0 || rect.Height <= 0)
			return;
		LinearGradientMode mode = direction == FillDirection.Vertical ? LinearGradientMode.Vertical : LinearGradientMode.Horizontal;
		using (Brush brush = new LinearGradientBrush(rect, start, end, mode))
			g.FillRectangle(brush, rect);
	}
}
