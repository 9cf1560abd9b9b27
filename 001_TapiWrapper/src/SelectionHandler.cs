/// <summary>
/// Handlers receive the raising object and a bc payload.
/// </summary>
internal delegate void SelectionHandler(object sender, bc e);
