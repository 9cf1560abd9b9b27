using System;

// Payloads of the delegates CellHandler, RowHandler, SlotHandler, SelectionHandler and
// ImageHandler. Nothing raises or subscribes to those delegates, so their payloads carry no data.

internal sealed class RowEventArgs : EventArgs
{
}

internal sealed class CellEventArgs : EventArgs
{
}

internal sealed class SlotEventArgs : EventArgs
{
}

internal sealed class SelectionHandlerEventArgs : EventArgs
{
}

public sealed class ImageEventArgs : EventArgs
{
}
