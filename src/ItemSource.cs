/// <summary>
/// Type of CalendarPanel's public Source field; nothing reads or sets it.
/// </summary>
internal sealed class ItemSource
{
}
