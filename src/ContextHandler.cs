/// <summary>
/// Three parameters: sender, a ChangeKind2 value, then an untyped object payload.
/// </summary>
internal delegate void ContextHandler(object sender, ChangeKind2 obj, object e);
