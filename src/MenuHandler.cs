/// <summary>
/// Delegate type for handlers receiving a sender and a StateEventArgs.
/// </summary>
internal delegate void MenuHandler(object sender, StateEventArgs e);
