/// <summary>
/// Single callback contract; implementers must supply a parameterless UpdateHost returning nothing.
/// </summary>
internal interface ICalendarHost
{
	void UpdateHost();
}
