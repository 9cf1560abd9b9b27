using System;

/// <summary>
/// Selection change of a CallList; the handler reads the row now selected from the list.
/// </summary>
public sealed class ItemEventArgs2 : EventArgs
{
}
