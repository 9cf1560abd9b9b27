/// <summary>
/// Delegate type for handlers receiving a sender and a ValuePairEventArgs.
/// </summary>
internal delegate void ItemSetHandler(object sender, ValuePairEventArgs e);
