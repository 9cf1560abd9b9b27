/// <summary>
/// Direction of the line a DividerGlyph cell draws through its centre; None draws nothing.
/// </summary>
internal enum DividerOrientation
{
	None,
	Vertical,
	Horizontal
}
