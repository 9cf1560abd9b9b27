using System;

// Payload of the ValueHandler delegate. Nothing raises or subscribes to that delegate, so its
// payload carries no data.
public sealed class ValueHandlerEventArgs : EventArgs
{
}
