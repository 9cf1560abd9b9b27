/// <summary>
/// Handler signature taking only a CallMediaState, with no sender.
/// </summary>
internal delegate void ItemHandler(CallMediaState e);
