/// <summary>
/// What a DateTimeCell edits: date and time (the default), the date only or the time only. Less,
/// neither date nor time, edits like DateAndTime with the owner's format stripped of its separators.
/// </summary>
internal enum DateFormatKind
{
    DateAndTime,
    Date,
    Time,
    Less
}
