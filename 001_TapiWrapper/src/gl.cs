/// <summary>
/// PhoneService's listener delegates, in the shapes of the main window's handlers.
/// </summary>
internal delegate void gl(int code, string text);

internal delegate void gm(int callId, string user);

internal delegate void gn(int callId, CallState state, int code, string text);

internal delegate void go(string from, string text, string data);

internal delegate void gp(string user, string text);

internal delegate void gr(int digit);
