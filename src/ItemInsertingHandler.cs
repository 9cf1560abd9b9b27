/// <summary>
/// Same signature as ItemInsertedHandler: a sender plus an ItemInsertEventArgs.
/// </summary>
internal delegate void ItemInsertingHandler(object sender, ItemInsertEventArgs e);
