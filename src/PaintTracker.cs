/// <summary>
/// Counts the paints CalendarPanel finishes.
/// </summary>
internal static class PaintTracker
{
	internal static int PaintCount;

	internal static void EndPaint()
	{
		PaintCount++;
	}
}
