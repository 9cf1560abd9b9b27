/// <summary>
/// Marshals MainForm2.UpdateCallView to the UI thread.
/// </summary>
internal delegate void CallStateHandler(CallState state);
