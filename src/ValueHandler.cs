/// <summary>
/// Delegate type for handlers receiving a sender and a ValueHandlerEventArgs.
/// </summary>
public delegate void ValueHandler(object sender, ValueHandlerEventArgs e);
