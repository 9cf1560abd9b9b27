/// <summary>
/// Delegate type for handlers receiving a sender and an ActionEventArgs.
/// </summary>
public delegate void ActionHandler2(object sender, ActionEventArgs e);
