/// <summary>
/// Placement of a cell's text, caption or image: top, middle or bottom, each left, centre or right.
/// </summary>
public enum ContentAlignment2
{
	TopLeft,
	TopCenter,
	TopRight,
	MiddleLeft,
	MiddleCenter,
	MiddleRight,
	BottomLeft,
	BottomCenter,
	BottomRight
}
