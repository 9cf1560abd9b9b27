/// <summary>
/// One wrapped line of a measured text: its first character, its length and its width in pixels.
/// ExtendedLength is the number of characters that fit when the line is cut short. A class, because
/// TextLayoutCache edits lines in place.
/// </summary>
internal sealed class TextLine
{
	public int Start;
	public int Length;
	public int Width;
	public int ExtendedLength;

	public TextLine(int start, int length, int width)
	{
		Start = start;
		Length = length;
		Width = width;
		ExtendedLength = length;
	}
}
