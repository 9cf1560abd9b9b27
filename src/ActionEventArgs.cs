using System;

/// <summary>
/// The payload of ActionHandler2 and StateHandler.
/// </summary>
public sealed class ActionEventArgs : EventArgs
{
}

/// <summary>
/// The payload of MessageHandler.
/// </summary>
internal sealed class MessageHandlerEventArgs : EventArgs
{
}
