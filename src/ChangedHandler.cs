/// <summary>
/// Delegate type for handlers receiving a sender and a PageEventArgs.
/// </summary>
internal delegate void ChangedHandler(object sender, PageEventArgs e);
