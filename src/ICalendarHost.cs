/// <summary>
/// Single callback contract; implementers must supply a parameterless RefreshView returning nothing.
/// </summary>
internal interface ICalendarHost
{
	void RefreshView();
}
