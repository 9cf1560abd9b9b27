/// <summary>
/// Same signature as ActionHandler2: a sender plus an ActionEventArgs.
/// </summary>
public delegate void StateHandler(object sender, ActionEventArgs e);
