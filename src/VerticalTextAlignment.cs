/// <summary>
/// Vertical placement of a keypad key's text.
/// </summary>
internal enum VerticalTextAlignment
{
	Middle
}
