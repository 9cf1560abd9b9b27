/// <summary>
/// Marshals MainForm2.SetBalance to the UI thread.
/// </summary>
internal delegate void DurationTextHandler(string amount);
