/// <summary>
/// Marshals MainForm2.SetDialedNumber to the UI thread.
/// </summary>
internal delegate void DialedNumberHandler(string number);
