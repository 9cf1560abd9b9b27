using System;

// Payloads of the delegates CellHandler, RowHandler, SlotHandler, SelectionHandler and
// ImageHandler. Nothing raises or subscribes to those delegates, so their payloads carry no data.

internal sealed class ay : EventArgs
{
}

internal sealed class az : EventArgs
{
}

internal sealed class ba : EventArgs
{
}

internal sealed class bc : EventArgs
{
}

public sealed class mg : EventArgs
{
}
