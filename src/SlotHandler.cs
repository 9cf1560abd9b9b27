/// <summary>
/// Handlers receive the raising object and a SlotEventArgs payload.
/// </summary>
internal delegate void SlotHandler(object sender, SlotEventArgs e);
