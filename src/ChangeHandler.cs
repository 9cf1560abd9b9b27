/// <summary>
/// Handler taking a sender, a ChangeKind and an untyped payload.
/// </summary>
internal delegate void ChangeHandler(object sender, ChangeKind obj, object e);
