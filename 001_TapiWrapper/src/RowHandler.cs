/// <summary>
/// Handlers receive the raising object and an ay payload.
/// </summary>
internal delegate void RowHandler(object sender, ay e);
