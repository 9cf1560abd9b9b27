/// <summary>
/// Same signature as ItemSetHandler: a sender plus a ValuePairEventArgs.
/// </summary>
internal delegate void ItemSettingHandler(object sender, ValuePairEventArgs e);
