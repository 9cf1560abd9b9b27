public partial class TextCell
{
	/// <summary>
	/// Vertical placement of the wrapped text inside the cell.
	/// </summary>
	internal enum Justification
	{
		Near,
		Center,
		Far
	}
}
