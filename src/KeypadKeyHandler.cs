/// <summary>
/// Key-down or key-up of a TabStrip keypad; the args carry the key.
/// </summary>
internal delegate void KeypadKeyHandler(object sender, ListItemEventArgs e);
