/// <summary>
/// Marshals MainForm2.ShowActiveCallScreen to the UI thread.
/// </summary>
internal delegate void ShowCallHandler();
