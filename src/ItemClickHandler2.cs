/// <summary>
/// Delegate type for handlers receiving a sender and an ItemEventArgs3.
/// </summary>
internal delegate void ItemClickHandler2(object sender, ItemEventArgs3 e);
