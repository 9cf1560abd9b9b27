/// <summary>
/// Three parameters: sender, an mk value, then an untyped object payload.
/// </summary>
internal delegate void ContextHandler(object sender, mk obj, object e);
