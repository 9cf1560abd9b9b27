/// <summary>
/// Delegate type for handlers receiving a sender and an ItemsChangedEventArgs.
/// </summary>
internal delegate void ItemsChangedHandler(object sender, ItemsChangedEventArgs e);
