/// <summary>
/// Delegate type for handlers receiving a sender and a DateRangeEventArgs.
/// </summary>
internal delegate void SizeHandler(object sender, DateRangeEventArgs e);
