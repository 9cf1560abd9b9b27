/// <summary>
/// Handlers receive the raising object and a SelectionHandlerEventArgs payload.
/// </summary>
internal delegate void SelectionHandler(object sender, SelectionHandlerEventArgs e);
