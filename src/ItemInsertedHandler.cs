/// <summary>
/// Delegate type for handlers receiving a sender and an ItemInsertEventArgs.
/// </summary>
internal delegate void ItemInsertedHandler(object sender, ItemInsertEventArgs e);
