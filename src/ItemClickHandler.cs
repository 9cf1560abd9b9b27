/// <summary>
/// Delegate type for handlers receiving a sender and a ViewOptions value.
/// </summary>
public delegate void ItemClickHandler(object sender, ViewOptions e);
