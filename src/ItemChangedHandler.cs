/// <summary>
/// Change of a keypad key, page or collection; the sender is the object that re-raises it.
/// </summary>
internal delegate void ItemChangedHandler(object sender, ItemChangedEventArgs e);
