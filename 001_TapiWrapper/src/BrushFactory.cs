using System.Collections;
using System.Drawing;

/// <summary>
/// Shared solid brushes, one per colour, kept for the life of the program; callers must not
/// dispose them. TransparentColor is the colour key that means "no transparency".
/// </summary>
internal static class BrushFactory
{
	internal static readonly Color TransparentColor = Color.Transparent;

	private static Hashtable brushes = new Hashtable();

	public static SolidBrush GetSolidBrush(Color color)
	{
		SolidBrush brush = (SolidBrush)brushes[color];
		if (brush == null)
		{
			brush = new SolidBrush(color);
			brushes[color] = brush;
		}
		return brush;
	}
}
