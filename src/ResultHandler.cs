/// <summary>
/// Delegate type for handlers receiving a sender and an ItemDrawArgs.
/// </summary>
public delegate void ResultHandler(object sender, ItemDrawArgs e);
