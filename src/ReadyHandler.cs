/// <summary>
/// Delegate type for handlers receiving a sender and a PanEventArgs.
/// </summary>
public delegate void ReadyHandler(object sender, PanEventArgs e);
