/// <summary>
/// Handlers receive the raising object and a ba payload.
/// </summary>
internal delegate void SlotHandler(object sender, ba e);
