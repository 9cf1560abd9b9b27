/// <summary>
/// What changed in a list row: its values, the template index it is drawn with, or its
/// fixed-size/read-only state.
/// </summary>
internal enum ChangeKind2
{
	Content,
	Position,
	State
}
