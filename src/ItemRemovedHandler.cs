/// <summary>
/// Delegate type for handlers receiving a sender and a ValueEventArgs.
/// </summary>
internal delegate void ItemRemovedHandler(object sender, ValueEventArgs e);
