/// <summary>
/// Marshals MainForm2.SetSecondaryText to the UI thread.
/// </summary>
internal delegate void SecondaryTextHandler(string text);
