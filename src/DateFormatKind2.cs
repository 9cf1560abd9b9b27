/// <summary>
/// Date format kinds, each a distinct bit value from 1 to 0x10.
/// </summary>
internal enum DateFormatKind2
{
	Long = 1,
	Short = 2,
	Time = 4,
	Custom = 8,
	CustomTime = 0x10
}
