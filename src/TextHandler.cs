/// <summary>
/// Handler signature taking a single string and no sender.
/// </summary>
public delegate void TextHandler(string e);
