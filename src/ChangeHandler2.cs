/// <summary>
/// Delegate type for handlers receiving a sender and an ItemEventArgs2.
/// </summary>
public delegate void ChangeHandler2(object sender, ItemEventArgs2 e);
