/// <summary>
/// What a picker column (PageScroller) shows; CalendarPanel sets its wheels from the date by it.
/// </summary>
internal enum ColumnKind
{
	Day,
	Month,
	Year,
	Hour,
	Minute,
	AmPm
}
