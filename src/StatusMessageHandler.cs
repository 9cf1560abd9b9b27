/// <summary>
/// Marshals MainForm2.UpdateStatus (registration code and its text) to the UI thread.
/// </summary>
internal delegate void StatusMessageHandler(int code, string phoneName);
