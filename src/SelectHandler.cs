/// <summary>
/// Delegate type for handlers receiving a sender and a ReadingEventArgs.
/// </summary>
public delegate void SelectHandler(object sender, ReadingEventArgs e);
