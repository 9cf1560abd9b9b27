/// <summary>
/// Delegate type for handlers receiving a sender and a MessageHandlerEventArgs.
/// </summary>
internal delegate void MessageHandler(object sender, MessageHandlerEventArgs e);
