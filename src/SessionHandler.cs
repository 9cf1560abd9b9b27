/// <summary>
/// Marshals MainForm2.OnCallInfo (a TAPI call-info event) to the UI thread.
/// </summary>
internal delegate void SessionHandler(PhoneEvent phoneEvent, CallInfo info, RawMessage message);
