/// <summary>
/// Handlers receive the raising object and a CellEventArgs payload.
/// </summary>
internal delegate void CellHandler(object sender, CellEventArgs e);
