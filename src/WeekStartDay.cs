/// <summary>
/// First day of the calendar week; the days carry DayOfWeek's values, Default follows the culture.
/// </summary>
internal enum WeekStartDay
{
	Sunday = 0,
	Monday = 1,
	Tuesday = 2,
	Wednesday = 3,
	Thursday = 4,
	Friday = 5,
	Saturday = 6,
	Default = 7
}
