/// <summary>
/// Delegate type for handlers receiving a sender and a SelectionEventArgs.
/// </summary>
internal delegate void IndexChangedHandler(object sender, SelectionEventArgs e);
