/// <summary>
/// Call states as the SIP engine reports them through its call-state callback (the engine's
/// invite-state order, 0..6). Busy is the program's own: no engine state carries its value.
/// </summary>
public enum CallState {
    Null,
    Calling,
    Incoming,
    Early,
    Connecting,
    Confirmed,
    Disconnected,
    Busy
}

/// <summary>
/// Whether PhoneService is in a call; an incoming call during InCall is refused with 486.
/// </summary>
internal enum PhoneServiceState {
    Idle,
    InCall
}

/// <summary>
/// The media state the engine passes by value to its media-state callback (the engine's order).
/// </summary>
internal enum CallMediaState {
    None,
    Active,
    LocalHold
}
