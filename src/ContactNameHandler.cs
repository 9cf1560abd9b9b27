/// <summary>
/// Marshals MainForm2.SetContactName to the UI thread.
/// </summary>
internal delegate void ContactNameHandler(string phoneNumber);
