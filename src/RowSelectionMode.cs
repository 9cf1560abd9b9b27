/// <summary>
/// Selection mode of a CallList: one row at a time.
/// </summary>
public enum RowSelectionMode
{
	Single
}
