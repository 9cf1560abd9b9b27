/// <summary>
/// PhoneService's listener delegates, in the shapes of the main window's handlers.
/// </summary>
internal delegate void RegStateHandler(int code, string text);

internal delegate void IncomingCallHandler(int callId, string user);

internal delegate void CallStateChangedHandler(int callId, CallState state, int code, string text);

internal delegate void ServiceMessageHandler(string from, string text, string data);

internal delegate void MessageReceivedHandler(string user, string text);

internal delegate void DtmfDigitHandler(int digit);
