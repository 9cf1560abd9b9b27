/// <summary>
/// Change kinds reported through ChangeHandler, each with a fixed integer value.
/// </summary>
internal enum ChangeKind
{
	Empty = 0,
	Repaint = 1,
	Resize = 3,
	Refresh = 5,
	VScroll = 9,
	RowChange = 19
}
