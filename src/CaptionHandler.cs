/// <summary>
/// Marshals MainForm2.SetCaption to the UI thread.
/// </summary>
internal delegate void CaptionHandler(string caption);
