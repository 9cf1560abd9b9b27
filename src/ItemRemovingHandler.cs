/// <summary>
/// Same signature as ItemRemovedHandler: a sender plus a ValueEventArgs.
/// </summary>
internal delegate void ItemRemovingHandler(object sender, ValueEventArgs e);
