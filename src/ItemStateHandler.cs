/// <summary>
/// Delegate type for handlers receiving a sender and a DateRangeCancelArgs.
/// </summary>
internal delegate void ItemStateHandler(object sender, DateRangeCancelArgs e);
