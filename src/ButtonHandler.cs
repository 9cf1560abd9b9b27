/// <summary>
/// Delegate type for handlers receiving a sender and a PaintRequestArgs.
/// </summary>
internal delegate void ButtonHandler(object sender, PaintRequestArgs e);
