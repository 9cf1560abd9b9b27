/// <summary>
/// Handlers receive the raising object and an az payload.
/// </summary>
internal delegate void CellHandler(object sender, az e);
