/// <summary>
/// Marshals MainForm2.ShowCallHistory to the UI thread.
/// </summary>
internal delegate void RefreshHandler();
