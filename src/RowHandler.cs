/// <summary>
/// Handlers receive the raising object and a RowEventArgs payload.
/// </summary>
internal delegate void RowHandler(object sender, RowEventArgs e);
