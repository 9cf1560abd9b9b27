using System;

/// <summary>
/// The payload of ActionHandler2 and StateHandler.
/// </summary>
public sealed class ki : EventArgs
{
}

/// <summary>
/// The payload of MessageHandler.
/// </summary>
internal sealed class hf : EventArgs
{
}
